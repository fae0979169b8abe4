/*
 * Loads the gift item table and talk lines from StreamingAssets CSV files and keeps them on a
 * scene singleton. Start reads the friend save data and works out today's weekday. It then loads
 * the HK files when the scene is named "HK" and the default files otherwise. Each item's
 * experience comes from today's column, so the weekday must be known before items are built.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 家人缘数据管理
/// </summary>
public class FriendsShipMgr : MonoBehaviour
{
    private static FriendsShipMgr Inst;

    public static FriendsShipMgr Instance
    {
        get { return Inst; }
    }
    private void Awake()
    {
        // Instance stays null until this runs, and the latest instance to wake replaces any
        // earlier one.
        Inst = this;
    }

    #region 家人缘常规
    //家人缘数据
    [HideInInspector]
    public Dictionary<int, ItemModel> ItemList = new Dictionary<int, ItemModel>();

    /// <summary>
    /// Data row s uses element s-1, so the list needs at least one sprite per item row, in row
    /// order.
    /// </summary>
    public List<Sprite> ItemListSprite;// 图片资源

    private ItemModel _itemModel;

    public List<string[]> arrayItemData;// 读Item
    public List<string[]> arrayTalkData;// 读Talk

    /// <summary>
    /// 1 for Monday through 7 for Sunday once TodayOfWeek runs; it picks the experience column.
    /// </summary>
    public int week = 0;// 星期几
    [HideInInspector]
    public FriendsSaveData friendsSaveData;


    private void Start()
    {

        friendsSaveData = GameMgr.Instance.friendsSaveData;
        //星期几
        TodayOfWeek();

        if (GameMgr.Instance.scene.name == "HK")
        {
            InitItemDataHK();
            InitTalkDataHK();        
            return;
        }
        InitItemData();
        InitTalkData();

    }

    public void InitItemData()
    {
        arrayItemData = new List<string[]>();
        arrayItemData.Clear();

        string filename = "ItemData.csv";

        LocalDataMgr.Instance.ReadStreamingAssetsData(filename, out double UnixDoubleTime, out string theData);

        // Lines are split on commas with no quote handling, so fields cannot contain commas.
        string[] lines = theData.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            arrayItemData.Add(lines[i].Split(','));//每一行存储的内容再次根据，拆分为数据
        }

        // Row 0 is the header. Column week+2 holds today's experience: Monday (1) reads column 3
        // and Sunday (7) reads column 9.
        for (int s = 1; s < arrayItemData.Count; s++)
        {
            //** 道具ID ** 名称 ** 价格 ** 经验(周一到周天) ** 备注 **

            _itemModel = new ItemModel(int.Parse(arrayItemData[s][0]), arrayItemData[s][1], int.Parse(arrayItemData[s][2]), 
                int.Parse(arrayItemData[s][week + 2]), ItemListSprite[s - 1]);
            ItemList.Add(int.Parse(arrayItemData[s][0]), _itemModel);
        }

    }

    public void InitTalkData()
    {
        arrayTalkData = new List<string[]>();
        arrayTalkData.Clear();

        string filename = "TalkContent.csv";

        LocalDataMgr.Instance.ReadStreamingAssetsData(filename, out double UnixDoubleTime, out string theData);

        // Unlike the item loader, every line is kept, header row included at index 0.
        string[] lines = theData.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            arrayTalkData.Add(lines[i].Split(','));//每一行存储的内容再次根据，拆分为数据
        }

    }


    public void InitItemDataHK()
    {
        arrayItemData = new List<string[]>();
        arrayItemData.Clear();

        string filename = "HK/ItemData_HK.csv";

        LocalDataMgr.Instance.ReadStreamingAssetsData(filename, out double UnixDoubleTime, out string theData);

        string[] lines = theData.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            arrayItemData.Add(lines[i].Split(','));//每一行存储的内容再次根据，拆分为数据
        }

        for (int s = 1; s < arrayItemData.Count; s++)
        {
            //** 道具ID ** 名称 ** 价格 ** 经验(周一到周天) ** 备注 **

            _itemModel = new ItemModel(int.Parse(arrayItemData[s][0]), arrayItemData[s][1], int.Parse(arrayItemData[s][2]),
                int.Parse(arrayItemData[s][week + 2]), ItemListSprite[s - 1]);
            ItemList.Add(int.Parse(arrayItemData[s][0]), _itemModel);
        }

    }
    public void InitTalkDataHK()
    {
        arrayTalkData = new List<string[]>();
        arrayTalkData.Clear();

        string filename = "HK/TalkContent_HK.csv";

        LocalDataMgr.Instance.ReadStreamingAssetsData(filename, out double UnixDoubleTime, out string theData);

        string[] lines = theData.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            arrayTalkData.Add(lines[i].Split(','));//每一行存储的内容再次根据，拆分为数据
        }

    }

    private void TodayOfWeek()
    {
        // DayOfWeek counts Sunday as 0, so the switch maps it to 7 and the weekdays to 1 through 6
        // instead of casting.
        switch (System.DateTime.Now.DayOfWeek) //获取今天是星期几
        {
            default:
                break;
            case System.DayOfWeek.Monday:
                week = 1;
                break;
            case System.DayOfWeek.Tuesday:
                week = 2;
                break;
            case System.DayOfWeek.Wednesday:
                week = 3;
                break;
            case System.DayOfWeek.Thursday:
                week = 4;
                break;
            case System.DayOfWeek.Friday:
                week = 5;
                break;
            case System.DayOfWeek.Saturday:
                week = 6;
                break;
            case System.DayOfWeek.Sunday:
                week = 7;
                break;
        }
    }

    #endregion
}
