// Stand-in for the game's server, and for the outside addresses the scripts call (reached as a proxy):
// answers computed from each request; the activation (licence) address always refuses.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class GameServer
{
    const string AesKey = "YOUR_AES_KEY_16B";

    public static WebApplication Start(int port)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        var app = builder.Build();
        app.Urls.Add($"http://127.0.0.1:{port}");
        string assets = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        var votes = new ConcurrentDictionary<string, int[]>();

        // The game's own server.
        app.MapPost("/api/activation", async (HttpRequest request) =>
        {
            JsonNode body = await Body(request);
            string code = (string)body?["activation"] ?? "";
            return Results.Json(new { code = 0, msg = code == "" ? "设备未激活，请输入激活码" : "激活码无效：" + code });
        });
        app.MapPost("/api/qq", (HttpRequest request) =>
            Results.Json(new { code = 1, data = new { url = $"http://{request.Host}/feedback" } }));
        app.MapPost("/api/like", async (HttpRequest request) =>
        {
            JsonNode body = await Body(request);
            int id = (int)body["id"], world = (int)body["wordtype"], type = (int)body["liketype"];
            int[] counts = votes.GetOrAdd(world + ":" + id, _ => Counts(assets, world, id));
            lock (counts)
            {
                if (type == 1) counts[0]++; else if (type == -1) counts[1]++;
                return Results.Json(new { code = 1, data = new { like = counts[0], dislike = counts[1] } });
            }
        });
        app.MapPost("/api/visitors", async (HttpRequest request) =>
        {
            JsonNode body = await Body(request);
            return Results.Json(new { code = 1, msg = "ok", deviceId = (string)body?["deviceId"] });
        });
        app.MapGet("/world/{name}", (string name) =>
        {
            string file = Path.Combine(assets, Path.GetFileName(name));
            return File.Exists(file) ? Results.Text(File.ReadAllText(file), "text/plain", Encoding.UTF8) : Results.NotFound();
        });
        app.MapGet("/api/award", () =>
            Results.Json(new { @switch = 1, data = new { triggerNum = 3, frequency = 3, wAwardPro = 10, gAwardPro = 6 } }));

        // Outside addresses, reached through HTTP_PROXY.
        app.MapGet("/api/holiday/year/{year}", (int year) =>
        {
            var holiday = new JsonObject();
            foreach (var (day, isHoliday, name) in new[] { ("01-01", true, "元旦"), ("05-01", true, "劳动节"), ("10-01", true, "国庆节"), ("10-11", false, "国庆节后补班") })
                holiday[day] = new JsonObject { ["holiday"] = isHoliday, ["name"] = name, ["date"] = $"{year}-{day}" };
            return Results.Text(new JsonObject { ["code"] = 0, ["holiday"] = holiday }.ToJsonString(), "application/json");
        });
        app.MapPost("/gss", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            string answer;
            try
            {
                JsonNode data = JsonNode.Parse(Aes(form["json_data"], false));
                answer = IdCard((string)data["id_card"])
                    ? "{\"code\":0,\"msg\":\"认证成功\"}"
                    : "{\"code\":1,\"msg\":\"身份证号码格式错误\"}";
            }
            catch (Exception) { answer = "{\"code\":2,\"msg\":\"请求数据无法解析\"}"; }
            return Results.Text(Aes(answer, true));
        });
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    static async Task<JsonNode> Body(HttpRequest request)
    {
        string text = await new StreamReader(request.Body).ReadToEndAsync();
        return text == "" ? null : JsonNode.Parse(text);
    }

    /// <summary>The votes an event starts with, from its world file.</summary>
    static int[] Counts(string assets, int world, int id)
    {
        string file = Path.Combine(assets, world == 1 ? "Magic.dat" : "Xiuxian.dat");
        if (File.Exists(file))
            foreach (JsonNode e in JsonNode.Parse(File.ReadAllText(file))["data"].AsArray())
                if ((int)e["id"] == id) return new[] { (int)e["like"], (int)e["dislike"] };
        return new[] { 0, 0 };
    }

    /// <summary>An 18-character id card: 17 digits, a digit or X, and a real birth date.</summary>
    static bool IdCard(string id) =>
        id != null && id.Length == 18 && id.Take(17).All(char.IsDigit) && (char.IsDigit(id[17]) || id[17] == 'X' || id[17] == 'x')
        && DateTime.TryParseExact(id.Substring(6, 8), "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out _);

    static string Aes(string text, bool encrypt)
    {
        using var aes = System.Security.Cryptography.Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes(AesKey);
        return encrypt
            ? Convert.ToBase64String(aes.EncryptEcb(Encoding.UTF8.GetBytes(text), PaddingMode.PKCS7))
            : Encoding.UTF8.GetString(aes.DecryptEcb(Convert.FromBase64String(text), PaddingMode.PKCS7));
    }
}
