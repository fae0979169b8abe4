using UnityEngine;
using UnityEngine.UI;

public class ErrorUI : MonoBehaviour
{
    private Text _title;
    private Text _content;
    
    private void Awake()
    {
        _title = transform.Find("Title").GetComponent<Text>();
        _content = transform.Find("Content").GetComponent<Text>();
        var button = transform.Find("Button").GetComponent<Button>();
        button.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        // Only the exact value 1 restarts; any other value just hides the dialog.
        if (GameMgr.Instance.IsResart == 1)
        {
            GameMgr.Instance._gameStates = Utility.GameStates.Loading;
            Destroy(GameMgr.Instance.PlayingObj);
        }
        transform.gameObject.SetActive(false);
    }

    public void SetValue(string title, string content, bool IsQuit = false)
    {
        _title.text = title;
        _content.text = content;
        var button = transform.Find("Button").GetComponent<Button>();
        // Added on top of the Awake listener while the dialog is a quit dialog; taken off first, so it
        // is there once and only then.
        button.onClick.RemoveListener(QuitApp);
        if (IsQuit)
        {
            button.onClick.AddListener(QuitApp);
        }
    }

    private void QuitApp()
    {
        Application.Quit();
    }
}
