/// <summary>
/// Rarity of an item type, from the lowest to the highest.
/// The order matters: (int)rarity + 1 is the number of stars shown.
/// </summary>
public enum Rarity
{
	Common = 0,
	Uncommon = 1,
	Rare = 2,
	Epic = 3,
	Legendary = 4
}
