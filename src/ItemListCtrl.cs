/*
 * Spawns one _itemSeed copy for each of the first 14 entries of FriendsShipMgr.Instance.ItemList,
 * in enumeration order, and gives each its ItemModel; ElementAt throws if fewer than 14 exist.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemListCtrl : MonoBehaviour
{
    public GameObject _itemSeed;

    private void Start()
    {
        for (int i = 0; i < 14; i++)
        {
            KeyValuePair<int, ItemModel> pair = FriendsShipMgr.Instance.ItemList.ElementAt(i);
            ItemModel item = pair.Value;
            Instantiate(_itemSeed, transform).GetComponent<ItemCtrl>().SetItemData(item);
        }
    }
}
