/*
 * Boots scenes through Launch and follows GameMgr.Instance._gameStates through the start flow:
 * every scene opens on the Advice page, a yes to the privacy dialog moves to Loading and then
 * LoginPage, a no quits, and the RealNameCtrl argument skips Advice altogether. The loading tests
 * run with and without a Server. With it, the event libraries, version and award settings come
 * from it. Without it, HttpError is set and the local Magic.dat is used. An ErrorUI restart with
 * IsResart set then reloads once the server is up.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The scene boots, the privacy start, the loading page.</summary>
    public class StartTests
    {
        /// <summary>
        /// NewFantasyWorld alone uses its own talent page, TalentPage_F; the other two share
        /// TalentPage.
        /// </summary>
        [Theory]
        [InlineData("Main", "TalentPage")]
        [InlineData("NewFantasyWorld", "TalentPage_F")]
        [InlineData("HK", "TalentPage")]
        public void EachSceneBootsToTheAdvicePage(string scene, string talentPage)
        {
            var game = new Launch(scene);
            game.Wait(0.2f);
            Assert.Equal(Utility.GameStates.Advice, GameMgr.Instance._gameStates);
            Assert.True(game.Active("AdvicePage"));
            foreach (var page in new[] { "LoadingPage", "LoginPage", talentPage, "AttributePage", "PlayingPage" })
                Assert.False(game.Active(page));
            Assert.True(game.Active("QuitText"));
            // The talent tip starts fully transparent, with alpha at zero.
            Assert.Equal(0, game.Find("TalentTips").GetComponent<Image>().color.a);
            Assert.False(game.Active("ErrorUI"));
            // Of the three scenes, only NewFantasyWorld reports itself as that scene.
            Assert.Equal(scene == "NewFantasyWorld", GameMgr.Instance.IsNewFantasyWorldScene());
            Assert.Equal(0, Engine.Errors);
        }

        [Fact]
        public void PrivacyYesAsksForPermissionsAndLoadsToTheMenu()
        {
            var game = new Launch();
            game.Wait(1);
            Assert.True(game.Active("AdvicePage/_Other"));   // the privacy dialog after the anti-addiction login
            Assert.True(game.Tap("AdvicePage/_Other/bg/yes"));
            // The state turns to Loading at the tap itself, before any wait.
            Assert.Equal(Utility.GameStates.Loading, GameMgr.Instance._gameStates);
            game.Wait(2);
            Assert.True(game.Active("LoginPage"));
            // The login page shows the version text.
            Assert.Contains("当前版本：v1.0.0", game.Shown("LoginPage"));

            // The second launch keeps the granted permissions, so the tip replaces the dialog and
            // loading takes longer to reach the login page.
            var next = game.Relaunch();   // the permissions stay granted: no dialog, the tip, then loading
            next.Wait(1);
            Assert.False(next.Active("AdvicePage/_Other"));
            Assert.Equal("您已经同意隐私协议", next.Text("AdvicePage/Tips"));
            next.Wait(2.5f);
            Assert.True(next.Active("LoginPage"));
        }

        [Fact]
        public void PrivacyNoQuits()
        {
            var game = new Launch();
            game.Wait(1);
            game.Tap("AdvicePage/_Other/bg/no");
            Assert.True(Engine.HasQuit);
            // A no also writes the analytics sign-off to the log before quitting.
            Assert.Contains("[analytics] ProfileSignOff", game.Log.ToString());
        }

        [Fact]
        public void RealNameCtrlGoesStraightToLoading()
        {
            // The third argument names RealNameCtrl; a tenth of a second later the state has
            // already left Advice and the dialog never shows.
            var game = new Launch("Main", null, "RealNameCtrl");
            game.Wait(0.1f);
            Assert.NotEqual(Utility.GameStates.Advice, GameMgr.Instance._gameStates);
            Assert.False(game.Active("AdvicePage/_Other"));
        }

        [Fact]
        public void LoadingTakesTheLibrariesFromTheServer()
        {
            using (new Server())
            {
                var game = new Launch().ToMenu();
                Assert.False(GameMgr.Instance.HttpError);
                Assert.Equal(Utility.GameStates.Start, GameMgr.Instance._gameStates);
                // Each world library holds its first event id; the field names stand as the game
                // spells them.
                Assert.Contains("\"id\": 2000001", GameMgr.Instance.XiuxianWorldDara);
                Assert.Contains("\"id\": 1000001", GameMgr.Instance.MagicWorldData);
                Assert.Equal("1.0.3", GameMgr.Instance._gameSystem.version);
                Assert.True(GameMgr.Instance.awardSwitch);
                Assert.Equal(3, GameMgr.Instance.awardData.triggerNum);
                Assert.Contains("先天道体", GameMgr.Instance.GetXiuXianRes);
                Assert.Contains("天生魔力", GameMgr.Instance.GetMagicRes);
            }
        }

        [Fact]
        public void LoadingFallsBackToTheLocalFilesAndReloadsAfterAnErrorRestart()
        {
            var game = new Launch().ToMenu();
            // With no server, HttpError is set, the award switch stays off and the magic library
            // equals the file under streaming assets.
            Assert.True(GameMgr.Instance.HttpError);
            Assert.False(GameMgr.Instance.awardSwitch);
            Assert.Equal(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Magic.dat")), GameMgr.Instance.MagicWorldData);
            Assert.True(game.Active("LoginPage"));

            using (new Server())
            {
                // IsResart is set before the dialog opens, so its button sends the state back to
                // Loading.
                GameMgr.Instance.IsResart = 1;
                GameMgr.Instance.OpenErrorUI("事件库有更新，请更新事件库", "");
                Assert.True(game.Tap("ErrorUI/Button"));
                Assert.Equal(Utility.GameStates.Loading, GameMgr.Instance._gameStates);
                // With the server up, one second is enough for the reload to clear the error, turn
                // the awards on and reach Start.
                game.Wait(1);
                Assert.False(GameMgr.Instance.HttpError);
                Assert.True(GameMgr.Instance.awardSwitch);
                Assert.Equal(Utility.GameStates.Start, GameMgr.Instance._gameStates);
            }
        }
    }
}
