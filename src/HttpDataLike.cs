/// <summary>
/// 点赞请求
/// </summary>
public class HttpDataLike
{
    /// <summary>
    /// These are public fields with no logic, so LitJson's JsonMapper can map them by name.
    /// </summary>
    public int id;
    public int wordtype;
    public string deviceId;
    public int liketype;
    public string sign;
    public string time;
}
