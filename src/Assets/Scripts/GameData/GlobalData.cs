/// <summary>
/// Values handed from one scene to the next.
/// </summary>
public static class GlobalData
{
	/// <summary>
	/// The dungeon whose map page the world map opens on after a battle.
	/// </summary>
	public static string backToDungeonId;
}
