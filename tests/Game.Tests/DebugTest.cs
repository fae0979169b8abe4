using Xunit;
using Xunit.Abstractions;
namespace Game.Tests
{
    public class DebugTest
    {
        readonly ITestOutputHelper o; public DebugTest(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Dbg()
        {
            var g = new Launch();
            g.Wait(1); g.Tap("AdvicePage/_Other/bg/yes"); g.Wait(2); g.Tap("LoginPage/Access"); g.Wait(1);
            g.Tap("LoginPage/ChoseWorldBg/ChoseWorld/Chose/Chose_Xiuxian"); g.Wait(2);
            o.WriteLine(TalentList.talentList.Count + " talents; page active " + g.Active("TalentPage"));
            var c = g.Find("TalentPage/Mask/Canvas/TalentList/Viewport/Content").transform; o.WriteLine("rows " + c.childCount + " " + (c.childCount > 0 ? string.Join(",", System.Linq.Enumerable.Select(c.GetChild(0).GetComponents<UnityEngine.Component>(), x => x.GetType().Name)) : ""));
            o.WriteLine("text=" + c.GetChild(0).Find("Box/Button/Text").GetComponent<UnityEngine.UI.Text>().text + " errors=" + UnityEngine.Engine.Errors + " active=" + c.GetChild(0).gameObject.activeInHierarchy);
            for (var t = c.GetChild(0); t != null; t = t.parent) o.WriteLine(t.name + " self=" + t.gameObject.activeSelf + " h=" + t.gameObject.activeInHierarchy);
            o.WriteLine(g.Shown("TalentPage"));
            o.WriteLine(g.Log.ToString());
        }
    }
}
