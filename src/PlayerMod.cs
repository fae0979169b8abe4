/*
 * Holds the current life's attributes in static fields that any script can read and write.
 * PlayingData repeats these fields name for name.
 */
using System.Collections.Generic;

/// <summary>
/// 当前人生的角色属性
/// </summary>
public static class PlayerMod
{
    public static List<int> talentId = new List<int>();
    public static int isProfession;
    public static int site;
    public static int atYear;
    public static int str;
    public static int wit;
    public static int physique;
    public static int fam;
    public static int phy;
    public static int lick;
    public static int agi;
    public static int charm;
}
