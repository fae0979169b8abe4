/*
 * Tests for the real-name panel, the menu pages and mute button, the play-hours gate for minors,
 * activation in the test package, HTTP posts and the double Escape quit. Tests that reach the
 * network start a Server first, and their requests go to it through the proxy. The real-name panel
 * is activated by hand, and the play-hours test changes TZ so that the local hour is the one under
 * test.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The real-name check, the main menu, activation, quitting, system information.</summary>
    public class MenuTests
    {
        const string Panel = "AdvicePage/RealName/bg/";

        /// <summary>The panel as the remote config opens it (its https address is out of reach here).</summary>
        static Launch RealNamePanel()
        {
            // One frame passes before the panel is activated by hand, since the remote config
            // cannot open it here.
            var game = new Launch();
            game.Wait(0.1f);
            game.Find("AdvicePage/RealName").SetActive(true);
            return game;
        }

        /// <summary>
        /// Types both fields, taps the confirm button, then waits 0.2 s before the caller reads the
        /// tips.
        /// </summary>
        static void Submit(Launch game, string name, string idCard)
        {
            Host.Player.Type("GameRoot/Canvas/" + Panel + "InputFieldName", name);
            Host.Player.Type("GameRoot/Canvas/" + Panel + "InputFieldIdCard", idCard);
            game.Tap(Panel + "Button");
            game.Wait(0.2f);
        }

        [Fact]
        public void RealNameAsksForBothFieldsAndTheAgreement()
        {
            var game = RealNamePanel();
            // With both fields filled but the box unticked, the agreement message shows; once it
            // is ticked, an empty id card gives the empty-field message.
            Submit(game, "张三", "110101199003071234");
            Assert.Equal("请同意隐私协议后点击确认按钮", game.Text("AdvicePage/Tips"));
            game.Tap(Panel + "GouxuanTongyi/Gouxuan");
            Assert.Equal("Gouxuan_true", game.Find(Panel + "GouxuanTongyi/Gouxuan").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Submit(game, "张三", "");
            Assert.Equal("姓名或身份证号不能为空", game.Text("AdvicePage/Tips"));
        }

        [Theory]
        [InlineData("110101199003071234", 1)]
        [InlineData("110101201503071234", 2)]
        public void RealNameStoresAdultOrMinorFromTheServersAnswer(string idCard, int stored)
        {
            using (new Server())
            {
                var game = RealNamePanel();
                game.Tap(Panel + "GouxuanTongyi/Yinsi");
                game.Tap(Panel + "_Other/bg/yes");   // agreeing in the privacy page ticks the box
                Submit(game, "张三", idCard);
                Assert.Equal(stored, PlayerPrefs.GetInt("isRealName"));
                // NoAdleTips shows only when 2 is stored.
                Assert.Equal(stored == 2, game.Active("AdvicePage/RealName/NoAdleTips"));
                if (stored == 1) Assert.Equal("验证成功", game.Text("AdvicePage/Tips"));
            }
        }

        [Fact]
        public void RealNameShowsTheServersRefusal()
        {
            using (new Server())
            {
                var game = RealNamePanel();
                game.Tap(Panel + "GouxuanTongyi/Gouxuan");
                // The server refuses the 14-digit id, and isRealName stays 0.
                Submit(game, "张三", "11010119900307");
                Assert.Equal("身份证号码格式错误", game.Text("AdvicePage/Tips"));
                Assert.Equal(0, PlayerPrefs.GetInt("isRealName"));
            }
        }

        [Fact]
        public void MenuPagesOpenAndCloseAndMusicMutesEverySource()
        {
            using (new Server())
            {
                var game = new Launch().ToMenu();
                Assert.Equal("当前版本：v1.0.0", game.Text("LoginPage/TextBox/Version"));
                // Each tuple names the menu button, the page it opens and the button that closes
                // that page.
                foreach (var (button, page, close) in new[] { ("TextBox/Ctrl/AgrBtn", "OtherTapYonghu", "bg/yes"), ("TextBox/Ctrl/PriBtn", "OtherTapYinsi", "bg/no"), ("12+", "AgeAppropriateTips", "Return") })
                {
                    game.Tap("LoginPage/" + button);
                    Assert.True(game.Active("LoginPage/" + page));
                    Assert.False(game.Tap("LoginPage/Access"));   // the open page covers the menu
                    game.Tap("LoginPage/" + page + "/" + close);
                    Assert.False(game.Active("LoginPage/" + page));
                }
                // Tapping OpenAudio swaps in CloseAudio and mutes every source, and CloseAudio
                // unmutes them.
                game.Tap("LoginPage/OpenAudio");
                Assert.True(game.Active("LoginPage/CloseAudio"));
                // The sources are each child of GameRoot/Audio plus the one on the canvas root.
                var sources = Host.Player.Object("GameRoot/Audio").transform.Cast<Transform>().Select(t => t.GetComponent<AudioSource>())
                    .Append(game.Find("").GetComponent<AudioSource>()).ToList();
                Assert.All(sources, s => Assert.True(s.mute));
                game.Tap("LoginPage/CloseAudio");
                Assert.All(sources, s => Assert.False(s.mute));

                game.Tap("LoginPage/Submission");
                Assert.Contains("OpenURL: http://127.0.0.1:" + Server.Port + "/feedback", game.Log.ToString());
                game.Tap("LoginPage/GiftBtn");
                Assert.True(game.Active("LoginPage/GiftCodeMod"));
                game.Tap("LoginPage/GiftCodeMod/Close");
                Assert.False(game.Active("LoginPage/GiftCodeMod"));
            }
        }

        [Theory]
        [InlineData(20, true, true)]
        [InlineData(21, true, false)]   // 8 to 9 pm only
        [InlineData(20, false, false)]  // a listed work day
        public void AMinorReachesTheExperiencePageOnlyInPlayHours(int hour, bool holiday, bool open)
        {
            string zone = Environment.GetEnvironmentVariable("TZ");
            // offset is how far ahead of UTC the zone must be, first taken as 0 to 23 and then
            // moved into -9 to 14; for hour 20 at 03 UTC it is 17, which becomes -7.
            int offset = ((hour - DateTime.UtcNow.Hour) % 24 + 24) % 24;
            if (offset > 14) offset -= 24;
            try
            {
                // the phone's clock set to a zone where it is now that hour
                Environment.SetEnvironmentVariable("TZ", offset == 0 ? "Etc/GMT" : "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
                // The cached local zone is cleared so DateTime.Now reads the new TZ.
                TimeZoneInfo.ClearCachedData();
                var game = new Launch().ToMenu();
                string today = DateTime.Now.ToString("yyyy-MM-dd");
                JudgeHoliday.holidayDicKeyList.Add(today);
                // Today's date is added to both holiday tables with the row's holiday flag.
                JudgeHoliday.judHolidayDic[today] = LitJson.JsonMapper.ToObject("{\"holiday\":" + (holiday ? "true" : "false") + "}");
                GameMgr.Instance.IsRealName = "1";
                // Stored value 2, as the real-name tests store for the second id, sends the player
                // through the play-hours gate.
                PlayerPrefs.SetInt("isRealName", 2);
                game.Tap("LoginPage/Strengthen");
                // This confirms that the zone change took effect.
                Assert.Equal(hour, DateTime.Now.Hour);
                Assert.Equal(open, game.Active("ExperiencePage"));
                Assert.Equal(!open, game.Active("LoginPage/AgeTips"));
                game.Tap("LoginPage/AgeTips/Return");
                PlayerPrefs.SetInt("isRealName", 1);   // an adult at any hour
                game.Tap("LoginPage/Strengthen");
                Assert.True(game.Active("ExperiencePage"));
            }
            finally
            {
                // TZ and the cache are restored in finally, so later tests see the real clock even
                // if an assertion fails.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void TheTestPackageAsksForActivationAndTheServerRefusesEveryCode()
        {
            using (new Server())
            {
                var game = new Launch("Main", null, "isTestPackage").ToMenu();
                const string page = "LoginPage/ActivationCode(Clone)/";
                Assert.True(game.Active(page + "SubBg"));
                Assert.False(game.Tap("LoginPage/Access"));   // the menu stays behind the activation page
                Host.Player.Type("GameRoot/Canvas/" + page + "SubBg/InputActCode", "ABCD-1234");
                game.Tap(page + "SubBg/YesBtn");
                // A wrong code and an empty code show different tips, and the activation page
                // stays open after both.
                Assert.Equal("激活码无效：ABCD-1234", game.Text(page + "Tips"));
                Host.Player.Type("GameRoot/Canvas/" + page + "SubBg/InputActCode", "");
                game.Tap(page + "SubBg/YesBtn");
                Assert.Equal("设备未激活，请输入激活码", game.Text(page + "Tips"));
                Assert.True(game.Active(page + "SubBg"));
                Assert.False(game.Tap("LoginPage/Access"));   // the menu stays behind the activation page
                // The posted device information is recorded in the launch log.
                Assert.Contains("\"deviceId\":\"" + SystemInfo.deviceUniqueIdentifier + "\"", game.Log.ToString());   // the system information, posted
            }
        }

        [Fact]
        public void PostsAnswerInALaterFrameAndRequestsMayLeaveTheCallbackOut()
        {
            using (new Server())
            {
                var game = new Launch();
                string answer = null;
                // The callback receives the server's reply, which repeats the posted body.
                HttpRequest.Instance.HttpPost(Utility.Uservisitors, new SystemInfoData { deviceId = "d1" }, "POST", (isOk, res) => answer = res);
                Assert.Null(answer);   // the frame is not held for the round trip
                game.Wait(0.1f);
                Assert.Contains("\"deviceId\":\"d1\"", answer);
                // The post and get below pass no callback and must not log errors.
                HttpRequest.Instance.HttpPost(Utility.Uservisitors, new SystemInfoData());
                HttpRequest.Instance.StartGet(Utility.AWARDURL, null);
                game.Wait(0.1f);
                Assert.Equal(0, Engine.Errors);
            }
        }

        [Fact]
        public void EscapeTwiceWithinTwoSecondsQuitsAndSaves()
        {
            var game = new Launch().ToMenu();
            game.ChooseWorld("Chose_Xiuxian");
            game.EnterLife();
            Host.Player.Key(KeyCode.Escape);
            game.Wait(2.5f);
            // A second press 2.5 s after the first does not quit, but a third press 1 s after it
            // does, and a save is written.
            Host.Player.Key(KeyCode.Escape);   // the first press has lapsed
            Assert.False(Engine.HasQuit);
            game.Wait(1);
            Host.Player.Key(KeyCode.Escape);
            Assert.True(Engine.HasQuit);
            Assert.NotNull(LocalDataMgr.Instance.LoadPlayingSaveData());
        }
    }
}
