/*
 * Asset holding the predefined monster list used for the tutorial battle.
 */
using UnityEngine;

public class TutorialConfig : ScriptableObject 
{
	public PredefinedMonster[] battleMonsterList;
}
