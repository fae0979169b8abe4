/// <summary>
/// 天赋
/// </summary>
public class TalentData
{
    /// <summary>
    /// Fields default to 0 or null until filled.
    /// </summary>
    public int id;
    public string name;
    public string content;
    public int weight;
    public int hiddent;
}
