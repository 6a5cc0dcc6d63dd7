/*
 * Rolls one drop from a weighted list of item ids with amount ranges, returning null when nothing
 * drops.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemDropChanceGroup
{

    [Serializable]
    public class ItemDropChance
    {
        public string itemTypeId;
        public int minAmount;
        public int maxAmount;
        public float chance;
    }

    public ItemDropChance[] list;

    public Item GetDrop()
    {
        Item ret = null;

        float target = UnityEngine.Random.value;
        float total = 0f;
        foreach (ItemDropChance c in list)
        {
            // Entries whose id is not in the database are skipped and add no chance to the running
            // total.
            ItemType itemType = ItemDatabase.GetItemType(c.itemTypeId);

            if (itemType != null)
            {
                total += c.chance;
                if (total >= 1 || target < total)
                {
                    // Integer Random.Range excludes its upper bound, so the + 1 makes maxAmount
                    // reachable; with min 0 and max 2 a roll of 0 gives no drop.
                    int amount = UnityEngine.Random.Range(c.minAmount, c.maxAmount + 1);

                    if (amount > 0)
                    {
                        ret = new Item(itemType.id, amount);
                    }
                    break;
                }
            }
        }

        return ret;
    }

}
