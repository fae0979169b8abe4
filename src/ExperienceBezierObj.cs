using UnityEngine;

/// <summary>
/// 经验飞向进度条，到达后隐藏回到对象池
/// </summary>
public class ExperienceBezierObj : MonoBehaviour
{
    [HideInInspector]
    public Vector3 starPos, curvPos, enPos;
    public float flyTime = 0.6f;
    private float t;

    void OnEnable()
    {
        t = 0;
    }

    void Update()
    {
        t += Time.deltaTime / flyTime;
        transform.localPosition = PropBezierObj.Bezier(starPos, curvPos, enPos, t);
        if (t >= 1)
        {
            gameObject.SetActive(false);
        }
    }
}
