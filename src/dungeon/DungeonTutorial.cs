/*
 * Handles dungeon entry in the tutorial. If stamina covers the dungeon's cost, it deducts the
 * cost, selects the dungeon, counts a use on each active monster and loads the tutorial battle
 * scene. Otherwise it shows an insufficient-stamina message.
 */
using UnityEngine;

public class DungeonTutorial : MonoBehaviour
{	
	/// <summary>
	/// enter battle button click
	/// </summary>
	public void OnButtonBattleClick(string dungeonId)
	{
		var staminaCost = DungeonManager.GetDungeonData(dungeonId).staminaCost;
		
		if(UserData.Instance.Stamina >= staminaCost)
		{
			UserData.Instance.Stamina -= staminaCost;
			
			DungeonManager.SetCurrentDungeon(dungeonId);
			AddMonUseCount();
			
			Application.LoadLevel("BattleSceneTutorial");
		} else
		{
			MessageDialog.ShowMessage("Insufficient stamina to enter dungeon.");
		}
	}
	
	/// <summary>
	/// adding count for cost-saving
	/// </summary>
	private void AddMonUseCount()
	{
		var monArray = MonsterManager.Instance.GetActiveMonsters();
		
		foreach(var mon in monArray)
		{
			mon.UseCount += 1;
			// Each monster is committed back to MonsterManager after its use count changes.
			MonsterManager.Instance.CommitMonster(mon);
		}
	}
}
