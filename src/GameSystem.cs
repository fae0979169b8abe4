/// <summary>
/// 当前事件库信息
/// </summary>
public class GameSystem
{
    public string version = "";
    public string xiuXianDataSize = "0";
}
