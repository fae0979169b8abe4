/// <summary>
/// 经验飞向进度条，到达后隐藏回到对象池
/// </summary>
public class ExperienceBezierObj : PropBezierObj
{
    /// <summary>
    /// Runs on every activation, including reuse after Arrive deactivated the object.
    /// </summary>
    void OnEnable()
    {
        t = 0;
    }

    protected override void Arrive()
    {
        gameObject.SetActive(false);
    }
}
