/*
 * Holds the outcome of a battle: the win flag, earned gold, food and experience, elapsed time, tap
 * and kill counts, and the dropped items. The constructor only copies its arguments, and the item
 * list is kept as the same reference.
 */
using System.Collections.Generic;

/// <summary>
/// battle result data
/// </summary>
public class BattleResultData 
{
	public bool isWin;
    public int goldEarned;
    public int foodEarned;
    public int expEarned;
    public float timeSpent;
    public int tapCount;
    public int monKilled;
	public List<Item> items;
	
	public BattleResultData 
	(	bool isWin
	,	int goldEarned
	,	int foodEarned
	,	int expEarned
	,	float timeSpent
	,	int tapCount
	,	int monKilled
	,	List<Item> items
	)
	{
		this.isWin = isWin;
		this.goldEarned = goldEarned;
		this.foodEarned = foodEarned;
		this.expEarned = expEarned;
		this.timeSpent = timeSpent;
		this.tapCount = tapCount;
		this.monKilled = monKilled;
		this.items = items;
	}
}
