using System.Collections.Generic;

/// <summary>
/// represent a dungeon floor holding its opponents
/// </summary>
public class DungeonFloor
{
	public List<OpponentData> opponentDataList;
	
	public DungeonFloor()
	{
		opponentDataList = new List<OpponentData>();
	}
	
	public void AddOpponentData(OpponentData opponentData)
	{
		opponentDataList.Add(opponentData);
	}
	
	/// <summary>
	/// There is no bounds check, so an index outside the list throws ArgumentOutOfRangeException.
	/// </summary>
	public OpponentData GetOpponentData(int opponentIndex)
	{
		return opponentDataList[opponentIndex];
	}
}
