/*
 * Maps profession ids 0 to 4 to display names. FindProfessionDic falls back to the id-0 entry for
 * any unknown id, such as 7 or -1.
 */
using System.Collections.Generic;

/// <summary>
/// 职业字典
/// </summary>
public static class DicProfession
{
    private static Dictionary<int, string> professionDic = new Dictionary<int, string>()
    {
        { 0, "无业" },
        { 1, "魔法师" },
        { 2, "骑士" },
        { 3, "剑修" },
        { 4, "丹修" }
    };

    public static string FindProfessionDic(int id)
    {
        if (professionDic.ContainsKey(id))
        {
            return professionDic[id];
        }
        return professionDic[0];
    }
}
