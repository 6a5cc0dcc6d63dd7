/*
 * Round-trips items through text: Serialize writes each item's type id and amount, and Deserialize
 * splits the text back into Items.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Item list serializer.
/// Format: 1,2;1,3;4,5
/// </summary>
public static class ItemListSerializer {
	public static string Serialize (List<Item> itemList) {
		return string.Join(";", itemList.Select(x => x.typeId + "," + x.amount).ToArray());
	}

	public static List<Item> Deserialize (string data) {
		// Null or empty text yields an empty list rather than one blank item.
		if (string.IsNullOrEmpty(data)) {
			return new List<Item>();
		} else {
			return data.Split(';').Select(x => DeserializeItem (x)).ToList();
		}
	}

	static Item DeserializeItem (string data) {
		string[] d = data.Split(',');
		string itemId = d[0];
		// int.Parse throws on a non-numeric amount, and a pair without a comma fails on d[1].
		int amount = int.Parse(d[1]);
		return new Item(itemId, amount);
	}

}
