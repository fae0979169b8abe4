using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>From the world choice through a life to its ending, save and resume.</summary>
    public class LifeTests
    {
        const string Worlds = "LoginPage/ChoseWorldBg/ChoseWorld/";

        [Fact]
        public void ChoosingAWorldSpendsEntriesAndTheAdRefillsThem()
        {
            var game = new Launch().ToMenu();
            game.OpenWorlds();
            // A new save starts with three free entries.
            Assert.Equal("剩余自由进入次数：3", game.Text(Worlds + "Chose/ChoseWorldNum"));
            Assert.False(game.Tap(Worlds + "Chose/Chose_Mohuan"));   // magic is locked below 5 lives
            Assert.Equal("ChoseWorld5", game.Find(Worlds + "Chose/Chose_Mohuan").GetComponent<Image>().sprite.name);
            game.Tap(Worlds + "Chose/Chose_Xiuxian");
            // Choosing the xiuxian world spends one entry, taking the count from 3 to 2, and moves
            // to the talent state.
            Assert.Equal(2, GameMgr.Instance.choseWorldData.choseWorldNum);
            Assert.Equal(Utility.GameStates.Talent, GameMgr.Instance._gameStates);
            Assert.Equal(2000001, GameMgr.Instance.WORLDID);
            game.Wait(1.6f);
            game.Tap("TalentPage/Title/Back");
            Assert.True(game.Active("LoginPage/ChoseWorldBg"));
            game.Tap(Worlds + "Chose/Chose_Random");   // free, and xiuxian below 5 lives
            // The random button leaves the count at 2 and sets WHICHWORLD to 1.
            Assert.Equal(2, GameMgr.Instance.choseWorldData.choseWorldNum);
            Assert.Equal(1, GameMgr.Instance.WHICHWORLD);

            // Zeroing the count and putting the state back to Start stands for having spent every
            // entry, without playing three times.
            GameMgr.Instance.choseWorldData.choseWorldNum = 0;
            GameMgr.Instance._gameStates = Utility.GameStates.Start;
            game.Wait(0.1f);
            game.OpenWorlds();
            Assert.False(game.Tap(Worlds + "Chose/Chose_Xiuxian"));
            Assert.True(game.Tap(Worlds + "WatchAdvBtn"));
            game.Wait(1.2f);
            // With no lives played, the ad grants five entries and then hides.
            Assert.Equal(5, GameMgr.Instance.choseWorldData.choseWorldNum);
            Assert.False(game.Active(Worlds + "WatchAdvBtn"));
            GameMgr.Instance.choseWorldData.choseWorldNum = 0;
            // With PlayingNum at 5 the magic world unlocks, and the same ad now grants 10 entries
            // instead of 5.
            GameMgr.Instance.choseWorldData.PlayingNum = 5;
            game.Tap("LoginPage/ChoseWorldBg");   // the backdrop closes it
            Assert.False(game.Active("LoginPage/ChoseWorldBg"));
            game.OpenWorlds();
            game.Tap(Worlds + "WatchAdvBtn");
            game.Wait(1.2f);
            Assert.Equal(10, GameMgr.Instance.choseWorldData.choseWorldNum);
            Assert.True(game.Tap(Worlds + "Chose/Chose_Mohuan"));   // unlocked at 5 lives
            Assert.Equal(1000001, GameMgr.Instance.WORLDID);
            game.Relaunch();
            // Choosing magic took 10 down to 9, and a relaunch on the same save folder still reads
            // 9.
            Assert.Equal(9, GameMgr.Instance.choseWorldData.choseWorldNum);   // kept in the save
        }

        [Fact]
        public void ChangeWorldAndTheWorldBackdropAsPublicCalls()
        {
            var game = new Launch().ToMenu();
            GameMgr.Instance.ChangeWorld();
            Assert.Contains(GameMgr.Instance.WORLDID, GameMgr.Instance.worldId);
            // WORLDPLAYDATA must be the data of whichever world ChangeWorld picked from worldId.
            Assert.Equal(GameMgr.Instance.WORLDID == 1000001 ? GameMgr.Instance.MagicWorldData : GameMgr.Instance.XiuxianWorldDara, GameMgr.Instance.WORLDPLAYDATA);
            Assert.Equal(10, TalentList.talentList.Count);

            TalentList.talentList.Clear();
            LoadReadTalent.Instance.ReadStreamingTanlent();   // XiuxianTalent.csv: hidden rows are never drawn
            // The CSV holds 16 rows, and RangeTanlent draws between 1 and 10 of them, all with
            // hiddent 0.
            Assert.Equal(16, LoadReadTalent.Instance.talentList.Count);
            LoadReadTalent.Instance.RangeTanlent();
            Assert.InRange(TalentList.talentList.Count, 1, 10);
            Assert.All(TalentList.talentList, t => Assert.Equal(0, t.hiddent));

            // The backdrop starts inactive because activating it is what makes WorkdPageUI add a
            // world clone, so World and WorldIndex are set first.
            GameObject backdrop = new GameObject("WorldPage");
            backdrop.SetActive(false);
            WorkdPageUI page = backdrop.AddComponent<WorkdPageUI>();
            page.World = new[] { new GameObject("Fantasy"), new GameObject("XiuXian"), new GameObject("City") };
            GameMgr.Instance.WorldIndex = 2;
            backdrop.SetActive(true);
            // WorldIndex 2 gives the clone of World[1], and WorldIndex 1 below gives World[0].
            Assert.Equal("XiuXian(Clone)", backdrop.transform.GetChild(0).name);
            backdrop.SetActive(false);
            GameMgr.Instance.WorldIndex = 1;
            backdrop.SetActive(true);
            // One frame passes so the earlier clone's destruction takes effect before the children
            // are counted.
            game.Wait(0.1f);
            Assert.Equal("Fantasy(Clone)", Assert.Single(backdrop.transform.Cast<Transform>()).name);   // the earlier world is gone
        }

        [Fact]
        public void TalentsFillPickThreeLockAndReroll()
        {
            var game = new Launch().ToMenu();
            GameMgr.Instance.RoleSSRTalent = 95;   // SSR stage 2: two picks lock
            game.ChooseWorld("Chose_Xiuxian");
            var rows = game.Find(Life.Rows.TrimEnd('/')).transform;
            Assert.Equal(10, rows.childCount);
            // Four rows are tapped, but the selection stops at three.
            game.PickTalents(1, 2, 3, 4);
            Assert.Equal(3, TalentList.tempList.Count);
            game.Wait(0.2f);
            Assert.True(game.Find("TalentTips").GetComponent<Image>().color.a > 0);   // a fourth pick shows the tips
            Assert.Equal(2, TalentList.lockedTalentList.Count);
            // The locked ids are kept so the reroll can be checked against them.
            var locked = TalentList.lockedTalentList.Select(t => t.id).ToList();

            // Exactly one of the two bottom buttons may be active; with rerolls left it is
            // UpDataTalents.
            Assert.Equal("UpDataTalents", new[] { "UpDataTalents", "GetTalentsCount" }.Single(b => game.Active("TalentPage/Bottom/" + b)));
            game.Tap("TalentPage/Bottom/UpDataTalents");   // first install: 5 rerolls
            game.Wait(1.5f);
            Assert.Equal(10, rows.childCount);
            // After the reroll, the picks are exactly the locked talents in order, and none of
            // them is drawn again into the new list.
            Assert.Equal(locked, TalentList.tempList.Select(t => t._id).ToList());
            Assert.DoesNotContain(TalentList.talentList, t => locked.Contains(t.id));
            game.PickTalents(3);
            game.Tap("TalentPage/Bottom/Submit");
            game.Wait(0.2f);
            // The one reroll spent takes the count from 5 to 4.
            Assert.Equal(4, GameMgr.Instance.playerSaveData.upDateTalentsCount);

            // With the count forced to zero, going back to the talent page shows the ad button
            // instead of the reroll.
            GameMgr.Instance.playerSaveData.upDateTalentsCount = 0;
            game.Tap("AttributePage/Title/Back");
            game.Wait(1.6f);
            Assert.True(game.Active("TalentPage/Bottom/GetTalentsCount"));   // none left: the ad offers 10
            game.Tap("TalentPage/Bottom/GetTalentsCount");
            game.Wait(1.2f);
            Assert.True(game.Active("TalentPage/Bottom/UpDataTalents"));
            game.Tap("TalentPage/Bottom/GetTalents");   // the ad for the whole list
            game.Wait(1.2f);
            // The whole-list ad sets AllList to 1 and moves the state straight to Property, the
            // attribute page.
            Assert.Equal(1, GameMgr.Instance.AllList);
            Assert.Equal(Utility.GameStates.Property, GameMgr.Instance._gameStates);
            game.Tap("AttributePage/Title/Back");
            game.Wait(1.6f);
            game.Tap("TalentPage/Title/Back");
            Assert.True(game.Active("LoginPage/ChoseWorldBg"));
        }

        [Fact]
        public void AttributesShareTwentyPointsAndEnterALife()
        {
            var game = new Launch().ToMenu();
            GameMgr.Instance.playerSaveData.powerAtt = 3;   // a base from the experience page
            // RoleTalent is appended to the picked talents when the life starts.
            GameMgr.Instance.RoleTalent = 89;
            game.ChooseWorld("Chose_Xiuxian");
            game.PickTalents(1, 2, 3);
            var picked = TalentList.tempList.Select(t => t._id).ToList();
            game.Tap("TalentPage/Bottom/Submit");
            game.Wait(0.5f);
            const string att = "AttributePage/Attribute/AttributeBg/";
            string power = att + "Attribute/Icon_power/Im_right/";
            Assert.Equal("3", game.Text(power + "NumBg/Num_Text/Text"));
            // The attribute cannot drop below its base of 3.
            game.Tap(power + "Btn_min/MinBtn");   // stops at the base
            Assert.Equal("3", game.Text(power + "NumBg/Num_Text/Text"));
            game.Hold(power + "Btn_add/AddBtn", 2);   // held: repeats until the pool is empty
            // The base 3 plus the 20 pool points gives 23.
            Assert.Equal("23", game.Text(power + "NumBg/Num_Text/Text"));
            Assert.Equal("可用属性：0", game.Text(att + "CanAttribute/Im_lift/CanAttT"));
            game.Tap(power + "Btn_min/MinBtn");
            Assert.Equal("可用属性：1", game.Text(att + "CanAttribute/Im_lift/CanAttT"));
            // The random button spends the one remaining point.
            game.Tap(att + "CanAttribute/Im_right/RandomAttBtn");
            game.Wait(0.1f);
            Assert.Equal("可用属性：0", game.Text(att + "CanAttribute/Im_lift/CanAttT"));
            int sum = new[] { "power", "wit", "magic", "fam" }.Sum(a => int.Parse(game.Text(att + "Attribute/Icon_" + a + "/Im_right/NumBg/Num_Text/Text")));
            // All four attributes together hold 3 base plus 20 points.
            Assert.Equal(23, sum);

            game.Tap("AttributePage/IntoLife/IntoLifeBtn");
            // The three picked ids come first, then RoleTalent 89.
            Assert.Equal(picked.Concat(new[] { 89 }).ToList(), PlayerMod.talentId);
            Assert.Equal(23, PlayerMod.str + PlayerMod.wit + PlayerMod.physique + PlayerMod.fam);
            // The CutTo transition shows first; after 2 s the state is Playing and the story
            // begins at age 0.
            Assert.True(game.Active("CutTo(Clone)"));
            game.Wait(2);
            Assert.Equal(Utility.GameStates.Playing, GameMgr.Instance._gameStates);
            Assert.Contains("0岁：", game.Story());
        }

        [Fact]
        public void ALifeWaitsForChoicesAndEndsInVictory()
        {
            var game = new Launch().ToMenu();
            game.ChooseWorld("Chose_Xiuxian");
            game.EnterLife();
            // The page is tapped at most 8 times until a choice appears, with a longer wait on
            // every fourth tap.
            for (int i = 0; i < 8 && !game.Active(Life.Scroll + "MsgClass_btn(Clone)/Ctrl"); i++)
            {
                game.Tap("PlayingPage/PlayingUI(Clone)");
                game.Wait(i % 4 == 3 ? 3.6f : 0.6f);
            }
            string before = game.Story();
            Assert.Contains("修剑还是炼丹", before);
            game.Tap("PlayingPage/PlayingUI(Clone)");   // a choice waits for its answer
            game.Wait(0.6f);
            Assert.Equal(before, game.Story());
            // Answering No to this choice gives profession 4.
            game.Tap(Life.Scroll + "MsgClass_btn(Clone)/Ctrl/No_Btn");
            game.Wait(0.6f);
            Assert.Contains("丹修", game.Story());
            Assert.Equal(4, PlayerMod.isProfession);
            string head = "PlayingPage/PlayingUI(Clone)/HeadAnim(Clone)";
            game.PlayUntil(() => game.Find(head) != null);   // 4920012 (picture 1): the head's animation event shows 白洛竹
            game.Wait(1);
            // The companion object appears 1 s later and is destroyed 3.5 s after that, together
            // with the head animation.
            Assert.True(Host.Player.Object("GameRoot/BaiLuozhu(Clone)").activeSelf);
            game.Wait(3.5f);
            Assert.Null(Host.Player.Object("GameRoot/BaiLuozhu(Clone)"));
            Assert.Null(game.Find(head));
            game.PlayToEnd();
            Assert.Contains("白日飞升", game.Story());
            // The mag counter in the title shows PlayerMod.physique.
            Assert.Equal(PlayerMod.physique.ToString(), game.Text("PlayingPage/PlayingUI(Clone)/Title/mag/Num"));
            Assert.True(game.Active("HuManWin"));
            Assert.True(game.Active("PlayingPage/PlayingUI(Clone)/Content/EndView/Btn_1"));
            // A victory counts as a played life, raising PlayingNum from 0 to 1.
            Assert.Equal(1, GameMgr.Instance.choseWorldData.PlayingNum);
            Assert.Equal(2, GameMgr.Instance.friendsSaveData.friendsList[1].whetherLock);   // event 4920012 woke the SSR companion
            // An ending deletes the mid-life save.
            Assert.Null(LocalDataMgr.Instance.LoadPlayingSaveData());
            game.Wait(3);
            Assert.False(game.Active("HuManWin"));
        }

        [Fact]
        public void ALifeWithoutTheAttributesEndsInDeath()
        {
            var game = new Launch().ToMenu();
            // PlayingNum 5 unlocks the magic world, as in the entry-count test.
            GameMgr.Instance.choseWorldData.PlayingNum = 5;
            game.ChooseWorld("Chose_Mohuan");
            // The points go into wit instead of magic, and this life ends in death.
            game.EnterLife("Icon_wit");
            game.PlayToEnd();
            Assert.True(game.Active("HuManLose"));
            Assert.True(game.Story().Contains("寿终正寝") || game.Story().Contains("化作了一团火光"));
            Assert.True(OverGameSc.gameOverJudg && !OverGameSc.victoryJudgment);
            // The death is reported as an analytics line in the launch log.
            Assert.Contains("[analytics] PlayerDeadType xiuxian=mofaDie", game.Log.ToString());
            // Unlike the victory above, this death leaves PlayingNum at 5.
            Assert.Equal(5, GameMgr.Instance.choseWorldData.PlayingNum);
        }

        [Fact]
        public void InTheNewFantasyWorldTheEnterButtonLeadsToAMagicLife()
        {
            var game = new Launch("NewFantasyWorld").ToMenu();
            game.OpenWorlds();
            // In this scene, opening the worlds goes straight to the talent page with the magic
            // world chosen.
            Assert.Equal(Utility.GameStates.Talent, GameMgr.Instance._gameStates);
            Assert.Equal(1000001, GameMgr.Instance.WORLDID);
            game.Wait(1.6f);
            game.EnterLife();
            Assert.Equal(1, GameMgr.Instance.WorldIndex);
            game.PlayToEnd();
            Assert.True(game.Active("PlayingPage/PlayingUI(Clone)/Content/EndView"));
            // The ending opens the Modal_F popup rather than Modal, and no engine errors are
            // logged.
            Assert.NotNull(Host.Player.Object("GameRoot/PopUp/Modal_F(Clone)"));
            Assert.Equal(0, Engine.Errors);
        }

        [Theory]
        [InlineData("LeftBtn", 1)]
        [InlineData("RightBtn", 3)]
        public void TheRewardPopupPaysOnceOrThreeTimesAfterTheVideo(string button, int times)
        {
            var game = new Launch().ToMenu();
            game.ChooseWorld("Chose_Xiuxian");
            game.EnterLife();
            game.PlayToEnd();
            int score = ArithmeticMgr.getNumber;
            // The PopUp line naming Bg/Content is split at ": ", and the part after it must read
            // the score followed by 点.
            Assert.Equal(score + "点", Host.Player.Show("GameRoot/PopUp").Single(l => l.Contains("Bg/Content")).Split(": ")[1]);
            var modal = Host.Player.Object("GameRoot/PopUp/Modal(Clone)").GetComponent<ModlUI>();
            modal.CloseModal();   // closed and opened again, it still pays once
            game.Wait(0.6f);
            modal.OpenModal();
            game.Wait(0.6f);
            Host.Player.Tap("GameRoot/PopUp/Modal(Clone)/Bg/" + button);
            Assert.False(Host.Player.Tap("GameRoot/PopUp/Modal(Clone)/Bg/LeftBtn"));   // taken once
            game.Wait(5);
            // LeftBtn pays the score once and RightBtn three times; for a score of 12, RightBtn
            // gives 36.
            Assert.Equal(score * times, GameMgr.Instance.playerSaveData.unExperience);
            Assert.False(Host.Player.Object("GameRoot/PopUp/Modal(Clone)").activeSelf);
            // The payout is written to PlayerSaveData.json in the launch's save folder.
            Assert.Contains("\"unExperience\":" + score * times, File.ReadAllText(Path.Combine(game.Save, "PlayerSaveData.json")));
        }

        [Fact]
        public void TheEndingPagesShowTheSummaryAndLeadToACleanNextLife()
        {
            var game = new Launch().ToMenu();
            game.ChooseWorld("Chose_Xiuxian");
            game.EnterLife();
            game.PlayToEnd();
            Assert.False(game.Tap("PlayingPage/PlayingUI(Clone)/Content/EndView/Btn_1"));   // the reward popup is over it
            Host.Player.Tap("GameRoot/PopUp/Modal(Clone)/Bg/LeftBtn");
            game.Wait(4);
            game.Tap("PlayingPage/PlayingUI(Clone)/Content/EndView/Btn_1");
            string summary = game.Text("PlayingPage/PlayingUI(Clone)/OverGame(Clone)/OverBg/OverText");
            // The summary text and the OverBg1 sprite must match this xiuxian victory exactly.
            Assert.Equal("享年：12岁\n结局：飞升\n飞升成功", summary);
            Assert.Equal("OverBg1", game.Find("PlayingPage/PlayingUI(Clone)/OverGame(Clone)/OverBg").GetComponent<Image>().sprite.name);
            game.Tap("PlayingPage/PlayingUI(Clone)/OverGame(Clone)/OverBg/ReturnBtn");
            game.Wait(0.1f);
            // ReturnBtn destroys the summary, and Btn_2 then returns to the login page and
            // destroys the playing UI.
            Assert.Null(game.Find("PlayingPage/PlayingUI(Clone)/OverGame(Clone)"));
            game.Tap("PlayingPage/PlayingUI(Clone)/Content/EndView/Btn_2");
            game.Wait(0.2f);
            Assert.True(game.Active("LoginPage"));
            Assert.Null(game.Find("PlayingPage/PlayingUI(Clone)"));

            game.ChooseWorld("Chose_Xiuxian");
            game.EnterLife();
            // The new life shows a single age line and getNumber back at 1, so nothing carries
            // over from the previous life.
            Assert.Single(Host.Player.Show("GameRoot/Canvas/PlayingPage").Where(l => l.Contains("岁：")));
            Assert.Equal(1, ArithmeticMgr.getNumber);
        }

        [Fact]
        public void ALifeLeftMidwayResumesAtTheNextLaunch()
        {
            var game = new Launch().ToMenu();
            game.ChooseWorld("Chose_Xiuxian");
            game.EnterLife();
            game.PlayUntil(() => game.Story().Contains("一位散修"));   // once-only (2000022)
            // One more wait and tap brings up the next event, then losing focus makes the game
            // write its save.
            game.Wait(3.6f);
            game.Tap("PlayingPage/PlayingUI(Clone)");
            game.Wait(0.6f);
            Host.Player.Focus(false);
            PlayingData saved = LocalDataMgr.Instance.LoadPlayingSaveData();
            Assert.NotNull(saved);
            // The once-only event is stored among the removed events so it cannot happen again
            // after resuming.
            Assert.Contains(2000022, LocalDataMgr.Instance.LoadTempData());
            Assert.Equal(2000001, saved.worldId);
            // The year and physique are noted to compare after the resume.
            int year = PlayerMod.atYear, magic = PlayerMod.physique;

            // The relaunch keeps the save folder but resets the statics, so only the saved data
            // can restore the life.
            var next = game.Relaunch().ToMenu();
            next.Tap("LoginPage/Access");
            next.Wait(0.3f);
            Assert.True(next.Active("LoginPage/LoadSavedBg"));
            next.Tap("LoginPage/LoadSavedBg/ContinueBtn");
            next.Wait(2);
            Assert.Equal(Utility.GameStates.Playing, GameMgr.Instance._gameStates);
            Assert.Equal(year, PlayerMod.atYear);
            Assert.Equal(magic.ToString(), next.Text("PlayingPage/PlayingUI(Clone)/Title/mag/Num"));
            next.PlayToEnd();
            Assert.Contains("白日飞升", next.Story());
            Assert.Contains(LitJson.JsonMapper.ToObject(saved.data)["content"].ToString(), next.Story());   // it goes on from the saved event
            Assert.DoesNotContain("一位散修", next.Story());   // removed events stay removed

            var third = next.Relaunch().ToMenu();
            third.Tap("LoginPage/Access");
            third.Wait(0.3f);
            // By now the ending has deleted the save, so the continue dialog no longer shows.
            Assert.False(third.Active("LoginPage/LoadSavedBg"));   // the ending cleared the save
        }

        [Fact]
        public void NewLifeOnTheSavedDialogClearsTheSave()
        {
            var game = new Launch().ToMenu();
            // A save is written directly so the dialog shows without playing a life.
            LocalDataMgr.Instance.SavePlayingSaveData(LitJson.JsonMapper.ToJson(new PlayingData { worldId = 2000001, data = "{}" }));
            game.OpenWorlds();
            Assert.True(game.Active("LoginPage/LoadSavedBg"));
            game.Tap("LoginPage/LoadSavedBg/NewLifeBtn");
            game.Wait(0.2f);
            Assert.Null(LocalDataMgr.Instance.LoadPlayingSaveData());
            Assert.True(game.Active("LoginPage/ChoseWorldBg"));
        }

        [Fact]
        public void ALifeWithoutItsLibraryOpensTheErrorDialogAndItsRestartReloads()
        {
            var game = new Launch().ToMenu();
            game.ChooseWorld("Chose_Xiuxian");
            // Emptying both library strings makes entering the life fail.
            GameMgr.Instance.XiuxianWorldDara = GameMgr.Instance.WORLDPLAYDATA = "";
            game.EnterLife();
            Assert.True(game.Active("ErrorUI"));
            Assert.Equal("事件库有更新，请更新事件库", game.Text("ErrorUI/Title"));
            // Only the start of the text is compared; the library size that follows is not
            // checked.
            Assert.StartsWith("当前版本：1.0.0\n当前事件库：1.0.3\n当前网络情况：ReachableViaLocalAreaNetwork\n当前事件库大小：", game.Text("ErrorUI/Content"));
            game.Tap("ErrorUI/Button");
            // The restart sets Loading, and after 1 s the login page is back with the library
            // loaded again.
            Assert.Equal(Utility.GameStates.Loading, GameMgr.Instance._gameStates);
            game.Wait(1);
            Assert.True(game.Active("LoginPage"));
            Assert.NotEqual("", GameMgr.Instance.XiuxianWorldDara);

            GameMgr.Instance.WORLDPATH = "Xiuxian.dat";
            GameMgr.Instance.LoadNextData();   // offline: the local file
            // With WORLDPATH pointing at the local file, LoadNextData fills atloaddata with its
            // first event, id 2000001.
            Assert.Equal(2000001, int.Parse(ArithmeticMgr.atloaddata["id"].ToString()));

            GameMgr.Instance.IsResart = 0;
            GameMgr.Instance.OpenErrorUI("网络异常", "", true);   // a quit dialog, closed unused
            GameMgr.Instance.CloseErrorUI();
            GameMgr.Instance.OpenErrorUI("网络异常", "");
            game.Tap("ErrorUI/Button");
            Assert.False(Engine.HasQuit);   // a later dialog without the quit flag only closes
            GameMgr.Instance.OpenErrorUI("网络异常", "", true);
            game.Tap("ErrorUI/Button");
            Assert.True(Engine.HasQuit);
        }

        [Fact]
        public void AVoteOnAnAuthoredEventShowsTheServersCounts()
        {
            // The server runs for the whole test and stops when the using block ends.
            using (new Server())
            {
                var game = new Launch().ToMenu();
                game.ChooseWorld("Chose_Xiuxian");
                game.EnterLife();
                game.PlayUntil(() => game.Story().Contains("藏经阁"));
                string row = Life.Scroll + "MsgClass(Clone)";
                Assert.Equal("来自制作者：青衫客", game.Text(row + "/ForAuthor/Text"));
                game.Tap(row + "/Has/Button");
                Assert.True(game.Active(row + "/ForAuthor"));
                // The server's counts show on the labels: a like raises 20 to 21, and the dislike
                // stays at 1 and cannot be tapped after that.
                Assert.Equal("20", game.Text(row + "/ForAuthor/Ctrl/Zan/Like/Label"));
                game.Tap(row + "/ForAuthor/Ctrl/Zan/Like");
                Assert.Equal("21", game.Text(row + "/ForAuthor/Ctrl/Zan/Like/Label"));
                Assert.Equal("1", game.Text(row + "/ForAuthor/Ctrl/Cai/DisLike/Label"));
                Assert.False(game.Tap(row + "/ForAuthor/Ctrl/Cai/DisLike"));   // the toggles lock
            }
        }
    }
}
