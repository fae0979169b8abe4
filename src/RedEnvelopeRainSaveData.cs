/// <summary>
/// 奖励道具配置（服务器下发）
/// </summary>
public class RedEnvelopeRainSaveData
{
    /// <summary>
    /// All four are integers that stay 0 until assigned.
    /// </summary>
    public int triggerNum;
    public int frequency;
    public int wAwardPro;
    public int gAwardPro;
}
