/*
 * Serializable pair of an item type id and an amount.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemData {
	public string itemTypeId;
	public int amount;
}
