/// <summary>
/// 奖励道具横穿屏幕，没被点到就销毁
/// </summary>
public class AwardExpBezierObj : PropBezierObj
{
}
