/*
 * One gift item as built from a row of the item table: id, name, price, today's experience and its
 * sprite.
 */
using UnityEngine;

public class ItemModel 
{
    public int _id { get; set; }// 道具ID
    public string _name { get; set; }// 名字
    public int _price { get; set; }// 价格
    public int _exp { get; set; }// 经验
    public Sprite _sprite { get; set; }// 小图

    public ItemModel(int id,string name,int price,int exp,Sprite sprite)
    {
        _id = id;
        _name = name;
        _price = price;
        _exp = exp;
        _sprite = sprite;
    }


}
