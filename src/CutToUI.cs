/*
 * Picks a transition prefab by GameMgr.Instance.WorldIndex when enabled, parents it under this
 * object, and schedules timed callbacks. They show a stopwatch under the first child, then set
 * that child's Animator "IsOpen" and remove the stopwatch, then switch the game state to Playing.
 * This object then destroys itself 6.5 s later.
 */
using DG.Tweening;
using UnityEngine;
public class CutToUI : MonoBehaviour
{
    public GameObject[] CutToObj;

    [SerializeField]
    private float loadXiuXianIcon = 0.7f;

    [SerializeField]
    private float loadXiuXianAnimTime = 5f;

    [SerializeField]
    private float xiuXianOfffCutToTime = 1.7f;

    [SerializeField]
    private float loadFantasyIcon = 0.7f;

    [SerializeField]
    private float loadFantasyAnimTime = 5f;

    [SerializeField]
    private float fantasyOfffCutToTime = 1.7f;

    [SerializeField]
    private float loadCityIcon = 0.7f;

    [SerializeField]
    private float loadCityAnimTime = 1.5f;

    [SerializeField]
    private float CityOfffCutToTime = 1.7f;

    private GameObject watch;

    private void OnEnable()
    {
        CutToFunc();
    }

    void CutToFunc()
    {
        // World index 0, or any unlisted value, schedules nothing, so the state never turns
        // Playing here.
        switch (GameMgr.Instance.WorldIndex)
        {
            case 0:
                break;
            case 1:

                Instantiate(CutToObj[1], this.transform);
                // Invoke looks callbacks up by string, so renaming a method silently stops its
                // timer. With the defaults, the state turns Playing at 1.7 s, before the panel
                // opens at 5 s.
                Invoke("OpenLoadIcon", loadFantasyIcon);
                Invoke("OpenFantasyFunc", loadFantasyAnimTime);
                Invoke("OfffCutToFunc", fantasyOfffCutToTime);
                break;
            case 2:
                Instantiate(CutToObj[2], this.transform);
                Invoke("OpenLoadIcon", loadXiuXianIcon);
                Invoke("OpenXiuXianFun", loadXiuXianAnimTime);
                Invoke("OfffCutToFunc", xiuXianOfffCutToTime);
                break;
            case 3:
                // City is world index 3 but uses prefab slot 0.
                Instantiate(CutToObj[0], this.transform);
                Invoke("OpenLoadIcon", loadCityIcon);
                Invoke("OpenCityFunc", loadCityAnimTime);
                Invoke("OfffCutToFunc", CityOfffCutToTime);
                break;
        }
    }

    void OpenXiuXianFun()
    {
        transform.GetChild(0).GetComponent<Animator>().SetBool("IsOpen", true);
        Destroy(watch);
    }

    void OpenFantasyFunc()
    {
        transform.GetChild(0).GetComponent<Animator>().SetBool("IsOpen", true);
        Destroy(watch);
    }

    void OpenCityFunc()
    {
        transform.GetChild(0).GetComponent<Animator>().SetBool("IsOpen", true);
        Destroy(watch);
    }

    void OpenLoadIcon()
    {
        // Parenting under the first child keeps the icon inside the transition prefab.
        watch = Instantiate(GameMgr.Instance.Stopwatch, transform.GetChild(0));
    }

    void OfffCutToFunc()
    {
        GameMgr.Instance._gameStates = Utility.GameStates.Playing;
        // With the defaults this destroys the object at 1.7 + 6.5 = 8.2 s.
        Invoke("OffObj", 6.5f);
    }

    void OffObj()
    {
        Destroy(this.gameObject);
    }
}
