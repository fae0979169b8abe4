/// <summary>
/// 激活码请求
/// </summary>
public class ActivationHttpRequesData
{
    /// <summary>
    /// These are public fields with no logic, so LitJson's JsonMapper can read and write them by
    /// name.
    /// </summary>
    public string sign;
    public string time;
    public string deviceId;
    public string activation;
}
