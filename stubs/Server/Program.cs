// Stand-in for the game's server: dotnet run --project stubs/Server -- PORT
using System;
using Microsoft.Extensions.Hosting;

int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
var app = GameServer.Start(port);
Console.WriteLine($"server stand-in on http://127.0.0.1:{port}");
app.WaitForShutdownAsync().GetAwaiter().GetResult();
