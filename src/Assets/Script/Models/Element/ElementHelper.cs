/*
 * Static lookup table for the Element enum that gives each value a numeric index, a display name
 * and a sprite path under a Resources folder. The static constructor fills the table once and
 * later calls only read it, while GetElement runs the index mapping in reverse.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class ElementHelper
{
	private class ElementData
	{
		public readonly int index;
		public readonly string name;
		public readonly string iconPath;

		public ElementData(int index, string name, string iconPath)
		{
			this.index = index;
			this.name = name;
			this.iconPath = iconPath;
		}
	}

	/// <summary>
	/// Nine entries with distinct indices 0 to 8, so each index maps back to exactly one Element.
	/// </summary>
	private static readonly Dictionary<Element, ElementData> elementData;

	static ElementHelper()
	{
		elementData = new Dictionary<Element, ElementData>();
		elementData.Add(Element.Neutral, new ElementData(0, "Neutral", "ElementIcon/icn & item_icn_unknown"));
		elementData.Add(Element.Fire, new ElementData(1, "Fire", "ElementIcon/icn & item_icn_fire"));
		elementData.Add(Element.Air, new ElementData(2, "Air", "ElementIcon/icn & item_icn_air"));
		elementData.Add(Element.Earth, new ElementData(3, "Earth", "ElementIcon/icn & item_icn_earth"));
		elementData.Add(Element.Water, new ElementData(4, "Water", "ElementIcon/icn & item_icn_water"));
		elementData.Add(Element.Lightning, new ElementData(5, "Lightning", "ElementIcon/icn & item_icn_lightning"));
		elementData.Add(Element.Magma, new ElementData(6, "Magma", "ElementIcon/icn & item_icn_magma"));
		elementData.Add(Element.Grass, new ElementData(7, "Grass", "ElementIcon/icn & item_icn_grass"));
		elementData.Add(Element.Ice, new ElementData(8, "Ice", "ElementIcon/icn & item_icn_ice"));
	}

	/// <summary>
	/// The dictionary indexer throws KeyNotFoundException for an Element without an entry; GetIndex
	/// and GetElementIconSprite behave the same way.
	/// </summary>
	public static string GetName(Element element) 
	{
		return elementData[element].name;
	}

	public static int GetIndex(Element element)
	{
		return elementData[element].index;
	}
	
	public static Sprite GetElementIconSprite(Element element)
	{
		// Resources.Load returns null when no sprite exists at the path.
		return Resources.Load<Sprite>(elementData[element].iconPath);
	}

	/// <summary>
	/// Linear search by index. For example, 5 returns Element.Lightning, and an index outside 0 to
	/// 8 makes First throw InvalidOperationException.
	/// </summary>
	public static Element GetElement(int elementIndex)
	{
		return elementData.First(x => x.Value.index == elementIndex).Key;
	}
}
