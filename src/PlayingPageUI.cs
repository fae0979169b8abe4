/*
 * Each time the page is enabled, it builds playingPrefab under itself unless an active PlayingUI
 * already sits beneath it.
 */
using UnityEngine;

/// <summary>
/// 游戏进行页：没有人生页面时从预制体新建一个（每一世结束时页面自己销毁）
/// </summary>
public class PlayingPageUI : MonoBehaviour
{
    public GameObject playingPrefab;

    private void OnEnable()
    {
        if (GetComponentInChildren<PlayingUI>() == null)
        {
            Instantiate(playingPrefab, transform);
        }
    }
}
