/*
 * Serializable description of one dungeon opponent: stats, element, skill, prefab path, rewards,
 * and an attack routine with speeds in the form OpponentAI.Init takes.
 */
using System;

[Serializable]
public class OpponentData
{
	public enum OpponentType
	{
		Monster,
		Boss
	}

	public OpponentType oppType;
	
	public int tier;
	public int level;
	public Element element;
	public string name;
	public int hp;
	public float attack;
	public float defense;
	public string skillId;
	public string monsterPath;
	
	/// <summary>
	/// attack info
	/// </summary>
	public float attackSpeed;
	public float skillSpeed;
	public AttackType[] attackRoutine;
	
	public int rewardExp;
	public ItemDropChanceGroup[] rewardItemList;
}
