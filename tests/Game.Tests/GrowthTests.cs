/*
 * Drives the experience page and the friendship page through the Launch harness. The tests tap,
 * hold and wait as a player would, then check save data and visible texts. WithLingYuan opens a
 * scene, goes to the menu and sets the unspent 灵元 (playerSaveData.unExperience) before any page
 * opens. Node paths follow the NAME#N rule of Transform.FindExisting, where a #N suffix picks the
 * N-th child of that name. Some tests run inside a Server scope, and persistence checks quit or
 * relaunch before reading the save data again.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The experience page and the friendship page.</summary>
    public class GrowthTests
    {
        const string Exp = "ExperiencePage/";
        const string SR = "FriendsShipPage/RoleContent/BaiLuozhu_SR/";

        static Launch WithLingYuan(int lingYuan, string scene = "Main")
        {
            // The 灵元 is set after the menu is reached, so it overrides whatever the loaded save
            // held.
            var game = new Launch(scene).ToMenu();
            GameMgr.Instance.playerSaveData.unExperience = lingYuan;
            return game;
        }

        [Fact]
        public void LingYuanFillsTheLevelBarByTapAndHoldAndLevelsGivePoints()
        {
            var game = WithLingYuan(120);
            game.Tap("LoginPage/Strengthen");
            Assert.True(game.Active("ExperiencePage"));
            game.Wait(0.1f);
            game.Tap(Exp + "UnderButton/UpgradeExpBtn");   // a tap moves a fiftieth of the level's cost
            game.Wait(0.1f);
            // The level costs 50, so one tap moves one point: 120 becomes 119 and the bar reads
            // 1/50.
            Assert.Equal("灵元：119", game.Text(Exp + "Title/UnusedExperience"));
            Assert.Equal("1/50", game.Text(Exp + "ProgressBarAndText/ProgressBar/ShowText"));
            game.Hold(Exp + "UnderButton/UpgradeExpBtn", 5);   // held, it repeats
            game.Wait(0.1f);
            var save = GameMgr.Instance.playerSaveData;
            Assert.Equal(1, save.level);
            Assert.Equal(1, save.attribute);
            // The first level's 50 is spent and the rest is split between what is left and the
            // next bar, which costs 60.
            Assert.Equal(120, save.unExperience + save.useProgressExp + 50);
            Assert.Equal(save.useProgressExp + "/60", game.Text(Exp + "ProgressBarAndText/ProgressBar/ShowText"));
            Assert.Equal("可用属性点：1", game.Text(Exp + "Title/UsedAttribute/Text"));

            game.Tap(Exp + "BodyAndAttribute/PowerButton");
            game.Tap(Exp + "BodyAndAttribute/PowerButton");   // no point left: nothing moves
            Assert.Equal(1, save.powerAtt);
            Assert.Equal(0, save.attribute);
            game.Tap(Exp + "Title/ReturnUpBtn");
            Assert.False(game.Active("ExperiencePage"));

            game.ChooseWorld("Chose_Xiuxian");   // the point is the attribute page's base
            game.PickTalents(1, 2, 3);
            game.Tap("TalentPage/Bottom/Submit");
            game.Wait(0.5f);
            Assert.Equal("1", game.Text("AttributePage/Attribute/AttributeBg/Attribute/Icon_power/Im_right/NumBg/Num_Text/Text"));
        }

        [Fact]
        public void TheNewFantasyWorldsExperiencePageHasItsOwnLayout()
        {
            // Same flow in the NewFantasyWorld scene, whose page keeps the 灵元 text under UEbox and
            // the attribute buttons under BodyImAndAni.
            using (new Server())
            {
                var game = WithLingYuan(120, "NewFantasyWorld");
                GameMgr.Instance.playerSaveData.playEventNumber = 10;
                game.Tap("LoginPage/Strengthen");
                game.Wait(0.1f);
                game.Hold(Exp + "UnderButton/UpgradeExpBtn", 5);
                game.Wait(0.1f);
                Assert.Equal(1, GameMgr.Instance.playerSaveData.level);
                Assert.Equal("灵元：" + GameMgr.Instance.playerSaveData.unExperience, game.Text(Exp + "UEbox/GameObject/Font/Text"));
                game.Tap(Exp + "BodyAndAttribute/BodyImAndAni/Image/WisdomButton");
                Assert.Equal("1", game.Text(Exp + "BodyAndAttribute/BodyImAndAni/Image/WisdomButton/Text"));
                Assert.Null(game.Find(Exp + "Award"));   // this layout has no award nodes: no items fly
                Assert.Equal(0, Engine.Errors);
            }
        }

        [Fact]
        public void TheResetReturnsPointsOnceADayAndTheAdGivesAnother()
        {
            var game = new Launch().ToMenu();
            var save = GameMgr.Instance.playerSaveData;
            // After the page opens, the test expects level 3: the 2 + 1 assigned points, with none
            // unassigned.
            save.powerAtt = 2; save.familyAtt = 1; save.level = 7;   // level and points disagree
            game.Tap("LoginPage/Strengthen");
            game.Wait(0.1f);
            Assert.Equal(3, save.level);   // made consistent on opening
            Assert.Equal("ResetBtn_have", game.Find(Exp + "UnderButton/ResetExperience").GetComponent<Image>().sprite.name);
            // The reset moves all 3 assigned points back to attribute and uses the day's only
            // reset.
            game.Tap(Exp + "UnderButton/ResetExperience");
            Assert.Equal(3, save.attribute);
            Assert.Equal(0, save.powerAtt + save.familyAtt);
            Assert.Equal(0, save.resetUnmber);
            game.Wait(0.1f);
            Assert.Equal("重置次数：0/1", game.Text(Exp + "ProgressBarAndText/ResetText/Image/Text"));
            Assert.Equal("每天只有一次", game.Text(Exp + "ProgressBarAndText/ResetText/Text"));
            Assert.Equal("ResetBtn_no", game.Find(Exp + "UnderButton/ResetExperience").GetComponent<Image>().sprite.name);
            game.Tap(Exp + "UnderButton/ResetExperience");   // none left: the rewarded video gives one
            game.Wait(1.2f);
            Assert.Equal(1, save.resetUnmber);
            Host.Player.Quit();   // the page, still open, saves it as the scene is torn down

            // The reset given by the ad survives the relaunch.
            game = game.Relaunch().ToMenu();
            save = GameMgr.Instance.playerSaveData;
            Assert.Equal(1, save.resetUnmber);
            save.resetUnmber = 0;
            // With no resets left, the last use is dated a day back.
            save.unUsedTime = DateTime.Now.AddDays(-1).ToString();
            game.Tap("LoginPage/Strengthen");   // a new day gives the reset back
            Assert.Equal(1, save.resetUnmber);
        }

        [Fact]
        public void AwardItemsFlyAcrossAndPayTheirLabelWhenTapped()
        {
            using (new Server())
            {
                var game = WithLingYuan(0);
                var save = GameMgr.Instance.playerSaveData;
                save.playEventNumber = 10;
                save.level = save.attribute = 4;   // a level costs 90
                game.Tap("LoginPage/Strengthen");
                // Opening the page sets localAwardNumber to a value from 20 to 29.
                Assert.InRange(save.localAwardNumber, 20, 29);
                typeof(ExperienceUI).GetField("whichAwardNumber", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .SetValue(game.Find("ExperiencePage").GetComponent<ExperienceUI>(), 100f);   // the next item is gold
                // After 3.2 seconds the first award item has appeared under the Award node.
                game.Wait(3.2f);
                Transform award = game.Find(Exp + "Award").transform;
                // The flying item is the first child whose name starts with Award.
                GameObject item = award.Cast<Transform>().Select(t => t.gameObject).First(g => g.name.StartsWith("Award"));
                Assert.Equal("AwardG(Clone)", item.name);
                // The item's Text child shows its payout as a plain integer.
                int label = int.Parse(item.transform.Find("Text").GetComponent<Text>().text);
                Assert.InRange(label, 45, 62);   // 90 × 6/(4+6), ± a tenth of 90
                // The tap uses the full path from GameRoot/Canvas. 灵元 was 0, so after the payout
                // it equals the label.
                Host.Player.Tap("GameRoot/Canvas/" + Exp + "Award/" + item.name);
                Assert.Equal(label, GameMgr.Instance.playerSaveData.unExperience);
                game.Wait(5);
                // Five seconds later the tapped item is no longer among the Award node's children.
                Assert.DoesNotContain(award.Cast<Transform>(), t => t.name == item.name && t.gameObject == item);
            }
        }

        [Fact]
        public void TalkShowsTheWeekdaysLineAndGiftsRaiseLevelsAndStages()
        {
            var game = WithLingYuan(1000);
            game.Tap("LoginPage/FriendShip");
            Assert.True(game.Active("FriendsShipPage"));
            Assert.Equal("今日次数：3/3", game.Text(SR + "GiftNumber/Text"));   // the daily refill
            game.Tap(SR + "TalkGift/Button/TalkBtn");
            // DayOfWeek counts Sunday as 0, so the weekday names start with Sunday's.
            string day = new[] { "周日", "周一", "周二", "周三", "周四", "周五", "周六" }[(int)DateTime.Now.DayOfWeek];
            Assert.StartsWith(day + "·", game.Text(SR + "TalkContent/ContentText/Text"));
            // Talking also starts an animation whose name begins with animation_.
            Assert.StartsWith("animation_", game.Find("FriendsShipPage/RoleIm/BaiLuoZhu").GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.Current.Animation);

            game.Tap(SR + "TalkGift/Button/GiftBtn");
            string rows = SR + "TalkGift/GiftScroll/Viewport/Content/";
            Assert.Equal("桂花糕", game.Text(rows + "ItemSeed(Clone)#1/GiftText/GiftName"));
            // Row 1 costs 10 灵元 and one of the day's gifts: 1000 becomes 990 and 3 becomes 2.
            game.Tap(rows + "ItemSeed(Clone)#1");
            var sr = GameMgr.Instance.friendsSaveData.friendsList[0];
            Assert.Equal(990, GameMgr.Instance.playerSaveData.unExperience);
            Assert.Equal(2, sr.giftNumber);
            Assert.Equal(1, sr.localLevel);   // 20 or more over the first level's 10 carries on
            game.Tap(rows + "ItemSeed(Clone)#9");   // 100 灵元: the first stage fills
            game.Wait(4);
            Assert.Equal(1, sr.levelStage);
            // A full first stage has its held value equal to its total, and the surplus goes into
            // the second stage, whose slider shows it.
            Assert.Equal(sr.entireLevelAllFavorabilityFrist, sr.entireLevelHaveFavorabilityFrist);
            Assert.True(sr.entireLevelHaveFavorabilitySecond > 0);
            Assert.Equal(89, GameMgr.Instance.RoleTalent);
            Assert.Equal(sr.entireLevelHaveFavorabilitySecond, (int)game.Find(SR + "LevelHeart/Progress/ProgressLevel2").GetComponent<Slider>().value);

            // Gifts fall from 2 to 1 after row 9 and to 0 after this tap, so the next tap opens
            // the ad window.
            game.Tap(rows + "ItemSeed(Clone)#1");
            game.Tap(rows + "ItemSeed(Clone)#1");   // none left today: the ad window
            Assert.True(game.Active("FriendsShipPage/GiftNoNumberWindow"));
            game.Tap("FriendsShipPage/GiftNoNumberWindow/GiftAdvWindow/WatchAdv");
            game.Wait(1.2f);
            // After the ad the count stands at five gifts.
            Assert.Equal(5, sr.giftNumber);
            Assert.False(game.Active("FriendsShipPage/GiftNoNumberWindow"));

            GameMgr.Instance.playerSaveData.unExperience = 5;   // too little 灵元: nothing changes
            game.Tap(rows + "ItemSeed(Clone)#1");
            Assert.Equal(5, sr.giftNumber);
            Assert.Equal(5, GameMgr.Instance.playerSaveData.unExperience);

            game.Tap("FriendsShipPage/Title/UnusedExperience/ReturnUpBtn");
            var next = game.Relaunch().ToMenu();   // the stage's talent reaches the next life
            next.ChooseWorld("Chose_Xiuxian");
            next.EnterLife();
            Assert.Contains(89, PlayerMod.talentId);
        }

        [Fact]
        public void GiftsRefillOnceADay()
        {
            var game = new Launch().ToMenu();
            game.Tap("LoginPage/FriendShip");
            game.Tap("FriendsShipPage/Title/UnusedExperience/ReturnUpBtn");
            game.Tap("LoginPage/FriendShip");
            Assert.Equal("今日次数：3/3", game.Text(SR + "GiftNumber/Text"));   // the same day: no second refill
            game.Tap("FriendsShipPage/Title/UnusedExperience/ReturnUpBtn");
            GameMgr.Instance.playerSaveData.upDateTime = DateTime.Today.ToString();   // the next day has come
            game.Tap("LoginPage/FriendShip");
            // On the new day three more gifts join the three unused ones, so the count reads 6/6.
            Assert.Equal("今日次数：6/6", game.Text(SR + "GiftNumber/Text"));
        }

        [Fact]
        public void AWaitingSsrUnlocksAndItsStagesLockTalents()
        {
            var game = WithLingYuan(1000);
            var ssr = GameMgr.Instance.friendsSaveData.friendsList[1];
            // whetherLock 2 marks the SSR as waiting. Opening its role plays the awakening, and
            // after 3 seconds the value is 1.
            ssr.whetherLock = 2;
            game.Tap("LoginPage/FriendShip");
            game.Tap("FriendsShipPage/UnderGround/RoleScroll/Viewport/Content/Role2");
            Assert.True(game.Active("FriendsShipPage/RoleIm/BaiLuozhu_SSR/AwABaiLuoZhu"));   // the awakening
            game.Wait(3);
            Assert.Equal(1, ssr.whetherLock);
            Assert.True(game.Active("FriendsShipPage/RoleIm/BaiLuozhu_SSR/bailuozhu2"));
            string rows = "FriendsShipPage/RoleContent/BaiLuozhu_SSR/TalkGift/";
            game.Tap(rows + "Button/GiftBtn");
            // Gift row 13 fills the SSR's first stage, whose talent is 94.
            game.Tap(rows + "GiftScroll/Viewport/Content/ItemSeed(Clone)#13");
            game.Wait(4);
            Assert.Equal(94, GameMgr.Instance.RoleSSRTalent);

            game.Tap("FriendsShipPage/Title/UnusedExperience/ReturnUpBtn");
            game.ChooseWorld("Chose_Xiuxian");
            game.PickTalents(1, 2);
            Assert.Single(TalentList.lockedTalentList);   // one pick locks at the first stage
        }

        [Fact]
        public void TheMenuButtonTurnsGoldWhileTheSsrWaits()
        {
            var game = new Launch();
            GameMgr.Instance.friendsSaveData.friendsList[1].whetherLock = 2;
            // The waiting state is saved through LocalDataMgr before the relaunch, so the new
            // session reads it from storage.
            LocalDataMgr.Instance.SaveFriendsData(GameMgr.Instance.friendsSaveData);
            var next = game.Relaunch().ToMenu();
            // The menu's friendship button then uses the FriendsBtn1 sprite and shows its gold
            // text.
            Assert.Equal("FriendsBtn1", next.Find("LoginPage/FriendShip").GetComponent<Image>().sprite.name);
            Assert.True(next.Active("LoginPage/FriendShip/FriendsShipGoldText"));
        }

        [Fact]
        public void TheHkSceneReadsTheHkFiles()
        {
            // In the HK scene the day count, the 灵元 label and the weekday names use traditional
            // characters, and gift row 2 carries that file's own name.
            var game = WithLingYuan(100, "HK");
            game.Tap("LoginPage/FriendShip");
            Assert.Equal("今日次數：3/3", game.Text(SR + "GiftNumber/Text"));
            Assert.Equal("靈元：100", game.Text("FriendsShipPage/Title/UnusedExperience"));
            game.Tap(SR + "TalkGift/Button/TalkBtn");
            string day = new[] { "週日", "週一", "週二", "週三", "週四", "週五", "週六" }[(int)DateTime.Now.DayOfWeek];
            Assert.StartsWith(day + "·", game.Text(SR + "TalkContent/ContentText/Text"));
            game.Tap(SR + "TalkGift/Button/GiftBtn");
            Assert.Equal("糖葫蘆", game.Text(SR + "TalkGift/GiftScroll/Viewport/Content/ItemSeed(Clone)#2/GiftText/GiftName"));
        }
    }
}
