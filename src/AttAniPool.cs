/*
 * Keeps a fixed pool of 30 objects, instantiated inactive as children of this transform, and hands
 * out the first inactive one. Callers give an object back by deactivating it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttAniPool : MonoBehaviour
{
    public GameObject attPrefab;
    public GameObject attPrefab_F;
    private int poolCount = 30;
    private List<GameObject> attList = new List<GameObject>();

    private void Awake()
    {
    }

    private void Start()
    {
        poolCount = 30;
        InitPool();
    }

    private void InitPool()
    {
        for (int i = 0; i < poolCount; i++)
        {
            GameObject att;
            // The prefab is chosen by scene type, so in practice the whole pool comes from one
            // prefab.
            if (GameMgr.Instance.IsNewFantasyWorldScene())
            {
                att = Instantiate(attPrefab_F, transform);
            }
            else
            {
                att = Instantiate(attPrefab, transform);
            }
            attList.Add(att);
            att.SetActive(false);
        }
    }

    public GameObject GetAtt()
    {
        foreach (GameObject att in attList)
        {
            if (!att.activeInHierarchy)
            {
                att.SetActive(true);
                return att;
            }
        }
        // Returns null when all 30 are active; the pool never grows.
        return null;
    }
}
