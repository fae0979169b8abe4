/*
 * Checks the holiday rule in JudgeHoliday and the talent draw in ScreenLoaclTalent, each test
 * starting from a new Launch. The holiday tests fill JudgeHoliday's key list and dictionary,
 * either by hand or through AddHolidayDic against a Server, and expect a listed date's holiday
 * flag to override the weekday rule. The draw test reads a JSON table from the output directory
 * and expects locked talents to be kept out of the draw, shrinking it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Xunit;

namespace Game.Tests
{
    /// <summary>The holiday table and the talent draw.</summary>
    public class RuleTests
    {
        static string Day(DateTime d) => d.ToString("yyyy-MM-dd");

        [Fact]
        public void JudgeHolidayReadsTheTableThenTheWeekday()
        {
            new Launch();
            // nothing listed: the weekday rule, Friday to Sunday, of the date asked
            Assert.False(JudgeHoliday.JudIsGame(2031, 2, 3));   // a Monday
            Assert.True(JudgeHoliday.JudIsGame(2031, 2, 7));    // a Friday
            // Each date goes into both the key list and the dictionary under the same yyyy-MM-dd
            // key; the entry's holiday flag then decides, so a listed Monday counts and a listed
            // Saturday does not.
            JudgeHoliday.holidayDicKeyList.AddRange(new[] { "2031-02-03", "2031-02-08" });
            JudgeHoliday.judHolidayDic["2031-02-03"] = JsonMapper.ToObject("{\"holiday\":true,\"date\":\"2031-02-03\"}");
            JudgeHoliday.judHolidayDic["2031-02-08"] = JsonMapper.ToObject("{\"holiday\":false,\"date\":\"2031-02-08\"}");
            Assert.True(JudgeHoliday.JudIsGame(2031, 2, 3));    // a listed holiday, a Monday
            Assert.False(JudgeHoliday.JudIsGame(2031, 2, 8));   // a listed work day, a Saturday
            // An unlisted date still falls back to the weekday rule.
            Assert.False(JudgeHoliday.JudIsGame(2031, 2, 4));   // a Tuesday
        }

        [Fact]
        public void JudgeHolidayFillsFromTheServer()
        {
            using (new Server())
            {
                new Launch();
                JudgeHoliday.AddHolidayDic();
                // The wait comes while the server is still up; the checks after the block only
                // read what was stored.
                Host.Player.Wait(0.5f);
            }
            string year = DateTime.Now.Year.ToString();
            // Served keys take the same yyyy-MM-dd form as the hand-made ones.
            Assert.Contains(year + "-01-01", JudgeHoliday.holidayDicKeyList);
            Assert.True(JudgeHoliday.JudIsGame(DateTime.Now.Year, 1, 1));
            Assert.False(JudgeHoliday.JudIsGame(DateTime.Now.Year, 10, 11));
        }

        [Fact]
        public void ReturnListDrawsTenDistinctTalentsLeavingLockedOnesOut()
        {
            new Launch();
            string table = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "TalentXiuxian.json"));
            ScreenLoaclTalent.ReturnList(table);
            Assert.Equal(10, TalentList.talentList.Select(t => t.id).Distinct().Count());

            // The list is cleared before every call, since the counts are taken over the whole
            // list.
            TalentList.talentList.Clear();
            // With two locked ids, a draw of ten drops to eight, and neither locked id may appear.
            TalentList.lockedTalentList.AddRange(new[] { new TalentData { id = 2001 }, new TalentData { id = 2002 } });
            // Twenty draws are checked, since one pass could miss a locked id slipping through.
            for (int i = 0; i < 20; i++)
            {
                TalentList.talentList.Clear();
                ScreenLoaclTalent.ReturnList(table);
                Assert.Equal(8, TalentList.talentList.Select(t => t.id).Distinct().Count());
                Assert.DoesNotContain(TalentList.talentList, t => t.id == 2001 || t.id == 2002);
            }
        }
    }
}
