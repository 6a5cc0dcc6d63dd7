using System.Collections.Generic;

/// <summary>
/// element level data
/// </summary>
public static class ElementLevelData
{
	/// <summary>
	/// level that allow evolving to tier 1
	/// </summary>
	public const int EVOLVE1_LEVEL = 3;
	
	/// <summary>
	/// level that allow evolving to tier 2
	/// </summary>
	public const int EVOLVE2_PRIMARY_LEVEL = 8;
	public const int EVOLVE2_SECONDARY_LEVEL = 5;
	
	/// <summary>
	/// max tier
	/// </summary>
	public const int TIER_CAP = 2;
	
	/// <summary>
	/// primary element list and secondary element list
	/// </summary>
	public static readonly List<Element> evolvePrimaryElementList;
	/// <summary>
	/// The fields are readonly, but the lists are not. Adding to them changes what every reader
	/// sees.
	/// </summary>
	public static readonly List<Element> evolveSecondaryElementList;
	
	static ElementLevelData()
	{
		// Indices in both lists follow this insertion order.
		evolvePrimaryElementList = new List<Element>();
		evolvePrimaryElementList.Add(Element.Fire);
		evolvePrimaryElementList.Add(Element.Air);
		evolvePrimaryElementList.Add(Element.Earth);
		evolvePrimaryElementList.Add(Element.Water);
		
		evolveSecondaryElementList = new List<Element>();
		evolveSecondaryElementList.Add(Element.Lightning);
		evolveSecondaryElementList.Add(Element.Ice);
		evolveSecondaryElementList.Add(Element.Grass);
		evolveSecondaryElementList.Add(Element.Magma);
	}
	
	public static int GetElementMaxValue(int level)
	{
		return TIER_CAP;
	}
}
