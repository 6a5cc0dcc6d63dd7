/*
 * Holds the gachapon tuning asset: free-draw intervals in seconds, gold and diamond costs, and
 * per-currency weighted groups of category and rarity.
 */
using UnityEngine;
using System;

[Serializable]
public class GachaponChance {
	public ItemCategory itemCategory;
	public Rarity rarity;
	public float chance;
}

public class GachaponConfig : ScriptableObject {
	public int freeGoldInterval;
	public int freeDiamondInterval;
	public int goldCost;
	public int diamondCost;
	public GachaponChance[] goldItemChance;
	public GachaponChance[] diamondItemChance;
}
