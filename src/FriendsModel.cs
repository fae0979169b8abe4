/// <summary>
/// 家人缘角色数据，id 0 是白洛竹SR，1 是白洛竹SSR
/// </summary>
public class FriendsModel
{
    public int id;
    /// <summary>
    /// 0 未解锁，1 解锁，2 待解锁
    /// </summary>
    public int whetherLock;
    public int giftNumber;
    public int giftNumberMax;
    /// <summary>
    /// Starts at 5 in every instance, before any saved value replaces it.
    /// </summary>
    public int watchAdvGiftNumber = 5;
    public int localLevel;
    public int localLevelHaveFavorability;
    public int localLevelAllFavorability;
    public int entireLevelHaveFavorabilityFrist;
    public int entireLevelAllFavorabilityFrist;
    public int entireLevelHaveFavorabilitySecond;
    public int entireLevelAllFavorabilitySecond;
    public int entireLevelHaveFavorabilityThird;
    public int entireLevelAllFavorabilityThird;
    public int levelStage;
    public int localUnlockTalent;

    /// <summary>
    /// LitJson's JsonMapper needs this constructor when LocalDataMgr reads FriendsSaveData. The
    /// stage totals then come from the file, not from Utility.
    /// </summary>
    public FriendsModel() { }

    public FriendsModel(int id, int whetherLock)
    {
        this.id = id;
        this.whetherLock = whetherLock;
        // The current-level total starts as the level-0 amount, which matches localLevel's default
        // of 0.
        localLevelAllFavorability = Utility.GetAllFavorability(0, id);
        // 三个大阶段分别到5级、15级、20级
        for (int level = 0; level < 20; level++)
        {
            int favorability = Utility.GetAllFavorability(level, id);
            // For example, level 3 adds to First, levels 5 and 14 add to Second, and level 15 adds
            // to Third. So First sums levels 0–4, Second sums 5–14 and Third sums 15–19.
            if (level < 5) entireLevelAllFavorabilityFrist += favorability;
            else if (level < 15) entireLevelAllFavorabilitySecond += favorability;
            else entireLevelAllFavorabilityThird += favorability;
        }
    }
}
