/*
 * Static registry of dungeon assets loaded from Resources, together with the player's unlock list
 * and ratings, which are stored through PlayerPrefsManager. The static constructor loads both,
 * unlocks the first dungeon or the next one, and selects the first dungeon. Later calls read or
 * change the current dungeon and record results. Unlocks follow the order of the loaded asset
 * array: the next dungeon opens once the last unlock entry has a rating above zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class DungeonManager
{
	private static DungeonData[] dungeonList;
	private static List<DungeonUnlock> unlockedList;
	private static DungeonData currentDungeon;
	
	static DungeonManager()
	{
		DungeonManagerRefresh();
	}
	
	public static void temp_UnlockDungeons()
	{
		foreach(var dungeonData in dungeonList)
		{
			UnlockDungeon(dungeonData.dungeonId);
		}
	}
	
	/// <summary>
	/// Reloads everything and resets the current dungeon to the first asset. This requires at least
	/// one DungeonData asset, because index 0 is read here and in UnlockNextDungeon.
	/// </summary>
	public static void DungeonManagerRefresh()
	{
		dungeonList = Resources.LoadAll<DungeonData>("Data/DungeonData");
		unlockedList = PlayerPrefsManager.GetUnlockedDungeonList();
		UnlockNextDungeon();
		currentDungeon = dungeonList[0];
	}
	
	public static void SetCurrentDungeon(string dungeonId)
	{
		currentDungeon = GetDungeonData(dungeonId);
	}
	
	public static DungeonData GetCurrentDungeonData()
	{
		return currentDungeon;
	}
	
	public static DungeonData GetDungeonData(string dungeonId)
	{
		// Returns null when no asset has this id, and SetCurrentDungeon then stores that null.
		return System.Array.Find<DungeonData>(dungeonList, x => x.dungeonId == dungeonId);
	}
	
	public static OpponentData GetOpponentData(int opponentIndex)
	{
		 return currentDungeon.opponentDataList[opponentIndex];
	}
	
	public static List<DungeonUnlock> GetUnlockedDungeonList()
	{
		return unlockedList;
	}
	
	public static void SetDungeonResult(string dungeonId, int rating)
	{
		// Keeps the best rating: a lower score never overwrites a higher one, and an unknown id is
		// added as a new unlock with this rating. The list is saved on every call.
		var unlock = unlockedList.Find(x => x.dungeonId == dungeonId);
		if(unlock != null)
		{
			if(rating > unlock.rating)
			{
				unlock.rating = rating;
			}
		} else
		{
			UnlockDungeon(dungeonId, rating);
		}
		
		PlayerPrefsManager.SetUnlockedDungeonList(unlockedList);
	}
	
	public static int GetStageNumber(string dungeonId)
	{
		// Stage numbers are 1-based positions in the asset array; 0 means the id was not found.
		for(int i = 0; i < dungeonList.Length; i++)
		{
			if(dungeonList[i].dungeonId == dungeonId)
			{
				return i + 1;
			}
		}
		
		return 0;
	}
	
	public static bool UnlockNextDungeon()
	{
		var isNewDungeonUnlocked = false;
		
		// Only the last entry of the unlock list decides what opens next. With A and B unlocked, a
		// rating above 0 on B unlocks C, whatever A's rating is.
		var lastUnlock = unlockedList.Count > 0 ? unlockedList[unlockedList.Count - 1] : null;
		
		if(lastUnlock == null)
		{
			UnlockDungeon(dungeonList[0].dungeonId);
			isNewDungeonUnlocked = true;
		} else
		{
			if(lastUnlock.rating > 0)
			{
				var nextDungeonId = GetNextDungeonId(lastUnlock.dungeonId);
				if(!string.IsNullOrEmpty(nextDungeonId))
				{
					UnlockDungeon(nextDungeonId);
					isNewDungeonUnlocked = true;
				}
			}
		}
		
		return isNewDungeonUnlocked;
	}
	
	private static void UnlockDungeon(string dungeonId, int rating = 0)
	{
		// Duplicate ids are ignored, so a repeated unlock never resets a stored rating.
		var isUnlocked = unlockedList.Any(x => x.dungeonId == dungeonId);
		if(!isUnlocked)
		{
			unlockedList.Add(new DungeonUnlock(dungeonId, rating));
		}
	}
	
	private static string GetNextDungeonId(string dungeonId)
	{
		string nextDungeonId = null;
		for(int i = 0; i < dungeonList.Length; i++)
		{
			if(dungeonList[i].dungeonId == dungeonId)
			{
				// The last dungeon in the array has no successor, so null is returned for it.
				if(i + 1 < dungeonList.Length)
				{
					nextDungeonId = dungeonList[i + 1].dungeonId;
				}
				break;
			}
		}
		
		return nextDungeonId;
	}
}
