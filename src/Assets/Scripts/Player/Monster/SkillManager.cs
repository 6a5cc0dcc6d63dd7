/*
 * Loads every Skill asset from Data/SkillData once and finds one by id, returning null when none
 * matches.
 */
using UnityEngine;
using System.Linq;

public static class SkillManager
{
	private static Skill[] skillList;

	static SkillManager()
	{
		skillList = Resources.LoadAll<Skill>("Data/SkillData");
	}

	public static Skill GetSkill(string skillId) {
		return skillList.FirstOrDefault(x => x.skillId == skillId);
	}
}
