/*
 * A save record of level, experience, attribute points, talent-refresh counts and reward counters.
 * Its initialisers give a fresh save its start values, such as resetUnmber at 1.
 */
using System;

/// <summary>
/// 玩家存档
/// </summary>
public class PlayerSaveData
{
    #region - 经验与等级 -
    public int level = 0;
    public int unExperience = 0;
    public int useProgressExp = 0;
    #endregion
    #region - 属性点 -
    public int attribute = 0;
    public int powerAtt = 0;
    public int wisdomAtt = 0;
    public int physiqueAtt = 0;
    public int familyAtt = 0;
    public int resetUnmber = 1;
    public string unUsedTime = "";
    #endregion
    #region - 天赋刷新 -
    public int upDateTalentsCount = 0;
    public int getTalentsCount = 0;
    #endregion
    #region - 羁绊与奖励 -
    /// <summary>
    /// DateTime.ToString uses the current culture, so parsing this default back relies on the same
    /// culture.
    /// </summary>
    public string upDateTime = DateTime.MinValue.ToString();
    public int playEventNumber = 0;
    public int localAwardNumber = 0;
    public int awardFrequency = 0;
    #endregion
}
