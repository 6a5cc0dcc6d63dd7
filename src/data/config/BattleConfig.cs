using UnityEngine;

/// <summary>
/// Battle configuration file.
/// </summary>
public class BattleConfig : ScriptableObject
{
	/// <summary>
	/// The allowed tap combo time gap.
	/// </summary>
	public float tapComboTime;
	
	/// <summary>
	/// The power increase per tap.
	/// </summary>
	public int powerPerTap;
	
	/// <summary>
	/// The maximum power value. When power exceed the maximum value, player will level up later.
	/// </summary>
	public int maxPowerValue;
	
	/// <summary>
	/// The maximum power level.
	/// </summary>
	public int maxPowerLevel;
	
	/// <summary>
	/// The time interval between the potion falling and the power activated.
	/// </summary>
	public float potionStayTime;
	
	/// <summary>
	/// The gold per object.
	/// </summary>
	public int goldPerObject;
}
