/*
 * Exercises ArithmeticMgr's event draw on tiny event libraries. Event builds one event dictionary
 * with every key filled. Library serialises the events behind a world event, loads them through
 * ThreadAgl.StartThrAgl and resets the static PlayerMod state. Next runs one AlgStart and returns
 * the id of the event it queued. Library must run before each draw sequence, and any PlayerMod
 * values a test needs are set after it, or they would be zeroed. Each Next consumes one entry from
 * both attributeQueue and randerList, which keeps the two queues in step.
 */
using System.Collections.Generic;
using LitJson;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules every life rests on, on small event libraries made here.</summary>
    public class ArithmeticMgrTests
    {
        /// <summary>
        /// Id of the world event. Library adds it with pid 1 and makes it GameMgr's WORLDID, and
        /// events default to it as their pid.
        /// </summary>
        const int World = 1000001;

        /// <summary>An event with every key the engine reads; set is "key=value;key=value".</summary>
        static Dictionary<string, object> Event(int id, string set = "", int pid = World, int years = 0)
        {
            var e = new Dictionary<string, object>
            {
                ["id"] = id, ["pid"] = pid, ["type"] = "0", ["years"] = years, ["branchyears"] = "", ["number"] = 0, ["site"] = 0,
                ["isprofession"] = 0, ["talent_id"] = 0, ["weight"] = 1, ["ismain"] = 0, ["yes"] = "", ["no"] = "", ["jump"] = "",
                ["istalent_id"] = 0, ["deltalent"] = null, ["issite"] = 0, ["profession"] = 0, ["content"] = "e" + id, ["tag"] = "",
                ["author"] = "", ["like"] = 0, ["dislike"] = 0, ["picture"] = null,
            };
            foreach (var a in new[] { "str", "wit", "mag", "fam", "phy", "lick", "agi", "charm" })
            {
                // Each attribute starts with no lower bound, an upper bound of 999 and no effect,
                // so only keys named in set narrow an event.
                e["is" + a] = null; e["less" + a] = 999; e[a] = "";
            }
            // Each pair is cut at '=' and only the first two pieces are kept, so values stay
            // strings: "isstr=5;lessstr=10" sets isstr to "5" and lessstr to "10" over the
            // defaults.
            foreach (var pair in set.Split(';', System.StringSplitOptions.RemoveEmptyEntries)) e[pair.Split('=')[0]] = pair.Split('=')[1];
            return e;
        }

        /// <summary>Loads the library through ThreadAgl as a life does, with the player's attributes reset.</summary>
        static void Library(params Dictionary<string, object>[] events)
        {
            // Each call starts from a new Launch, so a test may load several libraries in turn
            // without one leaking into the next.
            new Launch();
            GameMgr.Instance.WORLDID = World;
            var all = new List<object> { Event(World, pid: 1) };
            all.AddRange(events);
            ThreadAgl.StartThrAgl(JsonMapper.ToJson(new Dictionary<string, object> { ["version"] = "t", ["data"] = all }));
            // The reset comes after loading, so every library starts with a blank player.
            PlayerMod.talentId = new List<int>();
            PlayerMod.site = PlayerMod.isProfession = PlayerMod.str = PlayerMod.wit = PlayerMod.physique = PlayerMod.fam = 0;
            PlayerMod.phy = PlayerMod.lick = PlayerMod.agi = PlayerMod.charm = 0;
        }

        static int Next()
        {
            // AlgStart must enqueue an entry in each queue; if it enqueues none, Dequeue throws
            // InvalidOperationException and the test fails there.
            ArithmeticMgr.AlgStart();
            ArithmeticMgr.attributeQueue.Dequeue();
            return int.Parse(ArithmeticMgr.randerList.Dequeue()["id"].ToString());
        }

        [Fact]
        public void EachFilterLetsOnlyItsMatchingEventThrough()
        {
            // Event 2 lies in year 1, so the draw at year 0 has only event 1.
            Library(Event(1, years: 0), Event(2, years: 1));
            Assert.Equal(1, Next());

            Library(Event(1, "site=2"), Event(2, "site=0"));
            // With the player at site 3, site=2 rules event 1 out and site=0 lets event 2 through.
            PlayerMod.site = 3;
            Assert.Equal(2, Next());

            Library(Event(1, "isprofession=4"), Event(2, "isprofession=3"));
            PlayerMod.isProfession = 3;
            Assert.Equal(2, Next());

            Library(Event(1, "talent_id=2005"), Event(2, "talent_id=2006"));
            PlayerMod.talentId.Add(2006);
            Assert.Equal(2, Next());

            Library(Event(1, "weight=0"), Event(2, "weight=3"));
            Assert.Equal(2, Next());
        }

        [Theory]
        [InlineData(4, 1)]   // below the lower bound: only the other side
        [InlineData(5, 2)]   // the lower bound is inclusive
        [InlineData(9, 2)]
        [InlineData(10, 1)]  // the upper bound is exclusive
        public void AttributeBoundsAreLowerInclusiveUpperExclusive(int strength, int expected)
        {
            // Event 1 takes str below 5, event 2 from 5 up to 10, and event 3 from 10 up. For
            // strengths of 10 or more, the assertion expects event 3 whatever expected holds.
            Library(Event(1, "lessstr=5"), Event(2, "isstr=5;lessstr=10"), Event(3, "isstr=10"));
            PlayerMod.str = strength;
            int picked = Next();
            Assert.Equal(strength >= 10 ? 3 : expected, picked);
        }

        [Fact]
        public void JumpAndChoiceBranchesPickTheirTargets()
        {
            // Event 10 is in the jump list but has weight 0, so the jump from event 1 lands on 11.
            Library(Event(1, "jump=10,11"), Event(10, "weight=0", pid: 1), Event(11, pid: 1));
            Assert.Equal(1, Next());
            Assert.Equal(11, Next());
            for (int i = 0; i < 8; i++)
            {
                // Each fresh run checks only that the year matches whichever target was drawn.
                Library(Event(1, "jump=10,11"), Event(10, years: 30), Event(11, years: 40));
                Next();
                int target = Next();
                Next();
                Assert.Equal(target == 10 ? 30 : 40, PlayerMod.atYear);   // the life goes on in the drawn target's year
            }

            // yes and no read as label-target: playerChose true leads to 20, false to 21.
            Library(Event(1, "yes=是-20;no=否-21"), Event(20, pid: 1), Event(21, pid: 1));
            Next();
            ArithmeticMgr.playerChose = true;
            Assert.Equal(20, Next());
            Library(Event(1, "yes=是-20;no=否-21"), Event(20, pid: 1), Event(21, pid: 1));
            Next();
            ArithmeticMgr.playerChose = false;
            Assert.Equal(21, Next());
        }

        [Fact]
        public void BranchYearsAndCountsFollowTheEventKind()
        {
            // Both branch events sit in year 99, so only their branch-years range brings them in
            // at year 0; event 3 waits at year 2.
            Library(Event(1, "branchyears=0-1;number=100", years: 99), Event(2, "branchyears=0-9;number=0", years: 99), Event(3, years: 2));
            Assert.Equal(1, Next());
            Assert.Equal(1, ArithmeticMgr.getNumber);
            Assert.Equal(1, Next());   // a main-line branch event moves on one year at a time
            Assert.Equal(3, Next());   // year 2 is past the range; a chance of 0 never passes

            // Counting here: the silent ismain=2 event adds 0, the choice event adds 2 and its
            // target adds 1, giving 3.
            Library(Event(1, "ismain=2"), Event(2, "yes=是-3;no=否-4", years: 1), Event(3, pid: 1), Event(4, pid: 1));
            Next();
            Assert.Equal(0, ArithmeticMgr.getNumber);   // silent events are not counted
            Next();
            ArithmeticMgr.playerChose = true;
            Next();
            Assert.Equal(3, ArithmeticMgr.getNumber);   // a choice counts two
        }

        [Fact]
        public void YearChangeTakesTheEventsYearWhenItDiffers()
        {
            Library(Event(1, years: 4), Event(2, years: 6));
            // YearChange takes LitJson JsonData, so the dictionaries are round-tripped through
            // JsonMapper.
            var mainLine = JsonMapper.ToObject(JsonMapper.ToJson(Event(9, years: 5)));
            var offLine = JsonMapper.ToObject(JsonMapper.ToJson(Event(8, pid: 7, years: -3)));
            ArithmeticMgr.YearChange(0, mainLine);    // the same year: one on, to 1
            ArithmeticMgr.YearChange(6, mainLine);    // another year is taken: 6
            Assert.Equal(2, Next());                  // year 6, then 7
            ArithmeticMgr.YearChange(-3, offLine);    // an off-line event moves only on negative years
            Assert.Equal(1, Next());                  // year 4
        }

        [Fact]
        public void AYearWithoutADrawableEventQueuesNothingAndMovesOn()
        {
            Library(Event(1), Event(2, "weight=0", years: 1), Event(3, years: 2));
            Assert.Equal(1, Next());
            ArithmeticMgr.AlgStart();                 // year 1 has only a weight-0 event
            Assert.Empty(ArithmeticMgr.randerList);
            Assert.Equal(3, Next());
        }

        [Fact]
        public void EffectsClampAttributesAtZeroAndMoveTalents()
        {
            // str=-5 on a strength of 2 would give -3 and is clamped to 0. deltalent removes 1001
            // and istalent_id adds 89; issite sets the site and profession sets isProfession.
            Library(Event(1, "str=-5;charm=3;istalent_id=89;deltalent=1001;issite=2;profession=3"));
            PlayerMod.str = 2;
            PlayerMod.talentId.Add(1001);
            ArithmeticMgr.AlgStart();
            int[] states = ArithmeticMgr.attributeQueue.Dequeue();
            Assert.Equal(0, PlayerMod.str);
            // The state for str reads 0, and charm's 3 is the last of the eight entries.
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 0, 3 }, states);
            Assert.Equal(new List<int> { 89 }, PlayerMod.talentId);
            Assert.Equal(2, PlayerMod.site);
            Assert.Equal(3, PlayerMod.isProfession);
        }

        [Theory]
        [InlineData(4920012, 0, 2)]
        [InlineData(4910017, 0, 2)]
        [InlineData(4920012, 1, 1)]   // an unlocked companion stays unlocked
        [InlineData(1, 0, 0)]
        public void TheSsrCompanionWaitsAfterItsEvent(int id, int before, int after)
        {
            // The two listed ids move the second companion's whetherLock from 0 to 2. One already
            // at 1 keeps 1, and any other id leaves it unchanged. The LocalDataMgr reload shows
            // the value is stored as well.
            Library(Event(id));
            GameMgr.Instance.friendsSaveData.friendsList[1].whetherLock = before;
            Next();
            Assert.Equal(after, GameMgr.Instance.friendsSaveData.friendsList[1].whetherLock);
            Assert.Equal(after, LocalDataMgr.Instance.LoadFriendsData().friendsList[1].whetherLock);
        }
    }
}
