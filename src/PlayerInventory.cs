/*
 * Keeps item counts by item ID. Collecting adds to an existing entry or creates one; consuming
 * subtracts from an existing entry only, with no lower limit applied. An item counts as held only
 * while its number is above zero. The dictionary is made in Start, so the other methods must be
 * called after Start has run.
 */
using System.Collections.Generic;
using Gravity.Chicken;

public class PlayerInventory : UnityEngine.MonoBehaviour
{
    public class InventoryItem
    {
        public string itemID;
        public ItemType itemType;
        public int number;
    }

    private Dictionary<string, InventoryItem> inventory;

    void Start()
    {
        inventory = new Dictionary<string, InventoryItem>();
    }

    public void CollectNewItem(string id, ItemType type, int count)
    {
        // A repeated ID keeps its first item type; only the count is added.
        if (inventory.ContainsKey(id))
        {
            inventory[id].number += count;
        }
        else
        {
            inventory.Add(id, new InventoryItem
            {
                itemID = id,
                itemType = type,
                number = count
            });
        }
    }

    public bool CheckContainsItem(string itemID)
    {
        return inventory.ContainsKey(itemID) && inventory[itemID].number > 0;
    }

    public void ConsumeItem(string itemID, int count)
    {
        // Unknown IDs are ignored, so no entry is created by consuming.
        if (!inventory.ContainsKey(itemID))
        {
            return;
        }
        inventory[itemID].number -= count;
    }
}
