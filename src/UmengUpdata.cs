/*
 * Pairs an event name with its parameters; the parameters are null for ProfileSignOff.
 */
using System.Collections.Generic;

/// <summary>
/// 最近一次上报的统计事件
/// </summary>
public class UmengUpdata
{
    public string eventId;
    public Dictionary<string, string> parameters;
}
