/*
 * Each frame, Update advances t by deltaTime/flyTime and places the object on a quadratic Bézier
 * from starPos, pulled toward curvPos, to enPos. Once t reaches 1, Arrive runs, and subclasses can
 * override it.
 */
using UnityEngine;

/// <summary>
/// 弹窗灵元道具沿二次贝塞尔曲线飞行，到达后销毁
/// </summary>
public class PropBezierObj : MonoBehaviour
{
    [HideInInspector]
    public Vector3 starPos, curvPos, enPos;
    public float flyTime = 0.8f;
    protected float t;

    void Update()
    {
        t += Time.deltaTime / flyTime;
        transform.localPosition = Bezier(starPos, curvPos, enPos, t);
        if (t >= 1)
        {
            Arrive();
        }
    }

    /// <summary>
    /// 到达终点
    /// </summary>
    protected virtual void Arrive()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// 二次贝塞尔曲线
    /// </summary>
    public static Vector3 Bezier(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        t = Mathf.Clamp01(t);
        // With t=0.5 this gives 0.25·p0 + 0.5·p1 + 0.25·p2, so the path bends toward p1 without
        // touching it. The clamp holds any overshoot past 1 at p2.
        return (1 - t) * (1 - t) * p0 + 2 * t * (1 - t) * p1 + t * t * p2;
    }
}
