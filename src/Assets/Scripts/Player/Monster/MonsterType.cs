/*
 * Designer-authored data asset for one monster species; Monster reads it for stats, name, skill
 * and evolution.
 */
using UnityEngine;

public class MonsterType : ScriptableObject
{
    public string typeId;

    public int baseId;

    public int tier;

    public Element element;

    public string monName;

    public string description;

    /// <summary>
    /// Maximum hunger, also the starting hunger of a new or evolved monster.
    /// </summary>
    public int hunger;

    public int hp;

    public float attack;

    public float defense;

    public string skillId;

    public string monsterPath;

    public string silhouettePath;

    /// <summary>
    /// Growth added for each level above startingLevel.
    /// </summary>
    public float hpPotential;

    public float attackPotential;

    public float defensePotential;

    public int startingLevel;

    public int levelLimit;

    public ItemData[] materialList;

    public string[] evolveIdList;
}
