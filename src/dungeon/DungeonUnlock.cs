/// <summary>
/// represent unlocked dungeon
/// </summary>
public class DungeonUnlock
{
	public string dungeonId;
	/// <summary>
	/// 0 means unlocked but not yet rated. DungeonManager opens the next dungeon only when this is
	/// above 0.
	/// </summary>
	public int rating;
	
	public DungeonUnlock(string dungeonId, int rating)
	{
		this.dungeonId = dungeonId;
		this.rating = rating;
	}
}
