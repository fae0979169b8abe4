/*
 * Repeats every PlayerMod field by name and adds data, states, getNumber, worldIndex and worldId.
 * talentId starts as an empty list, while states starts as null.
 */
using System.Collections.Generic;

/// <summary>
/// 中途离开时保存的人生
/// </summary>
public class PlayingData
{
    public string data;
    public int[] states;
    public List<int> talentId = new List<int>();
    public int isProfession;
    public int site;
    public int atYear;
    public int str;
    public int wit;
    public int physique;
    public int fam;
    public int phy;
    public int lick;
    public int agi;
    public int charm;
    public int getNumber;
    public int worldIndex;
    public int worldId;
}
