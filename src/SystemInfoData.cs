/// <summary>
/// 设备系统信息
/// </summary>
public class SystemInfoData
{
    public string deviceId;
    public string deviceModel;
    public string deviceName;
    public string operatingSystem;
    public string processorType;
    /// <summary>
    /// This is the only integer field; the others are strings, null until set.
    /// </summary>
    public int systemMemorySize;
    public string appVersion;
    public string time;
    public string sign;
}
