/// <summary>
/// Category of an item type.
/// MATERIAL and ARTIFACT go to the inventory, the others are used at once
/// (currencies, food, food packs, monster eggs, battle potions).
/// </summary>
public enum ItemCategory
{
	MATERIAL,
	ARTIFACT,
	DIAMOND,
	FOOD,
	FOOD_PACK_1,
	FOOD_PACK_2,
	FOOD_PACK_3,
	GOLD,
	MON_EGG,
	POTION
}
