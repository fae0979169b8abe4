/*
 * Extension methods on Launch that script the usual path through the game: open the world list,
 * choose a world, pick talent rows, spend attribute points, enter a life, then tap through its
 * events. Where the new fantasy world scene is loaded, as GameMgr.Instance reports, the talent
 * page, row buttons and attribute button have different paths, so each step checks that first.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>Taps that take a launch from the menu through a life.</summary>
    public static class Life
    {
        /// <summary>
        /// Both prefixes end with a slash so a child name can be appended directly.
        /// </summary>
        public const string Rows = "TalentPage/Mask/Canvas/TalentList/Viewport/Content/";
        public const string Scroll = "PlayingPage/PlayingUI(Clone)/Content/ScrollView/Viewport/Content/";

        public static void OpenWorlds(this Launch game)
        {
            game.Tap("LoginPage/Access");
            game.Wait(0.3f);
        }

        public static void ChooseWorld(this Launch game, string button)
        {
            game.OpenWorlds();
            // ChooseWorld opens the list itself, so callers pass only the world button's name; the
            // 1.6 s wait lets the talent page come up.
            game.Tap("LoginPage/ChoseWorldBg/ChoseWorld/Chose/" + button);
            game.Wait(1.6f);
        }

        public static void PickTalents(this Launch game, params int[] rows)
        {
            string box = GameMgr.Instance.IsNewFantasyWorldScene() ? "/Button" : "/Box";
            string page = GameMgr.Instance.IsNewFantasyWorldScene() ? Rows.Replace("TalentPage", "TalentPage_F") : Rows;
            // Rows are tapped in the given order; with four or more rows, only three picks are
            // kept.
            foreach (int row in rows) game.Tap(page + "TalentBtn(Clone)#" + row + box);
        }

        /// <summary>Three talents, all 20 points into 道 (physique), into the life.</summary>
        public static void EnterLife(this Launch game, string add = "Icon_magic")
        {
            // The first three rows are taken, whatever talents the seeded draw placed there.
            game.PickTalents(1, 2, 3);
            game.Tap((GameMgr.Instance.IsNewFantasyWorldScene() ? "TalentPage_F" : "TalentPage") + "/Bottom/Submit");
            game.Wait(0.5f);
            string button = GameMgr.Instance.IsNewFantasyWorldScene()
                ? "AttributePage/Attribute/Content/magic/right/Btn_add"
                : "AttributePage/Attribute/AttributeBg/Attribute/" + add + "/Im_right/Btn_add/AddBtn";
            // A 2 s hold is long enough to spend the whole 20-point pool, as the attribute test
            // shows when power goes from 3 to 23.
            game.Hold(button, 2);
            game.Tap("AttributePage/IntoLife/IntoLifeBtn");
            game.Wait(2);
        }

        public static void Hold(this Launch game, string path, float seconds) => Host.Player.Hold("GameRoot/Canvas/" + path, seconds);

        /// <summary>Taps the page, answering yes to each choice, until the end view shows.</summary>
        public static void PlayToEnd(this Launch game) => game.PlayUntil(() => game.Active("PlayingPage/PlayingUI(Clone)/Content/EndView"));

        /// <summary>Taps the page, answering yes to each choice, until done (60 taps at most).</summary>
        public static void PlayUntil(this Launch game, Func<bool> done)
        {
            // done is checked before each tap, so a condition that is already true makes no tap;
            // after 60 taps the loop stops even if done is still false.
            for (int i = 0; i < 60 && !done(); i++)
            {
                // An open choice shows its Ctrl row and blocks the page, so Yes is tapped there;
                // otherwise a tap on the page advances the story.
                if (game.Active(Scroll + "MsgClass_btn(Clone)/Ctrl")) game.Tap(Scroll + "MsgClass_btn(Clone)/Ctrl/Yes_Btn");
                else game.Tap("PlayingPage/PlayingUI(Clone)");
                // Every sixth tap (i = 5, 11, 17 and so on) waits 3.6 s instead of 0.6 s, so 60
                // taps wait at most 10 × 3.6 + 50 × 0.6 = 66 s of game time.
                game.Wait(i % 6 == 5 ? 3.6f : 0.6f);
            }
        }

        public static string Story(this Launch game) => game.Shown("PlayingPage");
    }
}
