/// <summary>
/// Steps of the tutorial, in the order they are played.
/// TutorialManager.TutorialProgress holds one of these values as an int and every
/// tutorial script moves on with TutorialProgress++, so the values must follow the
/// step order exactly.
/// </summary>
public enum TutorialState
{
	// Tutorial finished (TUTORIAL_DONE in the older scripts, Completed in the newer ones)
	TUTORIAL_DONE = -1,
	/// <summary>
	/// Both names for a finished tutorial share -1, so they compare equal. Calling ToString on -1
	/// may give either name.
	/// </summary>
	Completed = -1,

	// FirstTime scene (switched on as raw ints 0-4)
	TUTORIAL_FIRSTTIME_GREET = 0,
	TUTORIAL_FIRSTTIME_NAME = 1,
	TUTORIAL_FIRSTTIME_ELEMENT = 2,
	TUTORIAL_FIRSTTIME_INFO_DONE = 3,
	TUTORIAL_FIRSTTIME_GO_TO_MAINSCENE = 4,

	// MainMonSceneTutorial: feeding, swiping, waiting
	TUTORIAL_SHOW_FEED_MESSAGE1 = 5,
	TUTORIAL_SHOW_FEED_MESSAGE2 = 6,
	TUTORIAL_SHOW_FEED_MESSAGE3 = 7,
	TUTORIAL_SHOW_FEED_MESSAGE4 = 8,
	TUTORIAL_FEED2 = 9,
	TUTORIAL_SHOW_FEED_MESSAGE5 = 10,
	TUTORIAL_SHOW_FEED_MESSAGE6 = 11,
	TUTORIAL_SHOW_SWIPE_MESSAGE = 12,
	TUTORIAL_SWIPE = 13,
	TUTORIAL_SHOW_WAITING_MESSAGE1 = 14,
	TUTORIAL_WAITING1 = 15,
	TUTORIAL_WAITING2 = 16,
	TUTORIAL_WAITING3 = 17,
	TUTORIAL_SHOW_WAITING_MESSAGE2 = 18,
	TUTORIAL_SHOW_WORLDMAP_MESSAGE = 19,
	TUTORIAL_SHOW_WORLDMAP1 = 20,

	// WorldMap (TutorialWorldMap), first visit
	Tut_Stam = 21,
	WorldMap_Stage_1 = 22,
	WorldMap_Stage_2 = 23,

	// BattleSceneTutorial (TutorialBattle), first battle: meant to be lost
	TUTORIAL_SHOW_INTRO_MESSAGE = 24,
	TUTORIAL_SHOW_ATTACK_MESSAGE = 25,
	TUTORIAL_ATTACK1 = 26,
	TUTORIAL_SHOW_SWAP_MESSAGE = 27,
	TUTORIAL_ATTACK2 = 28,
	TUTORIAL_ATTACK3 = 29,
	TUTORIAL_SHOW_MONSTER_SPECIAL_MESSAGE = 30,
	TUTORIAL_SHOW_POWERBAR_MESSAGE = 31,
	TUTORIAL_SKILL = 32,
	TUTORIAL_WAIT_MONSTER_SPECIAL_ANIMATION = 33,
	TUTORIAL_SHOW_ATTACK_MESSAGE2 = 34,
	TUTORIAL_ATTACK4 = 35,
	TUTORIAL_SHOW_ATTACK_MESSAGE3 = 36,
	TUTORIAL_ATTACK5 = 37,
	TUTORIAL_SHOW_BATTLE_LOST = 38,
	TUTORIAL_GO_TO_MAINSCENE = 39,

	// MainMonSceneTutorial: evolve prompt
	TUTORIAL_MONSTER_EVOLVE = 40,
	TUTORIAL_EVOLVE1 = 41,
	TUTORIAL_EVOLVE1_1 = 42,
	/// <summary>
	/// Play order follows the value, not the number in the name. EVOLVE4 (43) comes straight after
	/// EVOLVE1_1 (42).
	/// </summary>
	TUTORIAL_EVOLVE4 = 43,
	TUTORIAL_EVOLVE5 = 44,

	// Gachapon (TutorialGachapon)
	TUTORIAL_SHOW_GACHAPON_MESSAGE1 = 45,
	TUTORIAL_GACHAPON_GOLD = 46,
	TUTORIAL_GACHAPON_WAIT_RESULT = 47,
	TUTORIAL_SHOW_GACHAPON_MESSAGE3 = 48,
	TUTORIAL_GACHAPON_CLOSE_RESULT = 49,

	// MainMonSceneTutorial: evolving
	TUTORIAL_EVOLVE6 = 50,
	/// <summary>
	/// EVOLVE6 (50) plays before EVOLVE3 (51), and EVOLVE_3_1 (52) before EVOLVE2_1 (53), so the
	/// name suffixes do not give the step order.
	/// </summary>
	TUTORIAL_EVOLVE3 = 51,
	TUTORIAL_EVOLVE_3_1 = 52,
	TUTORIAL_EVOLVE2_1 = 53,
	TUTORIAL_EVOLVE7 = 54,
	TUTORIAL_EVOLVE8 = 55,
	TUTORIAL_EVOLVE_3_2 = 56,
	TUTORIAL_SHOW_MONINVENTORY1 = 57,
	TUTORIAL_SHOW_MONINVENTORY2 = 58,

	// MonsterInventory (TutorialMonsterInventory)
	Inventory_Party_0 = 59,
	Inventory_Party_1 = 60,
	Inventory_Party_2 = 61,
	Inventory_Party_3 = 62,
	Inventory_Equip_E0 = 63,
	Inventory_Equip_0 = 64,
	Inventory_Equip_1 = 65,
	Inventory_Equip_E1 = 66,
	Inventory_Equip_2 = 67,
	Inventory_Equip_E2 = 68,
	Inventory_Equip_3 = 69,
	Inventory_Equip_4 = 70,
	Inventory_Equip_5 = 71,
	Inventory_Exit_0 = 72,
	Inventory_Exit_1 = 73,

	// WorldMap (TutorialWorldMap), second visit
	Tut_PostDebut_0 = 74,
	Tut_PostDebut_1 = 75,
	WorldMap_Stage_3 = 76,
	WorldMap_Stage_4 = 77,

	// BattleSceneTutorial (TutorialBattle), second battle: to be won
	TUTORIAL_ATTACK5_2 = 78,
	TUTORIAL_SHOW_BATTLE_WIN = 79,
	TUTORIAL_GO_TO_MAINSCENE_2 = 80,

	// MainMonSceneTutorial: the end and the reward
	TUTORIAL_SHOW_END_MESSAGE = 81,
	TUTORIAL_SHOW_REWARD_MESSAGE = 82,
	/// <summary>
	/// Adding a step in the middle shifts every later value by one. A progress int kept from before
	/// the change would then name a different step.
	/// </summary>
	TUTORIAL_SHOW_REWARD = 83
}
