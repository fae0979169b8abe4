using UnityEngine;
using UnityEngine.UI;
using Coffee.UIEffects;

/// <summary>
/// 选择界面
/// </summary>
public class WorkdPageUI : MonoBehaviour
{
    public GameObject[] World;

    private void OnEnable()
    {
        CreateWorld();
    }

    void CreateWorld()
    {
        // WorldIndex 1 to 3 picks World[0..2]; any other value builds nothing.
        switch (GameMgr.Instance.WorldIndex)
        {
            case 1:
                Instantiate(World[0], transform);
                break;
            case 2:
                Instantiate(World[1], transform);
                break;
            case 3:
                Instantiate(World[2], transform);
                break;
        }   
    }
}
