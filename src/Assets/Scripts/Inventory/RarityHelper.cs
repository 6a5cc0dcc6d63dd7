/*
 * Maps item rarities to the display colors that the inventory screens use for rarity frames,
 * labels and sell-page tints.
 */
using UnityEngine;
using UnityEngine.UI;

public static class RarityHelper {
	private static Color32 NO_RARITY = new Color32 (41, 24, 11, 255);
    private static Color32 COMMON_RARITY = new Color32(255, 255, 255, 255);
    private static Color32 UNCOMMON_RARITY = new Color32(154, 217, 22, 255);
    private static Color32 RARE_RARITY = new Color32(44, 207, 255, 255);
    private static Color32 EPIC_RARITY = new Color32(172, 122, 255, 255);
    private static Color32 LEGENDARY_RARITY = new Color32(255, 255, 0, 255);

	/// <summary>
	/// The parameterless overload returns the color for items with no rarity.
	/// </summary>
	public static Color32 GetRarityColor() {
		return NO_RARITY;
	}

	public static Color32 GetRarityColor(Rarity _rarity) {
	    // Starts as the common color, so any rarity value without a case below also comes back as
	    // the common color.
	    Color32 result = COMMON_RARITY;
			switch (_rarity) {
            case Rarity.Common:
				result = COMMON_RARITY;
				break;
			case Rarity.Uncommon:
				result = UNCOMMON_RARITY;
				break;
			case Rarity.Rare:
				result = RARE_RARITY;
				break;
			case Rarity.Epic:
				result = EPIC_RARITY;
				break;
                case Rarity.Legendary:
                result = LEGENDARY_RARITY;
                break;
            }

		return result;
	}
}
