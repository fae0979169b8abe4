/*
 * Shows the end-of-life summary. The return button destroys the whole page. When gameOverJudg is
 * set, enabling the page fills its text from the static age, ending and victory flag, so callers
 * must assign these first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 结局分析页
/// </summary>
public class OverGameSc : MonoBehaviour
{
    public static int age;
    public static string overGameContent;
    public static bool gameOverJudg;
    public static bool victoryJudgment;

    void Awake()
    {
        transform.Find("OverBg/ReturnBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(gameObject);
        });
    }

    void OnEnable()
    {
        if (!gameOverJudg) return;
        transform.Find("OverBg/OverText").GetComponent<Text>().text = string.Format("享年：{0}岁\n结局：{1}\n{2}",
            age, overGameContent, victoryJudgment ? "飞升成功" : "身死道消");
    }
}
