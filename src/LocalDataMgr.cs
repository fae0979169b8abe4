/*
 * Keeps each save as a JSON file under persistentDataPath. Player, friends and world-choice data
 * are read once and cached, so GameMgr and this manager share the same objects. Awake registers
 * the singleton and hands those three to GameMgr. Each Save call replaces the cache and rewrites
 * the whole file. Playing, temp and token files are read fresh on every call, and a missing or
 * empty file means no data. The StreamingAssets reads supply the bundled copies that LoadingUI
 * falls back to.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// 本地存档管理：内存中只有一份存档，GameMgr 持有同一个对象
/// </summary>
public class LocalDataMgr : MonoBehaviour
{
    private static LocalDataMgr Inst;
    public static LocalDataMgr Instance { get { return Inst; } }

    private const string PlayerFile = "PlayerSaveData.json";
    private const string FriendsFile = "FriendsSaveData.json";
    private const string ChoseWorldFile = "ChoseWorldSaveData.json";
    private const string PlayingFile = "PlayingData.json";
    private const string TempFile = "TempData.dat";
    private const string TokenFile = "Token.txt";

    private PlayerSaveData playerSaveData;
    private FriendsSaveData friendsSaveData;
    private ChoseWorldSaveData choseWorldSaveData;

    void Awake()
    {
        // GameMgr.Instance must already be set when this Awake runs, since the next lines write
        // into it.
        Inst = this;
        // 先于所有 Start 把存档交给 GameMgr
        GameMgr.Instance.playerSaveData = LoadPlayerData();
        GameMgr.Instance.friendsSaveData = LoadFriendsData();
        GameMgr.Instance.choseWorldData = LoadChoseWorldData();
    }

    #region - 读写文件 -
    private string LocalPath(string fileName)
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }

    public void WriteLoaclPath(string fileName, string text)
    {
        // UTF8Encoding(false) writes no byte-order mark, and the whole file is replaced on each
        // write.
        File.WriteAllText(LocalPath(fileName), text, new UTF8Encoding(false));
    }

    private string ReadLoaclPath(string fileName)
    {
        string path = LocalPath(fileName);
        // A missing file reads as an empty string, which every loader treats as no save.
        return File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : "";
    }
    #endregion

    #region - 玩家存档 -
    public PlayerSaveData LoadPlayerData()
    {
        // After the first load, later calls return the cached object. Edits made through GameMgr's
        // reference are therefore what SavePlayerData writes.
        if (playerSaveData == null)
        {
            string json = ReadLoaclPath(PlayerFile);
            if (json == "")
            {
                // 第一次安装
                PlayerPrefs.SetInt("firstInstall", 1);
                // A first install also sets the PlayerPrefs key firstInstall to 1 and writes the
                // defaults to disk at once.
                playerSaveData = new PlayerSaveData();
                SavePlayerData(playerSaveData);
            }
            else
            {
                playerSaveData = JsonMapper.ToObject<PlayerSaveData>(json);
            }
        }
        return playerSaveData;
    }

    public void SavePlayerData(PlayerSaveData data)
    {
        playerSaveData = data;
        WriteLoaclPath(PlayerFile, JsonMapper.ToJson(data));
    }

    /// <summary>
    /// 存储的重置日期已过，恢复每天一次的重置
    /// </summary>
    public void ReadOldSavedData()
    {
        PlayerSaveData data = LoadPlayerData();
        // A stamp from an earlier calendar day restores resetUnmber to 1, clears the stamp and
        // saves. An empty, same-day or unparsable stamp leaves the data untouched.
        if (data.unUsedTime != "" && DateTime.TryParse(data.unUsedTime, out DateTime usedTime) && usedTime.Date < DateTime.Now.Date)
        {
            data.resetUnmber = 1;
            data.unUsedTime = "";
            SavePlayerData(data);
        }
    }
    #endregion

    #region - 家人缘存档 -
    public FriendsSaveData LoadFriendsData()
    {
        if (friendsSaveData == null)
        {
            string json = ReadLoaclPath(FriendsFile);
            if (json == "")
            {
                friendsSaveData = new FriendsSaveData();
                // A new save holds two models: id 0 with whetherLock 1 and id 1 with whetherLock
                // 0.
                friendsSaveData.friendsList.Add(new FriendsModel(0, 1));
                friendsSaveData.friendsList.Add(new FriendsModel(1, 0));
                SaveFriendsData(friendsSaveData);
            }
            else
            {
                friendsSaveData = JsonMapper.ToObject<FriendsSaveData>(json);
            }
        }
        return friendsSaveData;
    }

    public void SaveFriendsData(FriendsSaveData data)
    {
        friendsSaveData = data;
        WriteLoaclPath(FriendsFile, JsonMapper.ToJson(data));
    }
    #endregion

    #region - 选择世界存档 -
    public ChoseWorldSaveData LoadChoseWorldData()
    {
        if (choseWorldSaveData == null)
        {
            string json = ReadLoaclPath(ChoseWorldFile);
            // Unlike the player and friends loaders, defaults here are not written to disk until
            // SaveChoseWorldData is called.
            choseWorldSaveData = json == "" ? new ChoseWorldSaveData() : JsonMapper.ToObject<ChoseWorldSaveData>(json);
        }
        return choseWorldSaveData;
    }

    public void SaveChoseWorldData(ChoseWorldSaveData data)
    {
        choseWorldSaveData = data;
        WriteLoaclPath(ChoseWorldFile, JsonMapper.ToJson(data));
    }
    #endregion

    #region - 人生存档 -
    /// <summary>
    /// 没有存档或者已清空时返回 null
    /// </summary>
    public PlayingData LoadPlayingSaveData()
    {
        // Not cached: each call parses the file again and returns a new object.
        string json = ReadLoaclPath(PlayingFile);
        return json == "" ? null : JsonMapper.ToObject<PlayingData>(json);
    }

    public void SavePlayingSaveData(string json)
    {
        WriteLoaclPath(PlayingFile, json);
    }

    public List<int> LoadTempData()
    {
        string json = ReadLoaclPath(TempFile);
        return json == "" ? null : JsonMapper.ToObject<List<int>>(json);
    }
    #endregion

    #region - Token -
    public string LoadToken()
    {
        return ReadLoaclPath(TokenFile);
    }

    public void SaveToken(string token)
    {
        WriteLoaclPath(TokenFile, token);
    }
    #endregion

    #region - StreamingAssets -
    /// <summary>
    /// 读取 StreamingAssets 下的文件，unixTime 是文件的修改时间
    /// </summary>
    public void ReadStreamingAssetsData(string path, out double unixTime, out string text)
    {
        string fullPath = Path.Combine(Application.streamingAssetsPath, path);
        text = File.ReadAllText(fullPath, new UTF8Encoding(false));
        // The file's last write time in UTC, converted to whole seconds since the Unix epoch and
        // stored as a double.
        unixTime = new DateTimeOffset(File.GetLastWriteTimeUtc(fullPath)).ToUnixTimeSeconds();
    }

    /// <summary>
    /// 数据大小（KB）
    /// </summary>
    public double GetDataSizeNow(string text)
    {
        if (text == null) return 0;
        // Rounds the UTF-8 byte count divided by 1024 to two places. For example, 1,500 bytes
        // gives 1.46 and 3,072 bytes gives 3. Null gives 0.
        return Math.Round(Encoding.UTF8.GetByteCount(text) / 1024.0, 2);
    }
    #endregion
}
