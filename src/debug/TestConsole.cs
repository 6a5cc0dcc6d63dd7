/*
 * Debug panel that opens on a passcode screen. Once the typed text matches, it shows buttons that
 * grant currency, stamina, levels, monsters and items, unlock dungeons, or change the main scene's
 * food experience multiplier. Each button writes straight into the shared UserData and manager
 * singletons or static classes. Closing the panel saves the modified player data and then destroys
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestConsole : MonoBehaviour 
{
	[SerializeField] GameObject goAuthentication;
	[SerializeField] GameObject goMain;
	[SerializeField] InputField inpPass;
	
	void Start () 
	{
		// The main panel stays hidden until ButtonClick_Authenticate succeeds.
		goAuthentication.SetActive(true);
		goMain.SetActive(false);
	}
	
	public void ButtonClick_Close()
	{
		// Persists the values changed through this panel before it is destroyed; no callback is
		// passed.
		PlayerPrefsManager.SaveModifiedData(null, true);
		Destroy(gameObject);
	}

	public void ButtonClick_Authenticate()
	{
		// A wrong entry does nothing, so the passcode screen stays up and the user can try again.
		if(inpPass.text == "0104")
		{
			goAuthentication.SetActive(false);
			goMain.SetActive(true);
		}
	}
	
	public void ButtonClick_Gold1000()
	{
		// Gold, Diamond and Food are raised through property assignment, so whatever their setters
		// do runs on each click.
		UserData.Instance.Gold += 1000;
	}
	
	public void ButtonClick_Gold100000()
	{
		UserData.Instance.Gold += 100000;
	}
	
	public void ButtonClick_Diamond1()
	{
		UserData.Instance.Diamond += 1;
	}
	
	public void ButtonClick_Diamond100()
	{
		UserData.Instance.Diamond += 100;
	}
	
	public void ButtonClick_Food10()
	{
		UserData.Instance.Food += 10;
	}
	
	public void ButtonClick_Food1000()
	{
		UserData.Instance.Food += 1000;
	}
	
	public void ButtonClick_StaminaFull()
	{
		// Fills stamina to the current cap rather than adding a fixed amount.
		UserData.Instance.Stamina = UserData.Instance.MaxStamina;
	}
	
	public void ButtonClick_Stamina1000()
	{
		// Sets an absolute value instead of adding to the current one.
		UserData.Instance.Stamina = 1000;
	}
	
	public void ButtonClick_Level1()
	{
		UserData.Instance.Level += 1;
	}
	
	public void ButtonClick_Level50()
	{
		// Jumps straight to level 50 instead of adding a level.
		UserData.Instance.Level = 50;
	}
	
	public void ButtonClick_AllMon()
	{
		// Adds a fixed list of monster ids one call at a time; pressing the button again asks
		// MonsterManager to add each id again.
		MonsterManager.Instance.AddMonster("mt010000");
		MonsterManager.Instance.AddMonster("mt010101");
		MonsterManager.Instance.AddMonster("mt010102");
		MonsterManager.Instance.AddMonster("mt010103");
		MonsterManager.Instance.AddMonster("mt010104");
		MonsterManager.Instance.AddMonster("mt010201");
		MonsterManager.Instance.AddMonster("mt010202");
		MonsterManager.Instance.AddMonster("mt010203");
		MonsterManager.Instance.AddMonster("mt010204");
		MonsterManager.Instance.AddMonster("mt010205");
		MonsterManager.Instance.AddMonster("mt010206");
		MonsterManager.Instance.AddMonster("mt010207");
		MonsterManager.Instance.AddMonster("mt010208");
		MonsterManager.Instance.AddMonster("mt010301");
		MonsterManager.Instance.AddMonster("mt010302");
		MonsterManager.Instance.AddMonster("mt010303");
		MonsterManager.Instance.AddMonster("mt010304");
		MonsterManager.Instance.AddMonster("mt010305");
		MonsterManager.Instance.AddMonster("mt010306");
		MonsterManager.Instance.AddMonster("mt010307");
		MonsterManager.Instance.AddMonster("mt010308");
		MonsterManager.Instance.AddMonster("mt010401");
		MonsterManager.Instance.AddMonster("mt010402");
		MonsterManager.Instance.AddMonster("mt010403");
		MonsterManager.Instance.AddMonster("mt010404");
		MonsterManager.Instance.AddMonster("mt010405");
		MonsterManager.Instance.AddMonster("mt010406");
		MonsterManager.Instance.AddMonster("mt010407");
		MonsterManager.Instance.AddMonster("mt010408");
	}

	public void ButtonClick_AddPudding()
	{
		// Adds the same id that ButtonClick_AllMon adds first.
		MonsterManager.Instance.AddMonster("mt010000");
	}
	
	public void ButtonClick_AllMat()
	{
		// Grants one of every item type in the database whose category is MATERIAL; the artifact
		// button below does the same for ARTIFACT.
		foreach(var itemType in ItemDatabase.itemTypeList)
		{
			if(itemType.category == ItemCategory.MATERIAL)
			{
				ItemManager.AddItem(itemType, 1);
			}
		}
	}
	
	public void ButtonClick_AllArtifact()
	{
		foreach(var itemType in ItemDatabase.itemTypeList)
		{
			if(itemType.category == ItemCategory.ARTIFACT)
			{
				ItemManager.AddItem(itemType, 1);
			}
		}
	}
	
	public void ButtonClick_UnlockAllDungeon()
	{
		// Unlocks every dungeon in the loaded asset list through DungeonManager.
		DungeonManager.temp_UnlockDungeons();
	}
	
	public void ButtonClick_FoodExpX1()
	{
		SetFoodExpMultiplier(1);
	}
	
	public void ButtonClick_FoodExpX100()
	{
		SetFoodExpMultiplier(100);
	}
	
	public void ButtonClick_FoodExpX10000()
	{
		SetFoodExpMultiplier(10000);
	}
	
	private void SetFoodExpMultiplier(int multiplier)
	{
		// Looks up the object named Scripts and its MainMonScene; if either is absent, the call
		// does nothing.
		GameObject go = GameObject.Find("Scripts");
		if(go != null)
		{
			MainMonScene mainScene = go.GetComponent<MainMonScene>();
			if(mainScene != null)
			{
				mainScene.foodExpMultiplier = multiplier;
			}
		}
	}
}
