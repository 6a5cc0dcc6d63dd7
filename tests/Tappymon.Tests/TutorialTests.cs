/*
 * Walks a new player through the first-time questions and each tutorial scene: the home screen,
 * the battle, the gachapon, the world map and the monster inventory. Each tutorial component is
 * built on the same game object as the scene it overlays. Its steps advance through
 * TutorialManager.TutorialProgress, which is read here as a TutorialState. Each scene's steps hand
 * over to another scene, so tests start midway by setting the progress with From or BackAt and by
 * adding the items or evolutions that earlier scenes would have produced. The checks follow the
 * progress, the message texts, the overlays shown, and what has or has not reached the server
 * before the tutorial completes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs T1–T4: the first-time questions and the tutorial over the home, battle, gachapon, map and inventory scenes.
public class TutorialTests : GameTest
{
	// MainMonSceneTutorial: the home screen with the tutorial's overlays on the same object.
	private static TutorialMainScene OpenMainTutorial()
	{
		MainMonScene main = OpenHome();
		return Build<TutorialMainScene>(t =>
		{
			// The home tutorial works on the home scene's own monster panel and evolve dialog, so
			// these are handed to it when it is built.
			t.activeMonPanel = main.activeMonPanel;
			t.goEvolveDialog = main.evolveDialog.gameObject;
			t.goEvolveElementGroup = main.evolveDialog.elementContainer.gameObject;
		}, main.gameObject);
	}

	// BattleSceneTutorial: the battle with the tutorial's overlays on the same object.
	private static TutorialBattle OpenBattleTutorial()
	{
		BattleScene battle = OpenBattle();
		return Build<TutorialBattle>(t => t.powerBar = battle.powerBar, battle.gameObject);
	}

	private static void At(TutorialState state)
	{
		// Comparing as enums makes a failure print step names instead of bare numbers.
		Assert.Equal(state, (TutorialState)TutorialManager.TutorialProgress);
	}

	// The tutorial goes on from the given step.
	private static void From(TutorialState state)
	{
		TutorialManager.TutorialProgress = (int)state;
	}

	// The main tutorial's scene loaded again at the given step.
	private static TutorialMainScene BackAt(TutorialState state)
	{
		From(state);
		Application.LoadLevel("MainMonSceneTutorial");
		Host.RunFrames(1);
		return OpenMainTutorial();
	}

	private static void TapOpponent(BattleScene battle, TutorialState until, int times = 100)
	{
		// Taps once per frame until the progress reaches until or the taps run out. At then
		// requires that exact step, so stopping short of it or passing it fails.
		for (int i = 0; i < times && TutorialManager.TutorialProgress < (int)until; i++)
		{
			battle.OpponentMonsterClick();
			Host.RunFrames(1);
		}
		At(until);
	}

	[Fact]
	public void FirstTimeTakesANameAndAFavouriteElementThenStartsTheMainTutorial()
	{
		NewPlayer();
		FirstTime first = Build<FirstTime>();
		// A Text is added so that the name errors can be read back from goErrorText.
		first.goErrorText.AddComponent<Text>();
		Host.RunFrames(1);
		Assert.Equal("Hello!", first.txtMessage.text);
		first.ButtonClick_Next();
		Assert.Equal("What's your name?", first.txtMessage.text);
		Assert.True(first.goPlayerNamePanel.activeSelf);

		first.txtPlayerName.text = "Al";
		first.ButtonClick_ConfirmName();
		// Two letters is below the 3 to 15 range.
		Assert.Equal("Please input 3 to 15 alphanumeric characters.", first.goErrorText.GetComponent<Text>().text);
		first.txtPlayerName.text = "Bastard";
		first.ButtonClick_ConfirmName();
		// A name of the right length can still be refused for its content, and neither refusal
		// moves the progress off 1.
		Assert.Equal("Your name is not appropriate. Please try again.", first.goErrorText.GetComponent<Text>().text);
		Assert.Equal(1, TutorialManager.TutorialProgress);
		first.txtPlayerName.text = "Annie";
		first.ButtonClick_ConfirmName();
		Assert.Equal("Annie", UserData.Instance.PlayerName);
		Assert.Equal("What's your favourite element?", first.txtMessage.text);

		// Element button 4 picks Water.
		first.ButtonClick_Element(4);
		Assert.Equal(Element.Water, TutorialManager.favouriteElement);
		Assert.Equal("Fantastic! Your journey begins now!", first.txtMessage.text);
		first.ButtonClick_Next();
		Host.RunFrames(1);
		Assert.Equal("MainMonSceneTutorial", Scene);
		Assert.Equal("dg_tutorial", DungeonManager.GetCurrentDungeonData().dungeonId);

		TutorialMainScene main = OpenMainTutorial();
		Host.RunFrames(1);
		At(TutorialState.TUTORIAL_SHOW_FEED_MESSAGE1);
		Assert.Equal("Welcome, Annie!", main.txtMessage.text);
	}

	[Fact]
	public void MainTutorialFeedsSwipesWaitsEvolvesAndItsRewardSavesTheWholeGame()
	{
		NewPlayer();
		UserData.Instance.PlayerName = "Annie";
		TutorialManager.favouriteElement = Element.Water;
		TutorialMainScene tut = OpenMainTutorial();
		MainMonScene main = tut.GetComponent<MainMonScene>();
		Host.RunFrames(1);
		// Three Next taps reach the feeding step. The first three taps on the monster keep it
		// there, and the fourth moves on to the second feed.
		for (int i = 0; i < 3; i++) tut.ButtonClick_Next();
		At(TutorialState.TUTORIAL_SHOW_FEED_MESSAGE4);
		for (int i = 0; i < 3; i++) Tap(main);
		At(TutorialState.TUTORIAL_SHOW_FEED_MESSAGE4);
		Tap(main);
		At(TutorialState.TUTORIAL_FEED2);
		Host.RunSeconds(0.85f);
		for (int i = 0; i < 3; i++) tut.ButtonClick_Next();

		// Swipe to the second monster, feed it, then wait for its level-up.
		At(TutorialState.TUTORIAL_SWIPE);
		// A horizontal drag of 300 pixels turns the panel to the second monster, and one second
		// later the waiting step is reached.
		Host.Drag(main.activeMonPanel.gameObject, new Vector2(300, 0), Vector2.zero);
		Host.RunSeconds(1);
		At(TutorialState.TUTORIAL_SHOW_WAITING_MESSAGE1);
		tut.ButtonClick_Next();
		Tap(main);
		At(TutorialState.TUTORIAL_WAITING2);
		// After Later(10) the fed second monster has reached level 2.
		Later(10);
		Assert.Equal(2, main.GetActiveMons()[1].Level);
		Host.RunSeconds(0.85f);
		tut.ButtonClick_Next();
		tut.ButtonClick_Next();
		Assert.True(tut.goWorldMap1.activeSelf);
		tut.ButtonClick_Next();
		// The world map button leaves the home tutorial at Tut_Stam, the step that the world map
		// test starts from.
		Build<BottomPanel>().ButtonClick_WorldMap();
		Host.RunFrames(1);
		Assert.Equal("WorldMap", Scene);
		At(TutorialState.Tut_Stam);

		// Back from the lost battle: the second monster is ready to evolve, but lacks the stone.
		tut = BackAt(TutorialState.TUTORIAL_MONSTER_EVOLVE);
		main = tut.GetComponent<MainMonScene>();
		Host.RunSeconds(0.85f);
		Assert.Equal("Hey! Your Tappymon is ready to evolve!", tut.txtMessage.text);
		Assert.True(main.GetActiveMons()[1].CanEvolve());
		for (int i = 0; i < 3; i++) tut.ButtonClick_Next();
		At(TutorialState.TUTORIAL_EVOLVE5);
		Assert.True(tut.goGachapon1.activeSelf);

		// Back from the gachapon with the water stone: evolve into the water monster.
		ItemManager.AddItem(ItemDatabase.GetItemType("es0104"), 1);
		tut = BackAt(TutorialState.TUTORIAL_EVOLVE6);
		main = tut.GetComponent<MainMonScene>();
		Host.RunFrames(2);
		// The panel is expected to open on the second monster, the one that is ready to evolve.
		Assert.Equal(1, main.activeMonPanel.currentIndex);
		tut.ButtonClick_Next();
		Tap(main);
		At(TutorialState.TUTORIAL_EVOLVE_3_1);
		tut.ButtonClick_EvolveElement();
		tut.ButtonClick_Next();
		// With the stone held, the confirm button has to be enabled.
		Assert.True(main.evolveDialog.btnConfirm.interactable);
		main.evolveDialog.ButtonConfirm_Click();
		tut.ButtonClick_Next();
		Host.RunSeconds(0.85f);
		Assert.Equal("Congratulations! Your Tappymon is stronger now!", tut.txtMessage.text);
		Assert.Equal("mt010104", main.GetActiveMons()[1].TypeId);
		for (int i = 0; i < 3; i++) tut.ButtonClick_Next();
		Assert.True(tut.goMonInventory1.activeSelf);

		// Back from the won battle (the inventory tutorial left the artifact on the evolved monster):
		// the end, the reward, and the whole save goes to the server.
		Monster evolved = MonsterManager.Instance.GetActiveMonsters()[1];
		evolved.ArtifactEquipped = (Artifact)ItemDatabase.GetItemType("ar001");
		MonsterManager.Instance.CommitMonster(evolved);
		// Gold is not yet on the server here, and it is expected there only after the tutorial
		// completes.
		Assert.False(Server.Data.ContainsKey(PlayerPrefsManager.KEY_GOLD));
		tut = BackAt(TutorialState.TUTORIAL_SHOW_END_MESSAGE);
		Host.RunFrames(1);
		Assert.Equal("Awesome job back there!", tut.txtMessage.text);
		tut.ButtonClick_Next();
		tut.ButtonClick_Next();
		Assert.True(tut.goTutorialReward.activeSelf);
		int gold = UserData.Instance.Gold, diamond = UserData.Instance.Diamond, food = UserData.Instance.Food;
		// Stamina is emptied first so that the reward's refill to the maximum shows.
		UserData.Instance.Stamina = 0;
		tut.CompleteTutorial();
		Host.RunFrames(1);
		AfterLoading("MainMonScene");
		Assert.True(TutorialManager.TutorialDone());
		Assert.Equal(gold + 3000, UserData.Instance.Gold);
		Assert.Equal(diamond + 5, UserData.Instance.Diamond);
		Assert.Equal(food + 30, UserData.Instance.Food);
		Assert.Equal(UserData.Instance.MaxStamina, UserData.Instance.Stamina);
		// The evolved monster's record is stored under its own id and names its new type and its
		// artifact.
		Assert.Equal((gold + 3000).ToString(), Server.Data[PlayerPrefsManager.KEY_GOLD]);
		Assert.Equal("Annie", Server.Data[PlayerPrefsManager.KEY_PLAYERNAME]);
		Assert.Contains(";mt010104;", Server.Data[evolved.MonsterId]);
		Assert.Contains("ar001", Server.Data[evolved.MonsterId]);

		// Logging in again gives the same game back.
		string[] monsters = MonsterManager.Instance.GetMonsterList().Select(m => m.MonsterId + m.TypeId + m.Level + m.ArtifactEquipped?.id).ToArray();
		Restart();
		OpenTitle();
		Host.Click(LoginUI.StartBtn.gameObject);
		Host.RunFrames(1);
		AfterLoading("MainMonScene");
		Assert.Equal(gold + 3000, UserData.Instance.Gold);
		Assert.Equal(food + 30, UserData.Instance.Food);
		Assert.Equal(monsters, MonsterManager.Instance.GetMonsterList().Select(m => m.MonsterId + m.TypeId + m.Level + m.ArtifactEquipped?.id));
	}

	[Fact]
	public void BattleTutorialIsLostFirstThenTheSecondReturnsOnAWinAndRestartsOnALoss()
	{
		NewPlayer();
		DungeonManager.SetCurrentDungeon("dg_tutorial");
		From(TutorialState.TUTORIAL_SHOW_INTRO_MESSAGE);
		TutorialBattle tut = OpenBattleTutorial();
		BattleScene battle = tut.GetComponent<BattleScene>();
		Host.RunFrames(1);
		Assert.Equal("Look out! It's the enemy!", tut.txtTutorialMessage.text);
		// The battle is paused while the tutorial message shows.
		Assert.Equal(0f, Time.timeScale);
		// The pointing hand pulses while the battle is paused.
		var hand = tut.goTutorialDialog.AddComponent<TutorialTapAnimation>();
		// The hand's scale is 1.3 at 0.5 s and 0.9 at 1 s, so its pulse keeps running while
		// timeScale is 0.
		Host.RunSeconds(0.5f);
		Assert.Equal(1.3f, hand.transform.localScale.x, 2);
		Host.RunSeconds(0.5f);
		Assert.Equal(0.9f, hand.transform.localScale.x, 2);
		tut.ButtonClick_Next();
		tut.ButtonClick_Next();

		// The opponent's attacks bring the first monster to half health; swap to the second.
		At(TutorialState.TUTORIAL_ATTACK1);
		// Ten seconds of opponent attacks bring the tutorial to the swap message.
		Host.RunSeconds(10);
		At(TutorialState.TUTORIAL_SHOW_SWAP_MESSAGE);
		tut.ButtonClick_Next();
		battle.SelectMonster(1);
		tut.ButtonClick_Next();
		TapOpponent(battle, TutorialState.TUTORIAL_SHOW_MONSTER_SPECIAL_MESSAGE);
		tut.ButtonClick_Next();
		tut.ButtonClick_Next();
		At(TutorialState.TUTORIAL_SKILL);
		battle.SkillClick();
		tut.ButtonClick_Next();
		Host.RunSeconds(0.6f);
		tut.ButtonClick_Next();
		TapOpponent(battle, TutorialState.TUTORIAL_SHOW_ATTACK_MESSAGE3);
		tut.ButtonClick_Next();

		// The boss is too strong: every monster falls, and the tutorial goes back home.
		At(TutorialState.TUTORIAL_ATTACK5);
		// Up to 60 taps, half a second apart (about 30 s), while the step stays at ATTACK5. The
		// run must end at the lost step with every monster dead.
		for (int i = 0; i < 60 && TutorialManager.TutorialProgress == (int)TutorialState.TUTORIAL_ATTACK5; i++)
		{
			battle.OpponentMonsterClick();
			Host.RunSeconds(0.5f);
		}
		At(TutorialState.TUTORIAL_SHOW_BATTLE_LOST);
		Assert.All(battle.GetMyMonsters(), m => Assert.True(m.IsDead));
		Assert.Equal("Don't give up yet. It's time to get stronger!", tut.txtTutorialMessage.text);
		tut.ButtonClick_Next();
		// About 2.1 s after Next, the progress moves to the evolve step and the home tutorial
		// loads.
		Host.RunSeconds(2.1f);
		At(TutorialState.TUTORIAL_MONSTER_EVOLVE);
		AfterLoading("MainMonSceneTutorial");

		// The second battle lost starts again.
		From(TutorialState.TUTORIAL_ATTACK5_2);
		tut = OpenBattleTutorial();
		// After 45 s, the second battle without the evolved monster has been lost, and the battle
		// scene loads again with the step unchanged.
		Host.RunSeconds(45);
		At(TutorialState.TUTORIAL_ATTACK5_2);
		AfterLoading("BattleSceneTutorial");

		// With the evolved monster in front it is won, and the tutorial goes home for its end.
		Monster front = MonsterManager.Instance.GetActiveMonsters()[0];
		// Evolving the front monster to mt010104 and committing it is what lets this battle be
		// won.
		front.Evolve(MonsterDatabase.GetMonsterType("mt010104"));
		MonsterManager.Instance.CommitMonster(front);
		tut = OpenBattleTutorial();
		battle = tut.GetComponent<BattleScene>();
		Host.RunFrames(1);
		// Up to 300 taps. All three opponents fall and the front monster survives.
		TapOpponent(battle, TutorialState.TUTORIAL_SHOW_BATTLE_WIN, 300);
		Assert.Equal(3, battle.GetMonKilled());
		Assert.False(battle.GetMyMonsters()[0].IsDead);
		Assert.Equal("Amazing! You defeated the boss!", tut.txtTutorialMessage.text);
		tut.ButtonClick_Next();
		Host.RunSeconds(2.1f);
		At(TutorialState.TUTORIAL_SHOW_END_MESSAGE);
		AfterLoading("MainMonSceneTutorial");
	}

	[Fact]
	public void GachaponTutorialGivesTheFavouriteElementsStoneForFree()
	{
		NewPlayer();
		// With Earth as the favourite, the free spin has to give the Earth stone, es0103.
		TutorialManager.favouriteElement = Element.Earth;
		From(TutorialState.TUTORIAL_SHOW_GACHAPON_MESSAGE1);
		Gachapon gachapon = Build<Gachapon>();
		TutorialGachapon tut = Build<TutorialGachapon>(null, gachapon.gameObject);
		Host.RunFrames(1);
		Assert.Equal("Welcome! Let's try your luck!", tut.txtMessage.text);
		tut.ButtonClick_Next();
		Assert.True(tut.goPlayTutorial.activeSelf);
		int gold = UserData.Instance.Gold;
		gachapon.ButtonClick_GachaponGold();
		// The gold spin costs nothing here: the gold after the spin equals the gold before it.
		tut.ButtonClick_Next();
		Host.RunSeconds(0.9f);
		Assert.Equal("It's your favourite element!", tut.txtMessage.text);
		Assert.Equal("Earth Stone", gachapon.resultDialog.txtItemName.text);
		Assert.Equal(1, Amount("es0103"));
		Assert.Equal(gold, UserData.Instance.Gold);
		tut.ButtonClick_Next();
		Assert.True(tut.goCloseResult.activeSelf);
		gachapon.resultDialog.ButtonClick_Close_Tutorial();
		tut.ButtonClick_Next();
		At(TutorialState.TUTORIAL_EVOLVE6);
		// The stone won is not yet on the server while the tutorial runs.
		Assert.False(Server.Data.ContainsKey(PlayerPrefsManager.KEY_MATLIST));
	}

	[Fact]
	public void WorldMapTutorialTellsOfStaminaAndElementsAndEntersTheTutorialDungeon()
	{
		NewPlayer();
		From(TutorialState.Tut_Stam);
		TutorialWorldMap map = Build<TutorialWorldMap>();
		DungeonTutorial dungeon = Build<DungeonTutorial>(null, map.gameObject);
		Host.RunFrames(1);
		Assert.Equal("Each stage costs one stamina per entry.", map.txtMessage.text);
		Assert.True(map.goStaminaMessage.activeSelf);
		map.ButtonClick_Next();
		map.ButtonClick_Next();
		Assert.True(map.goChooseStageTutorial1.activeSelf);
		int stamina = UserData.Instance.Stamina;
		// Entering the tutorial dungeon costs one stamina and marks each party monster as used
		// once.
		dungeon.OnButtonBattleClick("dg_tutorial");
		map.ButtonClick_Next();
		Host.RunFrames(1);
		Assert.Equal("BattleSceneTutorial", Scene);
		At(TutorialState.TUTORIAL_SHOW_INTRO_MESSAGE);
		Assert.Equal(stamina - 1, UserData.Instance.Stamina);
		Assert.All(MonsterManager.Instance.GetActiveMonsters(), m => Assert.Equal(1, m.UseCount));

		// Back from the inventory: the element chart, then the second battle; without stamina it stays.
		From(TutorialState.Tut_PostDebut_0);
		Canvas();
		map = Build<TutorialWorldMap>();
		dungeon = Build<DungeonTutorial>(null, map.gameObject);
		Host.RunFrames(1);
		Assert.Equal("One last thing!", map.txtMessage.text);
		map.ButtonClick_Next();
		Assert.True(map.goElementChart.activeSelf);
		map.ButtonClick_Next();
		map.ButtonClick_Next();
		Assert.True(map.goChooseStageTutorial2.activeSelf);
		// With no stamina the entry is refused with a dialog. After Answer and one stamina it goes
		// through and leaves 0.
		UserData.Instance.Stamina = 0;
		dungeon.OnButtonBattleClick("dg_tutorial");
		Assert.Equal("Insufficient stamina to enter dungeon.", Dialog.messageText.text);
		Answer();
		UserData.Instance.Stamina = 1;
		dungeon.OnButtonBattleClick("dg_tutorial");
		map.ButtonClick_Next();
		Host.RunFrames(1);
		Assert.Equal("BattleSceneTutorial", Scene);
		At(TutorialState.TUTORIAL_ATTACK5_2);
		Assert.Equal(0, UserData.Instance.Stamina);
	}

	[Fact]
	public void MonsterInventoryTutorialPutsTheMonsterInFrontAndEquipsTheTutorialArtifact()
	{
		NewPlayer();
		From(TutorialState.Inventory_Party_0);
		// The tutorial is given ar001 as the item it hands out, and it is built on the inventory's
		// object.
		TutorialMonsterInventory tut = Build<TutorialMonsterInventory>(t => t.tutorialItem = ItemDatabase.GetItemType("ar001"), OpenMonsterInventory().gameObject);
		MonsterInventoryManager inventory = tut.GetComponent<MonsterInventoryManager>();
		var info = (MonsterInfo)Get(inventory, "monsterInfo");
		Host.RunFrames(1);
		Assert.Equal("Here, you can assign Tappymons battle positions!", tut.txtMessage.text);
		tut.ButtonClick_Next();
		tut.ButtonClick_Next();
		At(TutorialState.Inventory_Party_2);
		Monster second = MonsterManager.Instance.GetActiveMonsters()[1];
		// Dragging container 1 moves the second party monster to the front slot, and that slot
		// then holds the very same Monster object.
		Host.Drag(inventory.GetContainerByNumber(1), Vector2.zero, new Vector2(300, 500));
		Host.RunFrames(1);
		At(TutorialState.Inventory_Party_3);
		Assert.Same(second, MonsterManager.Instance.GetActiveMonsters()[0]);
		tut.ButtonClick_Next();
		tut.ButtonClick_Next();

		// The tutorial artifact is given, the monster's page opens, and the artifact is equipped.
		At(TutorialState.Inventory_Equip_0);
		// The tutorial's artifact is in the bag once the equip steps begin.
		Assert.Equal(1, Amount("ar001"));
		// Tapping the container opens the monster's page, and 1.2 s later the equip step is
		// reached.
		Host.Click(inventory.GetContainerByNumber(1));
		Host.RunSeconds(1.2f);
		At(TutorialState.Inventory_Equip_E1);
		tut.ButtonClick_Next();
		// Each click or selection below is followed by Next, stepping through the equip button,
		// choosing the item, equipping it and closing the page.
		Host.Click(((Button)Get(info, "info_itemEquipBtn")).gameObject);
		tut.ButtonClick_Next();
		tut.ButtonClick_Next();
		info.SelectItem_Tutorial();
		tut.ButtonClick_Next();
		Host.Click(((Button)Get(info, "equip_equipBtn")).gameObject);
		tut.ButtonClick_Next();
		// The artifact ends up on second, the monster that is now in front.
		Assert.Equal("ar001", second.ArtifactEquipped.id);
		Host.Click(((Button)Get(info, "info_closeBtn")).gameObject);
		tut.ButtonClick_Next();
		Assert.Equal("Awesome! Now you are ready for battle!", tut.txtMessage.text);
		tut.ButtonClick_Next();
		Assert.True(tut.goWorldMap.activeSelf);
		tut.ButtonClick_Next();
		Build<BottomPanel>().ButtonClick_WorldMap();
		Host.RunFrames(1);
		Assert.Equal("WorldMap", Scene);
		At(TutorialState.Tut_PostDebut_0);
	}
}
