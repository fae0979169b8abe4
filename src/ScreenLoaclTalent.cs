/*
 * Parses a JSON talent list and draws random entries from its "data" array into
 * TalentList.talentList, the current world's list in GameMgr and the static _list. It fills ten
 * slots minus the number of locked talents, and draws again when an id is already in talentList or
 * lockedTalentList.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class ScreenLoaclTalent : MonoBehaviour
{
    /// <summary>
    /// Static and only ever appended to here, so it grows across calls.
    /// </summary>
    public static List<TalentData> _list = new List<TalentData>();

    public static void ReturnList(string list)
    {
        JsonData jsonData = JsonMapper.ToObject(list);
        bool isRepeat = false;
        // E.g. with 3 locked talents, 7 new ones are drawn; with 10 or more locked, none are,
        // though the world list is still cleared.
        int count = 10;
        count -= TalentList.lockedTalentList.Count;
        if (GameMgr.Instance.WHICHWORLD == 1)
        {
            // WHICHWORLD 1 selects the Xiu list; any other value selects the Mag list.
            GameMgr.Instance.CurXiuTalentsList.Clear();
        }
        else
        {
            GameMgr.Instance.CurMagTalentsList.Clear();
        }
        for (int i = 0; i < count; i++)
        {
            int index = Random.Range(0, jsonData["data"].Count);
            TalentData talent;
            for (int n = 0; n < TalentList.talentList.Count; n++)
            {
                if (TalentList.talentList[n].id == int.Parse(jsonData["data"][index]["id"].ToString()))
                {
                    isRepeat = true;
                    break;
                }
            }
            for (int s = 0; s < TalentList.lockedTalentList.Count; s++)
            {
                if (TalentList.lockedTalentList[s].id == int.Parse(jsonData["data"][index]["id"].ToString()))
                {
                    isRepeat = true;
                    break;
                }
            }
            // A rejected draw repeats this slot. Each accepted talent joins talentList, so one
            // call never adds the same id twice, and the loop ends only when enough distinct
            // unused ids have been found.
            if (isRepeat)
            {
                i--;
                isRepeat = false;
            }
            else
            {
                talent = new TalentData();
                talent.id = int.Parse(jsonData["data"][index]["id"].ToString());
                talent.name = jsonData["data"][index]["name"].ToString();
                talent.content = jsonData["data"][index]["content"].ToString();
                talent.weight = int.Parse(jsonData["data"][index]["weight"].ToString());
                TalentList.talentList.Add(talent);
                if (GameMgr.Instance.WHICHWORLD == 1)
                {
                    GameMgr.Instance.CurXiuTalentsList.Add(talent);
                }
                else
                {
                    GameMgr.Instance.CurMagTalentsList.Add(talent);
                }
                _list.Add(talent);
            }
        }
    }
}
