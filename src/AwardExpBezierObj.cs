using UnityEngine;

/// <summary>
/// 奖励道具横穿屏幕，没被点到就销毁
/// </summary>
public class AwardExpBezierObj : MonoBehaviour
{
    [HideInInspector]
    public Vector3 starPos, curvPos, enPos;
    public float flyTime = 4f;
    private float t;

    void Update()
    {
        t += Time.deltaTime / flyTime;
        transform.localPosition = PropBezierObj.Bezier(starPos, curvPos, enPos, t);
        if (t >= 1)
        {
            Destroy(gameObject);
        }
    }
}
