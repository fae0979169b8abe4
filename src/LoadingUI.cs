/*
 * A coroutine, started on every enable, fetches each world file in worldPath order, one request at
 * a time, and then the award config. It finally reads the two talent tables from Resources. Index
 * 0 feeds the magic world and index 1 the XiuXian world. All results are stored on GameMgr, and
 * setting _gameStates to Start is the last step.
 */
using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// 加载页：从服务器请求两个世界的事件库与奖励配置，失败就读本地文件，再读取天赋表
/// </summary>
public class LoadingUI : MonoBehaviour
{
    private void OnEnable()
    {
        // 每次打开都重新加载（报错界面重启会回到这里）
        StartCoroutine(LoadAll());
    }

    IEnumerator LoadAll()
    {
        // Reset on each run, so an earlier failure does not force the local fallback.
        GameMgr.Instance.HttpError = false;
        string[] worldData = new string[GameMgr.Instance.worldPath.Count];
        for (int i = 0; i < worldData.Length; i++)
        {
            // Copies i for the callback. A for loop's variable is shared by all closures, so
            // without the copy every callback would write the final index.
            int index = i;
            bool isDone = false;
            // The loop below waits one frame at a time until the callback sets isDone, so the
            // requests never overlap.
            HttpRequest.Instance.StartGet(Utility.WORLDURL + GameMgr.Instance.worldPath[i], null, "GET", (isOk, res) =>
            {
                if (isOk)
                {
                    worldData[index] = res;
                }
                else
                {
                    GameMgr.Instance.HttpError = true;
                }
                isDone = true;
            });
            while (!isDone) yield return null;
        }
        // A single failed request discards every server result and reads all world files from
        // StreamingAssets instead.
        if (GameMgr.Instance.HttpError)
        {
            //请求出错，读取本地的世界文件
            for (int i = 0; i < worldData.Length; i++)
            {
                LocalDataMgr.Instance.ReadStreamingAssetsData(GameMgr.Instance.worldPath[i], out double unixTime, out worldData[i]);
            }
        }
        GameMgr.Instance.MagicWorldData = worldData[0];
        GameMgr.Instance.XiuxianWorldDara = worldData[1];
        // The version and size come from index 1, so worldPath needs at least two entries.
        GameMgr.Instance._gameSystem.version = JsonMapper.ToObject(worldData[1])["version"].ToString();
        GameMgr.Instance._gameSystem.xiuXianDataSize = LocalDataMgr.Instance.GetDataSizeNow(worldData[1]).ToString();

        bool awardDone = false;
        HttpRequest.Instance.StartGet(Utility.AWARDURL, null, "GET", (isOk, res) =>
        {
            // Cleared first, so a failed request leaves awards switched off and awardData
            // unchanged.
            GameMgr.Instance.awardSwitch = false;
            if (isOk)
            {
                JsonData award = JsonMapper.ToObject(res);
                GameMgr.Instance.awardSwitch = award["switch"].ToString() == "1";
                GameMgr.Instance.awardData = JsonMapper.ToObject<RedEnvelopeRainSaveData>(award["data"].ToJson());
            }
            awardDone = true;
        });
        while (!awardDone) yield return null;

        GameMgr.Instance.GetMagicRes = Resources.Load<TextAsset>("TalentMagic").text;
        GameMgr.Instance.GetXiuXianRes = Resources.Load<TextAsset>("TalentXiuxian").text;
        // This runs only after both world texts, the award config and the talent tables are in
        // place.
        GameMgr.Instance._gameStates = Utility.GameStates.Start;
    }
}
