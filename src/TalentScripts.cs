/*
 * Finds the row's background Image by the layout's path in Awake, then tweens its fill amount to 1
 * over 0.3 s in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TalentScripts : MonoBehaviour
{
    private GameObject Obj;
    private RectTransform ObjRect;
    private Image image;
    void Awake()
    {
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            Obj = transform.Find("Button").gameObject;
        }
        else
        {
            Obj = transform.Find("Box/Button").gameObject;
        }
        ObjRect = Obj.GetComponent<RectTransform>();
        image = Obj.GetComponent<Image>();
    }
    // Start is called before the first frame update
    void Start()
    {
        // The tween runs through the DOTween extension on Image.
        image.DOFillAmount(1, 0.3f);
    }
}
