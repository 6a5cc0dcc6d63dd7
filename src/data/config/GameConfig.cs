using UnityEngine;

public class GameConfig : ScriptableObject
{
	public static GameConfig instance;

	/// <summary>
	/// Loaded once, when the class is first used. instance stays null if no asset exists at this
	/// path.
	/// </summary>
	static GameConfig()
	{
		instance = Resources.Load<GameConfig>("Data/Config/GameConfig");
	}
	
	/// <summary>
	/// degen hunger time in second
	/// </summary>
	public int hungerDegenTime;
	
	/// <summary>
	/// exp increase per second
	/// </summary>
	public float expPerSecond;
	
	/// <summary>
	/// hunger increase per food
	/// </summary>
	public int hungerPerFood;
	
	/// <summary>
	/// exp increase per food
	/// </summary>
	public int expPerFood;

	/// <summary>
	/// Every field is read from the loaded asset, so values are edited on the asset, not in code.
	/// </summary>
	public PredefinedMonster[] initialMonsterDataList;
	
	/// <summary>
	/// initial amount
	/// </summary>
	public int initialGold;
	public int initialDiamond;
	public int initialFood;

	/// <summary>Amount of stamina regenerated after the regen time expired.</summary>
	public int staminaRegenValue;
	/// <summary>Time interval for regenerating stamina.</summary>
	public int staminaRegenTime;
	
	public int[] staminaCapList;
	public string avatarId;
	
	/// <summary>
	/// level threshold
	/// </summary>
	public int[] playerExpList;
	public int[] monsterExpList;
}
