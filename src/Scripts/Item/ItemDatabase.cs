/*
 * Loads every ItemType asset under Data/ItemTypeData once, in the static constructor, then answers
 * lookups by id, giving the first match or null, and by category and rarity, giving an array that
 * may be empty.
 */
using System;
using UnityEngine;

public static class ItemDatabase {
	public static ItemType[] itemTypeList;

	static ItemDatabase() {
		itemTypeList = Resources.LoadAll<ItemType>("Data/ItemTypeData");
	}

	public static ItemType GetItemType(string id) {
		return Array.Find(itemTypeList, (ItemType x) => { return x.id == id; });
	}

	public static ItemType[] GetItemTypeListByFilter(ItemCategory itemCategory, Rarity rarity) {
		return Array.FindAll(itemTypeList, (ItemType x) => { return x.category == itemCategory && x.rarity == rarity; });
	}
}
