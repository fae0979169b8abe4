/// <summary>
/// 选择世界存档
/// </summary>
public class ChoseWorldSaveData
{
    /// <summary>
    /// 剩余自由进入次数
    /// </summary>
    public int choseWorldNum = 3;
    /// <summary>
    /// 下一次看广告给的次数
    /// </summary>
    public int advGiveNum = 5;
    /// <summary>
    /// 已玩的次数，到5解锁魔法世界
    /// </summary>
    public int PlayingNum = 0;
}
