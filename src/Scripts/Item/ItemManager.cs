/*
 * Keeps the player's owned materials and artifacts in memory, keyed by category and loaded from
 * player prefs, and saves a category's whole list after every add or deduct. It also maps potion
 * ids and food-pack categories to fixed amounts, returning 0 for anything unlisted.
 */
using System;
using System.Collections.Generic;

public static class ItemManager {
	public const int POTION_HP_SMALL_EFFECT = 100;
	public const int POTION_HP_LARGE_EFFECT = 500;
	public const int FOOD_PACK_1_AMOUNT = 25;
	public const int FOOD_PACK_2_AMOUNT = 50;
	public const int FOOD_PACK_3_AMOUNT = 100;

	static Dictionary<string, int> foodPackAmountTable;

	public static Dictionary<ItemCategory, List<Item>> myItemTable;

	static ItemManager() {
		ItemManagerRefresh();
	}

    /// <summary>
    /// Rebuilds the table from player prefs, replacing any in-memory state; only the material and
    /// artifact categories exist.
    /// </summary>
    public static void ItemManagerRefresh()
    {
        myItemTable = new Dictionary<ItemCategory, List<Item>>();
        myItemTable.Add(ItemCategory.MATERIAL, PlayerPrefsManager.GetMaterialList());
        myItemTable.Add(ItemCategory.ARTIFACT, PlayerPrefsManager.GetArtifactList());
    }

    public static int GetHPPotionEffect(string potionId) {
		int ret = 0;

		switch(potionId) {
		case "pt001": ret = POTION_HP_SMALL_EFFECT; break;
		case "pt002": ret = POTION_HP_LARGE_EFFECT; break;
		}

		return ret;
	}

	public static int GetFoodPackAmount(ItemCategory itemCategory) {
		int ret = 0;

		switch(itemCategory) {
		case ItemCategory.FOOD_PACK_1: ret = FOOD_PACK_1_AMOUNT; break;
		case ItemCategory.FOOD_PACK_2: ret = FOOD_PACK_2_AMOUNT; break;
		case ItemCategory.FOOD_PACK_3: ret = FOOD_PACK_3_AMOUNT; break;
		}

		return ret;
	}

	/// <summary>
	/// Returns null for a null type, a category without a list, or an unowned type; matching is by
	/// ItemType object, so Items must hold the database instances.
	/// </summary>
	public static Item GetItem(ItemType itemType) {
		Item ret = null;

		if(itemType != null && myItemTable.ContainsKey(itemType.category)) {
			ret = myItemTable[itemType.category].Find((Item x) => { return x.itemType == itemType; });
		}

		return ret;
	}

	/// <summary>
	/// An amount reaching 0 or below removes the stack; unowned types are ignored and nothing is
	/// saved.
	/// </summary>
	public static void DeductItem(ItemType itemType, int amount) {
		Item item = GetItem(itemType);
		if(item != null) {
			item.amount -= amount;

			if(item.amount <= 0) {
				RemoveItem(item, itemType.category);
			}

			SaveItemList(itemType.category);
		}
	}

	/// <summary>
	/// Adds to an existing stack or starts a new one; for categories without a list the new stack
	/// is not kept.
	/// </summary>
	public static void AddItem(ItemType itemType, int amount) {
		if(itemType != null) {
			Item item = GetItem(itemType);

			if(item != null) {
				item.amount += amount;
			}
			else {
				item = new Item(itemType.id, amount);
				AddItemToList(item, itemType.category);
			}

			SaveItemList(itemType.category);
		}
	}
	
    private static void RemoveItem(Item item, ItemCategory category) {
		if(myItemTable.ContainsKey(category) && myItemTable[category].Contains(item)) {
			myItemTable[category].Remove(item);
		}
	}

	private static void AddItemToList(Item item, ItemCategory category) {
		if(myItemTable.ContainsKey(category) && !myItemTable[category].Contains(item)) {
			myItemTable[category].Add(item);
		}
	}

	private static void SaveItemList(ItemCategory category) {
		switch(category) {
		case ItemCategory.MATERIAL:
			PlayerPrefsManager.SetMaterialList(myItemTable[ItemCategory.MATERIAL]);
			break;

		case ItemCategory.ARTIFACT:
			PlayerPrefsManager.SetArtifactList(myItemTable[ItemCategory.ARTIFACT]);
			break;
		}
	}
}
