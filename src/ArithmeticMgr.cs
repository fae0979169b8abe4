/*
 * Runs a life-event simulation over event records held as JSON and keyed by id. FristInst resets
 * the counters and makes the current world's root record the starting event, unless AlgStart is
 * given a saved event instead. Each AlgStart call picks the next event in this order: first from
 * the current event's yes/no branch, then from its jump list, and otherwise by a random draw from
 * records matching the current year. Jump and draw candidates pass through a shared filter chain
 * (site, profession, talent, attribute ranges, then weight). Each picked event updates the static
 * PlayerMod stats and is queued with a stats snapshot for display.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class ArithmeticMgr
{
    /// <summary>
    /// Every event record by id; the branch, jump and draw lookups all read from it, and FristInst
    /// indexes it with the world id, so that key must exist.
    /// </summary>
    public static Dictionary<int, JsonData> data = new Dictionary<int, JsonData>();

    /// <summary>
    /// Taken from GameMgr in FristInst; EachUpdatePlayerMod writes to it and saves it, so FristInst
    /// must have run before any event is applied.
    /// </summary>
    public static FriendsSaveData friendsSaveData;

    /// <summary>
    /// Starts from the record whose id equals the current world id; a missing key throws
    /// KeyNotFoundException.
    /// </summary>
    public static void FristInst()
    {
        getNumber = 0;
        year = 0;
        randerList.Clear();

        friendsSaveData = GameMgr.Instance.friendsSaveData;

        atloaddata = data[GameMgr.Instance.WORLDID];
    }
    /// <summary>
    /// Clears the same counters as FristInst but keeps the current event and friend data.
    /// </summary>
    public static void CleanData()
    {
        getNumber = 0;
        year = 0;
        randerList.Clear();
    }
    /// <summary>
    /// Advances year after an event. Main-line events with a branch range step by one. Otherwise,
    /// if lastYear differs from year, year takes lastYear: with year 3 and lastYear 5 the result
    /// is 5. Off-line events move year only when their years field is negative.
    /// </summary>
    public static void YearChange(int lastYear,JsonData atLocalData)
    {
        if (int.Parse(atLocalData["pid"].ToString()) == GameMgr.Instance.WORLDID)
        {
            if (atLocalData["branchyears"].ToString() != "")  
            {
                year ++;
                return;
            }
            // The random-draw path passes year itself, so it always steps by one here; the button
            // and jump paths pass the picked event's years field, so year lands on that value
            // instead.
            if (lastYear != year)
            {
                year = lastYear;
            }
            else
            {
                year++;
            }
        }
        else
        {
            if (int.Parse(atLocalData["years"].ToString()) < 0)
            {
                // From the jump or button paths lastYear is the event's years field, so a years of
                // -2 with year 10 leaves year at 8.
                year += lastYear;
            }
        }
    }


    //主调度
    public static void AlgStart(JsonData saveData = null)
    {
        // Resuming from a saved event: it becomes the current event, and year continues one past
        // the year stamped on PlayerMod when it was applied.
        if(saveData != null)
        {
            atloaddata = saveData;
            year = PlayerMod.atYear +1;
        }

        // A current event of type "1" stops the run: nothing is drawn, queued or counted, and year
        // stays.
        if (atloaddata["type"].ToString() == "1")
        {
            return;
        }
        JsonData jumpData;

        // Only a current event with a yes or no field takes this path, and it outranks any jump
        // field.
        if (JudButtonYear(atloaddata,playerChose) != null)
        {
            atLoadYear = int.Parse(JudButtonYear(atloaddata, playerChose )["years"].ToString());
            atloaddata = JudButtonYear(atloaddata, playerChose);
            EachUpdatePlayerMod(atloaddata);
            randerList.Enqueue(atloaddata);
            // ismain 2 events are still applied and queued but leave getNumber and playEventNumber
            // unchanged; other branch picks add 2 to getNumber, against 1 on the jump and draw
            // paths.
            if (int.Parse(atloaddata["ismain"].ToString()) == 2)
            {
                getNumber = getNumber;
            }
            else
            {
                if (GameMgr.Instance.awardSwitch)
                {
                    GameMgr.Instance.playerSaveData.playEventNumber += 1;
                }

                getNumber += 2;
            }
            // Clears the flag OnPlayerClick sets, once the choice has been used.
            buttonRander = false;

        }
        else if ((jumpData = JudJumpYear(atloaddata)) != null)
        {
            // The jump target is drawn once, so its year and its event stay together.
            atLoadYear = int.Parse(jumpData["years"].ToString());
            atloaddata = jumpData;
            EachUpdatePlayerMod(atloaddata);
            randerList.Enqueue(atloaddata);

            if (int.Parse(atloaddata["ismain"].ToString()) == 2)
            {
                getNumber = getNumber;
            }
            else
            {
                if (GameMgr.Instance.awardSwitch)
                {
                    GameMgr.Instance.playerSaveData.playEventNumber += 1;
                }
                getNumber++;
            }

        }
        else
        {
            // Reached when the current event has no branch and either no jump field or no jump
            // target that passed the filters.
            atLoadYear = year;
            // When nothing passes the filters this year, nothing is queued and the year moves on,
            // so the next call draws from the year after.
            JsonData pick = ExclAllFather(data);
            if (pick == null)
            {
                year++;
                return;
            }
            atloaddata = pick;
            EachUpdatePlayerMod(atloaddata);
            randerList.Enqueue(atloaddata);

            if (int.Parse(atloaddata["ismain"].ToString()) == 2)
            {
                getNumber = getNumber;
            }
            else
            {
                if (GameMgr.Instance.awardSwitch)
                {
                    GameMgr.Instance.playerSaveData.playEventNumber += 1;
                }
                getNumber++;
            }
        }
        // Runs after EachUpdatePlayerMod, so PlayerMod.atYear keeps the year the event was drawn
        // in and only the shared year moves on.
        YearChange(atLoadYear, atloaddata);
    }

    //判断按钮选项，分支
    private static JsonData JudButtonYear(JsonData atloaddata,bool playerChose)
    {
        // Null only when both fields are empty; otherwise both targets are looked up and
        // playerChose selects one.
        if(atloaddata["yes"].ToString().Equals("") && atloaddata["no"].ToString().Equals(""))
        {
            return null;
        }

        JsonData button_A = ExclButton(atloaddata)[0];
        JsonData button_B = ExclButton(atloaddata)[1];

        if (playerChose){

            return button_A;
        }else {

            return button_B;
        }

    }
    
    /// <summary>
    /// Set by OnPlayerClick and cleared when AlgStart takes the branch path.
    /// </summary>
    private static bool buttonRander;
    /// <summary>
    /// Read by JudButtonYear: true selects the yes target, false the no target; it keeps its value
    /// between calls.
    /// </summary>
    public static bool playerChose;//按钮选项
    
    /// <summary>
    /// Records a yes/no press, where true means yes.
    /// </summary>
    private static void OnPlayerClick(bool isClick)
    {

        buttonRander = true;

        if (isClick)
        {
            playerChose = true;
        }
        else
        {
            playerChose = false;
        }
    }
    //获取按钮数据
    private static  List<JsonData> ExclButton(JsonData exclButton)
    {

        // Each field is split on hyphens and its second part is the target id, so "a-12" yields
        // 12; index 0 holds the yes target and index 1 the no target.
        List<JsonData> atYearButton = new List<JsonData>();

        string[] button_yes = exclButton["yes"].ToString().Split('-');
        int button_yesId = int.Parse(button_yes[1]);
        atYearButton.Add(ExclAllBtnId(button_yesId));

        string[] button_no = exclButton["no"].ToString().Split('-');
        int button_noId = int.Parse(button_no[1]);
        atYearButton.Add(ExclAllBtnId(button_noId));

        return atYearButton;
    }
    private static JsonData ExclAllBtnId(int atBtn)
    {
        // Throws KeyNotFoundException when the id has no record.
        return data[atBtn];
    }

    //判断跳脱事件
    private static JsonData JudJumpYear(JsonData atloaddata)
    {
        // Even with a jump field, the result may be null when no target passes the filters.
        if (atloaddata["jump"].ToString().Equals(""))
        {
            return null;
        }
        return ExclJump(atloaddata);
    }

    //获取ID
    private static JsonData ExclJump(JsonData exclJump)
    {
        List<JsonData> jump = new List<JsonData>();
        // Ids are comma-separated, e.g. "101,102"; ids with no record are dropped, and the rest
        // enter the chain at the site filter, skipping the year test.
        string[] Jump  = exclJump["jump"].ToString().Split(',');
        for(int g = 0; g < Jump.Length; g++)
        {
            int jumpId = int.Parse(Jump[g]);
            if (data.ContainsKey(jumpId))
            {
                jump.Add(ExclAllJumpId(jumpId));
            }
        }
        return ExclSite(jump);
    }
    private static JsonData ExclAllJumpId(int atJump)
    {
        return data[atJump];
    }

    /// <summary>
    /// Current age step used by the year filter and advanced by YearChange.
    /// </summary>
    private static int year = 0;
    /// <summary>
    /// The year handed to YearChange for the event just picked.
    /// </summary>
    private static int atLoadYear = 0;

    //获取家庭根
    private static JsonData ExclAllFather(Dictionary<int, JsonData> GameData)
    {
        // Keeps records whose pid is the world id or 0, so pid 0 records can appear in any world.
        List<JsonData> events = new List<JsonData>();

        foreach (var item in GameData.Values)
        {
            if (int.Parse(item["pid"].ToString()) == GameMgr.Instance.WORLDID || int.Parse(item["pid"].ToString()) == 0)
            {
                events.Add(item);
            }
        }

        return ExclYears(events);
    }


    //通过年纪遍历根
    private static JsonData ExclYears(List<JsonData> exclYear)
    {
        List<JsonData> years = new List<JsonData>();
        for (int s = 0; s < exclYear.Count; s++)
        {
            // A record whose years differs from year can still pass through its branchyears range.
            if (int.Parse(exclYear[s]["years"].ToString()) == year)
            {
                years.Add(exclYear[s]);
            }
            else if(ExclBranchyYears(exclYear[s]))
            {
                years.Add(exclYear[s]);
            }
           
        }
        return ExclSite(years);
    }
    private static bool ExclBranchyYears(JsonData branchy)
    {
        // branchyears "3-6" admits years 3 to 6 inclusive, each time with a chance of number out
        // of 100: Random.Range(0, 100) gives 0..99, so number 30 passes 30 rolls in 100 and 0
        // never passes. The roll is redone on every call, so a record can pass one year and fail
        // the next.
        if(branchy["branchyears"].ToString() != "")
        {
            int Number =  int.Parse(branchy["number"].ToString());
            int Rannum = Random.Range(0, 100);

            string[] branchyYears = branchy["branchyears"].ToString().Split('-');

            if (int.Parse(branchyYears[0]) <= year && year <= int.Parse(branchyYears[1]) && (Rannum < Number))
            {
                return true;
            }
            return false;
        }
        return false;
    }

    public static int getNumber = 0;

    //条件性选择部分
    //地区特异
    private static JsonData ExclSite(List<JsonData> exclSite)
    {
        List<JsonData> site = new List<JsonData>();
        for (int p = 0; p < exclSite.Count; p++)
        {
            // site 0 means any site; otherwise the record passes only when it equals
            // PlayerMod.site.
            if (int.Parse(exclSite[p]["site"].ToString()) != 0)
            {
                if (int.Parse(exclSite[p]["site"].ToString()) == PlayerMod.site)
                {
                    site.Add(exclSite[p]);
                }
            }
            else
            {
                site.Add(exclSite[p]);
            }
           
        }
        return ExclProfession(site);
    }
    //职业特异
    private static JsonData ExclProfession(List<JsonData> exclPro)
    {
        List<JsonData> profession = new List<JsonData>();
        for (int j = 0; j < exclPro.Count; j++)
        {
            // 0 means any profession; otherwise the value must equal PlayerMod.isProfession.
            if (int.Parse(exclPro[j]["isprofession"].ToString()) == 0)
            {
                profession.Add(exclPro[j]);
            }
            else if (int.Parse(exclPro[j]["isprofession"].ToString()) == PlayerMod.isProfession)
            {
                profession.Add(exclPro[j]);
            }
        }
        return ExclTalentId(profession);
    }

    //天赋
    private static JsonData ExclTalentId(List<JsonData> exclTal)
    {
        List<JsonData> talents = new List<JsonData>();
        for (int j = 0; j < exclTal.Count; j++)
        {
            // "0" or empty means no talent is needed; otherwise the record is added once for each
            // PlayerMod.talentId entry equal to its talent_id.
            if (exclTal[j]["talent_id"].ToString() == "0" || exclTal[j]["talent_id"].ToString() == "")
            {
                talents.Add(exclTal[j]);
            }
            else
            {
                for (int i = 0; i < PlayerMod.talentId.Count; i++)
                {
                    if (PlayerMod.talentId[i] == int.Parse(exclTal[j]["talent_id"].ToString()))
                    {
                        talents.Add(exclTal[j]);
                    }
                }

            }
        }
        return ExclAtt(talents);
    }
    //人物属性判断
    private static JsonData ExclAtt(List<JsonData> exclAtt)
    {
        // Each record passes only if all eight attributes satisfy is-field <= value < less-field.
        bool strCheck;
        bool witCheck;
        bool physique;
        bool fam;
        bool phy;
        bool lick;
        bool agi;
        bool charm;

        List<JsonData> eventAtt = new List<JsonData>();

        for (int d = 0; d < exclAtt.Count; d++)
        {
            int isstr;
            int isWit;
            int isMag;
            int isfam;
            int isphy;
            int islick;
            int isagi;
            int ischarm;

            // A null is-field becomes -1, which drops the lower bound, since EachUpdatePlayerMod
            // keeps every stat at 0 or above.
            if (exclAtt[d]["isstr"] == null)
            {
                isstr = -1;
            }
            else
            {
                isstr = int.Parse(exclAtt[d]["isstr"].ToString());
            }

            if (exclAtt[d]["iswit"] == null)
            {
                isWit = -1;
            }
            else
            {
                isWit = int.Parse(exclAtt[d]["iswit"].ToString());
            }

            if (exclAtt[d]["ismag"] == null)
            {
                isMag = -1;
            }
            else
            {
                isMag = int.Parse(exclAtt[d]["ismag"].ToString());
            }

            if (exclAtt[d]["isfam"] == null)
            {
                isfam = -1;
            }
            else
            {
                isfam = int.Parse(exclAtt[d]["isfam"].ToString());
            }

            if (exclAtt[d]["isphy"]==null)
            {
                isphy = -1;
            }
            else
            {
                isphy = int.Parse(exclAtt[d]["isphy"].ToString());
            }
            if (exclAtt[d]["islick"]==null)
            {
                islick = -1;
            }
            else
            {
                islick = int.Parse(exclAtt[d]["islick"].ToString());
            }
            if(exclAtt[d]["isagi"] == null)
            {
                isagi = -1;
            }
            else
            {
                isagi = int.Parse(exclAtt[d]["isagi"].ToString());
            }
            if(exclAtt[d]["ischarm"]==null)
            {
                ischarm = -1;
            }
            else
            {
                ischarm = int.Parse(exclAtt[d]["ischarm"].ToString());
            }

            // Example: isstr 5 and lessstr 10 accept str 5 through 9, and 10 fails. The
            // less-fields are parsed with no null check, so they must hold numbers.
            if (int.Parse(exclAtt[d]["lessstr"].ToString()) > PlayerMod.str && PlayerMod.str >= isstr)
            {
                strCheck = true;
            }
            else
            {
                strCheck = false;
            }

            if (int.Parse(exclAtt[d]["lesswit"].ToString()) > PlayerMod.wit && PlayerMod.wit >= isWit)
            {
                witCheck = true;
            }
            else
            {
                witCheck = false;
            }

            // The mag fields are compared with PlayerMod.physique, matching how
            // EachUpdatePlayerMod applies mag.
            if (int.Parse(exclAtt[d]["lessmag"].ToString()) > PlayerMod.physique && PlayerMod.physique >= isMag)
            {
                physique = true;
            }
            else
            {
                physique = false;
            }

            if (int.Parse(exclAtt[d]["lessfam"].ToString()) > PlayerMod.fam && PlayerMod.fam >= isfam)
            {
                fam = true;
            }
            else
            {
                fam = false;
            }

            if (int.Parse(exclAtt[d]["lessphy"].ToString()) > PlayerMod.phy && PlayerMod.phy >= isphy)
            {
                phy = true;
            }
            else
            {
                phy = false;
            }
            if (int.Parse(exclAtt[d]["lesslick"].ToString()) > PlayerMod.lick && PlayerMod.lick >= islick)
            {
                lick = true;
            }
            else
            {
                lick = false;
            }
            if( int.Parse(exclAtt[d]["lessagi"].ToString()) > PlayerMod.agi && PlayerMod.agi >= isagi)
            {
                agi = true;
            }
            else
            {
                agi = false;
            }
            if(int.Parse(exclAtt[d]["lesscharm"].ToString()) > PlayerMod.charm && PlayerMod.charm >= ischarm)
            {
                charm = true;
            }
            else
            {
                charm = false;
            }
            if (strCheck && witCheck && physique && fam && phy && lick && agi && charm)
            {
                eventAtt.Add(exclAtt[d]);
            }

        }
        return ExclWei(eventAtt);
    }

    //权重判断
    private static JsonData ExclWei(List<JsonData> exclWei)
    {
        Dictionary<JsonData, int> Wei = new Dictionary<JsonData, int>();

        for (int i = 0; i < exclWei.Count; i++)
        {
            // Records weighted 0 are left out of the draw entirely and add nothing to totalWeight.
            if (int.Parse(exclWei[i]["weight"].ToString()) != 0)
            {
                Wei.Add(exclWei[i], int.Parse(exclWei[i]["weight"].ToString()));
            }

        }
        //概率分布
        int totalWeight = 0;
        for (int i = 0; i < exclWei.Count; i++)
        {
            totalWeight += int.Parse(exclWei[i]["weight"].ToString());
        }

        // The draw is below totalWeight. With weights 3 and 2, values 0..2 pick the first event
        // and 3..4 pick the second. An empty list gives a draw of 0 and returns null.
        int randomNumber = Random.Range(0, totalWeight);

        int currentProbability = 0;
        // Walks the pairs in the dictionary's enumeration order, adding weights until the draw
        // falls below the running sum.
        foreach (var kvp in Wei) //键值对和兑奖
        {
            currentProbability += kvp.Value;
            if (randomNumber < currentProbability)
            {
                return kvp.Key;
            }
        }

        return null;
    }

    /// <summary>
    /// Scores each record as its weight plus a random value below the total weight and returns the
    /// highest after a descending sort: with weights 3 and 2, scores fall in 3..7 and 2..6. An
    /// empty list throws on list[0].
    /// </summary>
    private static JsonData ExclWeight(List<JsonData> exclWeight)
    {
        int totalWeight = 0;
        for (int i = 0; i < exclWeight.Count; i++)
        {
            totalWeight += int.Parse(exclWeight[i]["weight"].ToString());
        }
        System.Random random = new System.Random();
        var list = new List<KeyValuePair<int, int>>(); // 排序
        for (int i = 0; i < exclWeight.Count; i++)
        {
            int jg = int.Parse(exclWeight[i]["weight"].ToString()) + random.Next(0, totalWeight);
            Debug.Log(exclWeight[i]["content"] + " : " + exclWeight[i]["weight"]);
            list.Add(new KeyValuePair<int, int>(i, jg));
        }
        list.Sort((kvp1, kvp2) => kvp2.Value - kvp1.Value);
        return exclWeight[list[0].Key];
    }


    /// <summary>
    /// Applies a picked event and records a snapshot. It stamps atYear, adds or removes a talent
    /// and sets site and profession when nonzero. It then adds the stat deltas and queues the eight
    /// stats.
    /// </summary>
    private static void EachUpdatePlayerMod(JsonData atLoadData)
    {
        //更新PlayerMod
        PlayerMod.atYear = year;
        int[] att = new int[8];
        bool vetor = false;

        // Adds istalent_id only when it is not already held, so this step adds no duplicate.
        if (atLoadData["istalent_id"].ToString() != "" && int.Parse(atLoadData["istalent_id"].ToString()) != 0)
        {
            for (int d = 0; d < PlayerMod.talentId.Count; d++)
            {
                if (PlayerMod.talentId[d] == int.Parse(atLoadData["istalent_id"].ToString()))
                {
                    vetor = true;
                }
            }
            if (!vetor)
            {
                PlayerMod.talentId.Add(int.Parse(atLoadData["istalent_id"].ToString()));
                vetor = false;
            }
        }

        // Takes out the talent named by deltalent when it is present and nonzero.
        if (atLoadData["deltalent"] != null && int.Parse(atLoadData["deltalent"].ToString()) != 0)
        {
            for (int j = 0; j < PlayerMod.talentId.Count; j++)
            {
                if (PlayerMod.talentId[j] == int.Parse(atLoadData["deltalent"].ToString()))
                {
                    PlayerMod.talentId.Remove(PlayerMod.talentId[j]);
                }
            }
        }

        // A value of 0 keeps the current site; the same holds for profession below.
        if (int.Parse(atLoadData["issite"].ToString()) != 0)
        {
            PlayerMod.site = int.Parse(atLoadData["issite"].ToString());
        }
        if (int.Parse(atLoadData["profession"].ToString()) != 0)
        {
            PlayerMod.isProfession = int.Parse(atLoadData["profession"].ToString());
        }

        // An empty delta means no change; after adding, a stat below 0 is clamped to 0, so str 2
        // with a delta of -5 gives 0.
        if (atLoadData["str"].ToString() != "")
        {
            PlayerMod.str += int.Parse(atloaddata["str"].ToString());
            if (PlayerMod.str < 0)
            {
                PlayerMod.str = 0;
            }
        }
        if (atLoadData["wit"].ToString() != "")
        {
            PlayerMod.wit += int.Parse(atloaddata["wit"].ToString());
            if (PlayerMod.wit < 0)
            {
                PlayerMod.wit = 0;
            }
        }
        if (atLoadData["mag"].ToString() != "")
        {
            PlayerMod.physique += int.Parse(atloaddata["mag"].ToString());
            if (PlayerMod.physique < 0)
            {
                PlayerMod.physique = 0;
            }
        }
        if (atLoadData["fam"].ToString() != "")
        {
            PlayerMod.fam += int.Parse(atloaddata["fam"].ToString());
            if (PlayerMod.fam < 0)
            {
                PlayerMod.fam = 0;
            }
        }
        if (atLoadData["phy"].ToString() != "")
        {
            PlayerMod.phy += int.Parse(atloaddata["phy"].ToString());
            if (PlayerMod.phy < 0)
            {
                PlayerMod.phy = 0;
            }
        }
        if (atLoadData["lick"].ToString() != "")
        {
            PlayerMod.lick += int.Parse(atloaddata["lick"].ToString());
            if (PlayerMod.lick < 0)
            {
                PlayerMod.lick = 0;
            }
        }
        if (atLoadData["agi"].ToString() != "")
        {
            PlayerMod.agi += int.Parse(atloaddata["agi"].ToString());
            if (PlayerMod.agi < 0)
            {
                PlayerMod.agi = 0;
            }
        }
        if (atLoadData["charm"].ToString() != "")
        {
            PlayerMod.charm += int.Parse(atloaddata["charm"].ToString());
            if (PlayerMod.charm < 0)
            {
                PlayerMod.charm = 0;
            }
        }

        // Snapshot order is str, wit, physique, fam, phy, lick, agi, charm; a new array is built
        // per event, so later changes leave earlier snapshots as they were.
        att[0] = PlayerMod.str;
        att[1] = PlayerMod.wit;
        att[2] = PlayerMod.physique;
        att[3] = PlayerMod.fam;
        att[4] = PlayerMod.phy;
        att[5] = PlayerMod.lick;
        att[6] = PlayerMod.agi;
        att[7] = PlayerMod.charm;

        // For these two event ids, the second friend entry moves from whetherLock 0 to 2 and the
        // friend data is saved at once; any other value is left alone.
        if(int.Parse(atLoadData["id"].ToString()) == 4920012 || int.Parse(atLoadData["id"].ToString()) == 4910017)
        {
            if (friendsSaveData.friendsList[1].whetherLock ==0)
            {
                friendsSaveData.friendsList[1].whetherLock = 2;
                LocalDataMgr.Instance.SaveFriendsData(friendsSaveData);
            }

        }

        // One snapshot is queued per applied event, right before AlgStart queues the event to
        // randerList, so both queues grow in step.
        attributeQueue.Enqueue(att);

    }

    [HideInInspector]
    public static Queue<JsonData> randerList = new Queue<JsonData>();
    public static  Queue<int[]> attributeQueue = new Queue<int[]>();
    public static JsonData jsonData;
    public static JsonData atloaddata;


}
