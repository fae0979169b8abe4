/*
 * Three static lists that start empty and last the whole run: drawn talents, tempList entries of
 * TalentObjData, and locked talents.
 */
using System.Collections.Generic;

/// <summary>
/// 天赋列表：抽到的，选中的，锁定的
/// </summary>
public static class TalentList
{
    public static List<TalentData> talentList = new List<TalentData>();
    public static List<TalentObjData> tempList = new List<TalentObjData>();
    public static List<TalentData> lockedTalentList = new List<TalentData>();
}
