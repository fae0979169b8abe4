using UnityEngine;
using UnityEngine.UI;
using Coffee.UIEffects;

/// <summary>
/// 选择界面
/// </summary>
public class WorkdPageUI : MonoBehaviour
{
    public GameObject[] World;
    private GameObject _world;

    private void OnEnable()
    {
        CreateWorld();
    }

    void CreateWorld()
    {
        // WorldIndex 1 to 3 picks World[0..2]; any other value builds nothing. The world built on
        // an earlier visit goes first, so only the chosen one stands under the page.
        if (_world != null)
        {
            Destroy(_world);
        }
        switch (GameMgr.Instance.WorldIndex)
        {
            case 1:
                _world = Instantiate(World[0], transform);
                break;
            case 2:
                _world = Instantiate(World[1], transform);
                break;
            case 3:
                _world = Instantiate(World[2], transform);
                break;
        }   
    }
}
