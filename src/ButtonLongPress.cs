/*
 * Tracks one pointer press per button. OnPointerDown resets the timer and flags, and Update adds
 * frame time while the pointer is held. Past 0.5 s, Update sets onPress, moves isOnlyOnClick to 2
 * and raises onLongPress once. OnPointerUp records how the press ended, and OnPointerClick raises
 * onClick only when no long press happened. Instence follows whichever button woke or was pressed
 * last.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 长按按钮：短按 onClick，按住超过0.5秒 onPress 并触发一次 onLongPress
/// </summary>
public class ButtonLongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    /// <summary>
    /// 最后按下的按钮
    /// </summary>
    public static ButtonLongPress Instence;

    public UnityEvent onClick = new UnityEvent();
    public UnityEvent onLongPress = new UnityEvent();
    [HideInInspector]
    public bool onPress;
    [HideInInspector]
    public bool onUp;
    /// <summary>
    /// 0 空闲，1 点击之后，2 长按中
    /// </summary>
    [HideInInspector]
    public int isOnlyOnClick;

    private float longPressTime = 0.5f;
    private bool isDown;
    private bool isLongPress;
    private float pressTime;

    void Awake()
    {
        Instence = this;
    }

    void Update()
    {
        if (!isDown) return;
        // Frame time accumulates only while isDown is set. OnDisable clears isDown, so a hidden
        // button stops counting.
        pressTime += Time.deltaTime;
        if (pressTime > longPressTime)
        {
            onPress = true;
            isOnlyOnClick = 2;
            if (!isLongPress)
            {
                isLongPress = true;
                onLongPress.Invoke();
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Instence = this;
        isDown = true;
        isLongPress = false;
        pressTime = 0;
        onUp = false;
        isOnlyOnClick = 0;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isDown = false;
        onPress = false;
        onUp = true;
        // For example, a press held for 0.3 s leaves isLongPress false, so the state becomes 1 and
        // the click raises onClick. A press held for 0.6 s gives state 0, and onClick is skipped
        // because isLongPress stays true until the next press.
        isOnlyOnClick = isLongPress ? 0 : 1;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isLongPress)
        {
            onClick.Invoke();
        }
    }

    void OnDisable()
    {
        isDown = false;
        onPress = false;
    }
}
