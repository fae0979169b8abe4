/*
 * Awake wires the saved-game prompt's two buttons. Continue restores the saved world into
 * GameMgr's current-world fields, loads its next data and moves the attribute page onward. New
 * life empties the playing and temp files and then runs LoginUI's OpenNext on the parent.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 读取存档提示：继续上一世，或者重新开始
/// </summary>
public class LoadSavedUI : MonoBehaviour
{
    private void Awake()
    {
        transform.Find("ContinueBtn").GetComponent<Button>().onClick.AddListener(ContinueLife);
        transform.Find("NewLifeBtn").GetComponent<Button>().onClick.AddListener(NewLife);
    }

    /// <summary>
    /// 继续：回到存档的世界，加载事件库后进入游戏
    /// </summary>
    private void ContinueLife()
    {
        PlayingData playingData = LocalDataMgr.Instance.LoadPlayingSaveData();
        // The saved worldId is looked up in GameMgr.worldId to get the index that selects
        // worldPath. Index 0 picks the magic-world data and resources, and any other index picks
        // the XiuXian ones.
        int index = GameMgr.Instance.worldId.IndexOf(playingData.worldId);
        GameMgr.Instance.WHICHWORLD = index;
        GameMgr.Instance.WORLDID = playingData.worldId;
        GameMgr.Instance.WorldIndex = playingData.worldIndex;
        GameMgr.Instance.WORLDPATH = GameMgr.Instance.worldPath[index];
        GameMgr.Instance.WORLDPLAYDATA = index == 0 ? GameMgr.Instance.MagicWorldData : GameMgr.Instance.XiuxianWorldDara;
        GameMgr.Instance.GetRes = index == 0 ? GameMgr.Instance.GetMagicRes : GameMgr.Instance.GetXiuXianRes;
        GameMgr.Instance.LoadNextData();
        gameObject.SetActive(false);
        GameMgr.Instance.GamePage[4].GetComponent<AttributeUI>().GoToNextPage(true);
    }

    /// <summary>
    /// 重新开始：清掉存档，和进入按钮一样继续
    /// </summary>
    private void NewLife()
    {
        // An empty file is what LoadPlayingSaveData and LoadTempData treat as no data, so both
        // return null afterwards.
        LocalDataMgr.Instance.SavePlayingSaveData("");
        LocalDataMgr.Instance.WriteLoaclPath("TempData.dat", "");
        gameObject.SetActive(false);
        // Unity's Invoke calls OpenNext by name, so the parent must carry a LoginUI with a method
        // of exactly that name.
        transform.parent.GetComponent<LoginUI>().Invoke("OpenNext", 0);
    }
}
