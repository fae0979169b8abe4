/*
 * Shows one shop gift on a button: SetItemData copies an ItemModel into the view, and a click
 * passes the item's price and experience to FriendsShipUIExcept.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店Item
/// </summary>
public class ItemCtrl : MonoBehaviour
{
    private Text _name;
    private Text _price;
    private Image _image;

    public int Id { get; set; }
    public string Name { get; set; }
    public int Price { get; set; }
    public int Exp { get; set; }
    private Sprite Sprite { get; set; }
    private void Awake()
    {
        InitComponent();
        // The lambda reads Price and Exp at click time, so it uses the values SetItemData last
        // set.
        GetComponent<Button>().onClick.AddListener(() => FriendsShipUIExcept.Instance.EatItemAddExp(Price, Exp));
    }
    public void InitComponent()
    {
        // These child paths must exist under the item, or GetComponent is called on a null result.
        _name = transform.Find("GiftText/GiftName").GetComponent<Text>();
        _price = transform.Find("GiftText/GiftPrice").GetComponent<Text>();
        _image = transform.Find("GiftIm/Image").GetComponent<Image>();
        
    }
    public void SetItemData(ItemModel data)
    {
        Id = data._id;
        Name = data._name;
        Price = data._price;
        Exp = data._exp;
        Sprite = data._sprite;

        _name.text = Name;
        _price.text = Price+"灵元";
        _image.sprite = Sprite;
        _image.SetNativeSize();

    }
}
