/*
 * Drives one talent row in the talent picker: it holds the talent's rarity, label, id and data,
 * turns clicks into changes to the shared TalentList.tempList (and, outside the new-fantasy
 * layout, TalentList.lockedTalentList), and re-applies the row's look every frame from its flags.
 * Start finds child objects by paths that differ between the two scene layouts and hooks the click
 * handler. Update then picks the visuals from _isClick, _isOn and _isLock, with SetLableData
 * drawing the rarity look. The fields are set right after AddComponent, before Start runs, and a
 * click adds a row only while fewer than three are selected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIEffects;

public class TalentObjData : MonoBehaviour
{
    private int Rarity;
    public int _rarity { get => Rarity; set => Rarity = value; }
    private string Lable;
    public string _lable { get => Lable; set => Lable = value; }
    private int Id;
    public int _id { get => Id; set => Id = value; }

    /// <summary>
    /// True while this row is among the selected rows in TalentList.tempList; IsClicked keeps the
    /// two in step.
    /// </summary>
    private bool IsOn;
    public bool _isOn { get => IsOn; set => IsOn = value; }

    /// <summary>
    /// When false, Update disables the clickable element and shows only the rarity look; TalentUI
    /// sets it true for every row it builds.
    /// </summary>
    private bool IsClick;
    public bool _isClick { get => IsClick; set => IsClick = value; }

    /// <summary>
    /// Set only by the non-new-fantasy click path, when a pick fits under the lock quota; a locked
    /// row shows the _locked overlay instead of the selected sprite.
    /// </summary>
    private bool IsLock;
    public bool _isLock { get => IsLock; set => IsLock = value; }

    private TalentData TalentData;
    public TalentData _talentData { get => this.TalentData; set => this.TalentData = value; }

    /// <summary>
    /// How many picks may be locked: a new pick is locked while lockedTalentList holds fewer
    /// talents than this.
    /// </summary>
    private int LockTalentNum;
    public int _lockTalentNum { get => LockTalentNum; set => LockTalentNum = value; }
    
    /// <summary>
    /// _box and _locked are found only in the non-new-fantasy layout and stay null in the
    /// new-fantasy one.
    /// </summary>
    GameObject _box, _locked, _bg, _text;
    /// <summary>
    /// Scratch colour reused by SetLableData for the rarities whose colour it parses into this
    /// field.
    /// </summary>
    private Color newColor;
    // Start is called before the first frame update
    void Start()
    {
        // Object lookup waits for Start, because the fields set by the creator right after
        // AddComponent are in place by then and the layout depends on the current scene.
        FindObj();
    }

    // Update is called once per frame
    void Update()
    {
        if (!IsClick)
        {
            // Disables the element carrying the click listener in each layout: the Button child in
            // the new-fantasy layout, the Box in the other.
            if (GameMgr.Instance.IsNewFantasyWorldScene())
                _bg.GetComponent<Button>().interactable = false;
            else _box.GetComponent<Button>().interactable = false;

            SetLableData(_rarity);
        }
        else
        {
            if (_isOn)
            {
                if (_isLock)
                {
                    // Locked picks show the overlay with the row label in its own Text child.
                    _locked.SetActive(true);
                    _locked.transform.Find("Text").GetComponent<Text>().text = _lable;
                }
                else
                {
                    // Unlocked picks swap the background to TalentIcon[4]; locked picks keep their
                    // sprite and rely on the overlay.
                    _bg.GetComponent<Image>().sprite = GameMgr.Instance.TalentIcon[4];
                }
                _bg.GetComponent<Image>().SetNativeSize();
                Color color;
                // The selected text colour depends only on the layout and is parsed from a hex
                // string each frame.
                if (GameMgr.Instance.IsNewFantasyWorldScene())
                {
                    ColorUtility.TryParseHtmlString("#332000", out color);
                }
                else
                {
                    ColorUtility.TryParseHtmlString("#ffffff", out color);
                }
                _text.GetComponent<Text>().color = color;
            }
            else
            {
                // Guarded by the scene check because _locked is only found in the non-new-fantasy
                // layout.
                if (!GameMgr.Instance.IsNewFantasyWorldScene())
                    _locked.SetActive(false);
                // Black is a fallback: SetLableData overwrites the text colour for rarities 0 to
                // 3, so black stays only for other rarity values.
                _text.GetComponent<Text>().color = Color.black;
                SetLableData(_rarity);
            }
        }

    }

    private void FindObj()
    {
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            _bg = transform.Find("Button").gameObject;
            _text = transform.Find("Button/Text").gameObject;
            // The listener goes on the same element that Update disables when _isClick is false,
            // so non-clickable rows ignore clicks.
            transform.Find("Button").GetComponent<Button>().onClick.AddListener(IsClicked);
        }
        else
        {
            _box = transform.Find("Box").gameObject;
            _bg = transform.Find("Box/Button").gameObject;
            _locked = transform.Find("Box/IsLocked").gameObject;
            _text = transform.Find("Box/Button/Text").gameObject;
            transform.Find("Box").GetComponent<Button>().onClick.AddListener(IsClicked);
        }
    }
    private void IsClicked()
    {
        // The click sound plays first and is stopped again only when the click is refused.
        GameObject.Find("GameRoot/Audio/BackOrTanleAudio").GetComponent<AudioSource>().Play();
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            // Three picks is the cap: once full, clicking an unselected row stops the sound and
            // opens the tips instead of selecting, while clicking a selected row just deselects
            // it.
            if (TalentList.tempList.Count >= 3)
            {
                if (_isOn == false)
                {
                    GameObject.Find("GameRoot/Audio/BackOrTanleAudio").GetComponent<AudioSource>().Stop();
                    GameMgr.Instance.OpenTalentTips();
                }
                else
                {
                    _isOn = false;
                    TalentList.tempList.Remove(this);
                }
            }
            else
            {
                // Below the cap a click toggles selection and adds or removes this row in tempList
                // to match.
                _isOn = !_isOn;
                if (_isOn)
                {
                    TalentList.tempList.Add(this);
                }
                else
                    TalentList.tempList.Remove(this);
            }
        }
        else
        {
            if (TalentList.tempList.Count >= 3)
            {
                if (_isOn == false)
                {
                    GameObject.Find("GameRoot/Audio/BackOrTanleAudio").GetComponent<AudioSource>().Stop();
                    GameMgr.Instance.OpenTalentTips();
                }
                else
                {
                    // Deselecting at the cap also drops the lock, so the talent leaves
                    // lockedTalentList and its quota slot frees up.
                    _isOn = false;
                    _isLock = false;
                    TalentList.tempList.Remove(this);
                    TalentList.lockedTalentList.Remove(_talentData);
                }
            }
            else
            {
                _isOn = !_isOn;
                if (_isOn)
                {
                    // With _lockTalentNum 2, the first two picks are locked and added to
                    // lockedTalentList, and a third pick is selected unlocked.
                    if (TalentList.lockedTalentList.Count < _lockTalentNum)
                    {
                        _isLock = true;
                        TalentList.lockedTalentList.Add(_talentData);
                    }
                    else
                    {
                        _isLock = false;
                        // When the quota is used up the pick stays unlocked, and the Remove keeps
                        // this talent out of lockedTalentList.
                        TalentList.lockedTalentList.Remove(_talentData);
                    }
                    TalentList.tempList.Add(this);
                }
                else
                {
                    // Deselecting always clears the lock so lockedTalentList and tempList lose
                    // this row together.
                    _isLock = false;
                    TalentList.lockedTalentList.Remove(_talentData);
                    TalentList.tempList.Remove(this);
                }
            }
        }



    }
    /// <summary>
    /// 设置天赋品质
    /// </summary>
    /// <param name="rarity"></param>
    private void SetLableData(int rarity)
    {
        if (GameMgr.Instance.IsNewFantasyWorldScene())
        {
            
            // Rarity 0 to 3 picks TalentIcon[rarity] and a text colour; any other value leaves the
            // row as it is.
            switch (rarity)
            {
                // 灰色
                case 0:
                    _bg.GetComponent<Image>().sprite = GameMgr.Instance.TalentIcon[0];
                    _bg.GetComponent<Image>().SetNativeSize();
                    ColorUtility.TryParseHtmlString("#e0dacd",out newColor);
                    _text.GetComponent<Text>().color = newColor;

                    _text.GetComponent<Text>().text = _lable;
                    // Rarities 0 and 1 switch the Animator off, while 2 and 3 enable UIShiny and
                    // play TalentAnim.
                    _bg.GetComponent<Animator>().enabled = false;
                    break;
                // 白色
                case 1:
                    _bg.GetComponent<Image>().sprite = GameMgr.Instance.TalentIcon[1];
                    _bg.GetComponent<Image>().SetNativeSize();
                    _bg.GetComponent<Animator>().enabled = false;
                    ColorUtility.TryParseHtmlString("#e0cfbb",out newColor);
                    _text.GetComponent<Text>().color = newColor;

                    _text.GetComponent<Text>().text = _lable;
                    _bg.GetComponent<Animator>().enabled = false;
                    break;
                // 紫色
                case 2:
                    ColorUtility.TryParseHtmlString("#e1c4de", out newColor);
                    _bg.GetComponent<Image>().sprite = GameMgr.Instance.TalentIcon[2];
                    _bg.GetComponent<Image>().SetNativeSize();
                    _bg.GetComponent<UIShiny>().enabled = true;
                    _text.GetComponent<Text>().color = newColor;

                    _text.GetComponent<Text>().text = _lable;
                    // Update calls this every frame for unselected and non-clickable rows, so this
                    // Play call is repeated each frame.
                    _bg.GetComponent<Animator>().Play("TalentAnim");
                    break;
                // 金色
                case 3:
                    ColorUtility.TryParseHtmlString("#f5cdb0", out newColor);
                    _bg.GetComponent<Image>().sprite = GameMgr.Instance.TalentIcon[3];
                    _bg.GetComponent<Image>().SetNativeSize();
                    _text.GetComponent<Text>().text = _lable;
                    _bg.GetComponent<UIShiny>().enabled = true;
                    _text.GetComponent<Text>().color = newColor;

                    _bg.GetComponent<Animator>().Play("TalentAnim");
                    break;
            }
        }
        else
        {
            // The other layout follows the same rarity mapping with its own colours but keeps the
            // sprite's current size instead of calling SetNativeSize.
            switch (rarity)
            {
                // 灰色
                case 0:
                    _bg.GetComponent<Image>().sprite = GameMgr.Instance.TalentIcon[0];
                    Color color;
                    ColorUtility.TryParseHtmlString("#282626",out color);
                    _text.GetComponent<Text>().color = color;
                    
                    _text.GetComponent<Text>().text = _lable;
                    _bg.GetComponent<Animator>().enabled = false;
                    break;
                // 白色
                case 1:
                    _bg.GetComponent<Image>().sprite = GameMgr.Instance.TalentIcon[1];
                    _bg.GetComponent<Animator>().enabled = false;
                    Color color2 ;
                    ColorUtility.TryParseHtmlString("#282626", out color2);
                    _text.GetComponent<Text>().color = color2;

                    _text.GetComponent<Text>().text = _lable;
                    _bg.GetComponent<Animator>().enabled = false;
                    break;
                // 紫色
                case 2:
                    ColorUtility.TryParseHtmlString("#f2f2f2", out newColor);
                    _bg.GetComponent<Image>().sprite = GameMgr.Instance.TalentIcon[2];
                    _bg.GetComponent<UIShiny>().enabled = true;
                    _text.GetComponent<Text>().color = newColor;

                    _text.GetComponent<Text>().text = _lable;
                    _bg.GetComponent<Animator>().Play("TalentAnim");
                    break;
                // 金色
                case 3:
                    ColorUtility.TryParseHtmlString("#f2f2f2", out newColor);
                    _bg.GetComponent<Image>().sprite = GameMgr.Instance.TalentIcon[3];
                    _text.GetComponent<Text>().text = _lable;
                    _bg.GetComponent<UIShiny>().enabled = true;
                    _text.GetComponent<Text>().color = newColor;

                    _bg.GetComponent<Animator>().Play("TalentAnim");
                    break;
            }
        }

    }
}
