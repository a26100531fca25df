/*
 * Data classes for items and weapons whose fields carry display-name and comment attributes from
 * Gravity.ExcelSerializer; DataSet groups them as lists, arrays and dictionaries.
 */
using Gravity.ExcelSerializer;
using System.Collections.Generic;

public class Item
{
    public int id;
    [DisplayName("名字")]
    public string name;
}

public class Weapon : Item
{
    [DisplayName("攻击力")]
    [Comment("用于角色普通攻击")]
    public float attack;

    [DisplayName("防御力")]
    public float defence;
}

public class DataSet
{
    public List<Item> items;
    public List<Weapon> weapons;
    public Item[] itemArrays;
    public Weapon[] weaponArrays;
    public Dictionary<string, Item> itemDictionary;
    public Dictionary<int, Weapon> weaponDictionary;
}
