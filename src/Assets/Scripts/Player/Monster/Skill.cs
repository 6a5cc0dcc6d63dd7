/*
 * Data asset for one skill, which SkillManager loads from Resources and matches on skillId; the
 * other fields hold its name, damage, effect and asset paths.
 */
using UnityEngine;

public class Skill : ScriptableObject
{
    public string skillId;

    public string skillName;

    public string description;

    public int reqPower;

    public float initalDamage;

    public SkillType skillType;

    public float effectChance;

    public float effectValue;

    public float effectDuration;

    public int attackCount;

    public float interval;

    public string damagePath;

    public string effectPath;

    public string iconPath;
}
