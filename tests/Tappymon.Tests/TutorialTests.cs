using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameSparks.StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs T1–T4: the first-time questions and the tutorial over the home, battle, gachapon, map and inventory scenes.
public class TutorialTests : GameTest
{
	// Fills the empty object references of a new component, and of the components made for them, as a scene holds them;
	// an array or list of components gets three.
	private static void Fill(Component c, int depth = 3)
	{
		for (Type type = c.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.GetValue(c) != null || (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))) continue;
				Type t = f.FieldType;
				Type element = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
				if (element != null && (element == typeof(GameObject) || typeof(Component).IsAssignableFrom(element)))
				{
					var list = Enumerable.Range(0, 3).Select(i => Make(c, f.Name + i, element, depth)).ToList();
					if (t.IsArray) { Array a = Array.CreateInstance(element, 3); for (int i = 0; i < 3; i++) a.SetValue(list[i], i); f.SetValue(c, a); }
					else { var l = (System.Collections.IList)Activator.CreateInstance(t); foreach (object o in list) l.Add(o); f.SetValue(c, l); }
				}
				else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) f.SetValue(c, Make(c, f.Name, t, depth));
			}
		}
	}

	private static object Make(Component parent, string name, Type type, int depth)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		if (type == typeof(GameObject)) { child.AddComponent<Text>(); return child; }
		Component made = child.GetComponent(type) ?? child.AddComponent(type);
		if (depth > 0 && made is MonoBehaviour && made.GetType().Assembly == typeof(TitleScene).Assembly) Fill(made, depth - 1);
		return made;
	}

	private static T Open<T>(GameObject go = null, Action<T> setup = null) where T : MonoBehaviour
	{
		go = go ?? new GameObject(typeof(T).Name);
		go.SetActive(false);
		T script = go.AddComponent<T>();
		if (setup != null) setup(script);
		Fill(script);
		go.SetActive(true);
		return script;
	}

	private static GameObject Child(GameObject parent, string path, params Type[] components)
	{
		Transform t = parent.transform;
		foreach (string name in path.Split('/'))
		{
			Transform next = t.Find(name);
			if (next == null) { next = new GameObject(name).transform; next.SetParent(t, false); }
			t = next;
		}
		foreach (Type c in components) t.gameObject.AddComponent(c);
		return t.gameObject;
	}

	// MainMonSceneTutorial: the home screen with the tutorial's overlays on the same object.
	private static TutorialMainScene OpenMainTutorial()
	{
		MainMonScene main = Open<MainMonScene>(null, m =>
		{
			Fill(m);
			ActiveMonPanel panel = m.activeMonPanel;
			for (int i = 0; i < 3; i++)
			{
				panel.rotateList[i].SetParent(panel.axis, false);
				double a = i * 2 * Math.PI / 3;
				panel.rotateList[i].localPosition = new Vector3(300 * (float)Math.Sin(a), 0, -300 * (float)Math.Cos(a));
			}
			EvolveDialog evolve = m.evolveDialog;
			Child(evolve.elementToggle, "Selection/Icon", typeof(Image));
			Child(evolve.elementToggle, "Selection/silhouette", typeof(Image));
			evolve.elementToggle.AddComponent<ToggleExt>();
			Child(evolve.goMaterialReq, "RarityFrame/BlackFrame/MaterialFrame/Image", typeof(Image));
			Child(evolve.goMaterialReq, "RarityFrame").AddComponent<Image>();
			Child(evolve.goMaterialReq, "Amount/Text").AddComponent<Text>();
		});
		return Open<TutorialMainScene>(main.gameObject, t =>
		{
			t.activeMonPanel = main.activeMonPanel;
			t.goEvolveDialog = main.evolveDialog.gameObject;
			t.goEvolveElementGroup = main.evolveDialog.elementContainer.gameObject;
		});
	}

	// BattleSceneTutorial: the battle with the tutorial's overlays on the same object.
	private static TutorialBattle OpenBattleTutorial()
	{
		BattleScene battle = Open<BattleScene>(null, b =>
		{
			Fill(b);
			foreach (BattleSlot slot in b.slotList) slot.monsterContainer.gameObject.AddComponent<ShakeObject>();
			b.opponentSlot.gameObject.AddComponent<ShakeObject>();
			b.dungeonInfoPanel.node.AddComponent<Toggle>();
			b.imagePrefab.AddComponent<Image>();
			b.antiElementAnim.gameObject.AddComponent<Animator>();
		});
		return Open<TutorialBattle>(battle.gameObject, t => t.powerBar = battle.powerBar);
	}

	// MonsterInventory: the monster list, the party, the info page (moved in by its UISystem) and the tutorial's overlays.
	private static TutorialMonsterInventory OpenInventoryTutorial()
	{
		MonsterInventoryManager inventory = Open<MonsterInventoryManager>(new GameObject("Canvas", typeof(Canvas)), m =>
		{
			var ui = m.gameObject.AddComponent<UISystemController>();
			Fill(m);
			var info = (MonsterInfo)Get(m, "monsterInfo");
			ui.allUI.Add(new TempUISystem("InfoState", info.gameObject.AddComponent<UISystemView>(), LeanTweenType.linear) { isSlide = true });
			Child(m.gameObject, "FirstMember", typeof(Image)).GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
		});
		return Open<TutorialMonsterInventory>(inventory.gameObject, t => t.tutorialItem = ItemDatabase.GetItemType("ar001"));
	}

	private static void At(TutorialState state)
	{
		Assert.Equal(state, (TutorialState)TutorialManager.TutorialProgress);
	}

	// A tap on the front monster of the home screen.
	private static void Tap(ActiveMonPanel panel)
	{
		Host.PointerDown(panel.gameObject, Vector2.zero);
		Host.PointerUp(panel.gameObject, Vector2.zero);
		Host.RunFrames(1);
	}

	// The scene that LoadSceneManager sends through LoadingScene comes 2 s later.
	private static void AfterLoading(string scene)
	{
		Assert.Equal("LoadingScene", Scene);
		Build<LoadingScene>();
		Host.RunSeconds(2.1f);
		Assert.Equal(scene, Scene);
	}

	private static void TapOpponent(BattleScene battle, TutorialState until, int times = 100)
	{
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
		NewGuest();
		FirstTime first = Build<FirstTime>();
		first.goErrorText.AddComponent<Text>();
		Host.RunFrames(1);
		Assert.Equal("Hello!", first.txtMessage.text);
		first.ButtonClick_Next();
		Assert.Equal("What's your name?", first.txtMessage.text);
		Assert.True(first.goPlayerNamePanel.activeSelf);

		first.txtPlayerName.text = "Al";
		first.ButtonClick_ConfirmName();
		Assert.Equal("Please input 3 to 15 alphanumeric characters.", first.goErrorText.GetComponent<Text>().text);
		first.txtPlayerName.text = "Bastard";
		first.ButtonClick_ConfirmName();
		Assert.Equal("Your name is not appropriate. Please try again.", first.goErrorText.GetComponent<Text>().text);
		Assert.Equal(1, TutorialManager.TutorialProgress);
		first.txtPlayerName.text = "Annie";
		first.ButtonClick_ConfirmName();
		Assert.Equal("Annie", UserData.Instance.PlayerName);
		Assert.Equal("What's your favourite element?", first.txtMessage.text);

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
		NewGuest();
		UserData.Instance.PlayerName = "Annie";
		TutorialManager.favouriteElement = Element.Water;
		TutorialMainScene tut = OpenMainTutorial();
		MainMonScene main = tut.GetComponent<MainMonScene>();
		Host.RunFrames(1);
		for (int i = 0; i < 3; i++) tut.ButtonClick_Next();
		At(TutorialState.TUTORIAL_SHOW_FEED_MESSAGE4);
		int food = UserData.Instance.Food;
		for (int i = 0; i < 3; i++) Tap(main.activeMonPanel);
		At(TutorialState.TUTORIAL_SHOW_FEED_MESSAGE4);
		Tap(main.activeMonPanel);
		At(TutorialState.TUTORIAL_FEED2);
		Assert.Equal(2, main.GetActiveMons()[0].Level);
		Assert.Equal(food - 4, UserData.Instance.Food);
		Host.RunSeconds(0.85f);
		for (int i = 0; i < 3; i++) tut.ButtonClick_Next();

		// Swipe to the second monster, feed it, then wait for its level-up.
		At(TutorialState.TUTORIAL_SWIPE);
		Host.Drag(main.activeMonPanel.gameObject, new Vector2(300, 0), Vector2.zero);
		Host.RunSeconds(1);
		Assert.Equal(1, main.activeMonPanel.currentIndex);
		At(TutorialState.TUTORIAL_SHOW_WAITING_MESSAGE1);
		tut.ButtonClick_Next();
		Tap(main.activeMonPanel);
		At(TutorialState.TUTORIAL_WAITING2);
		GameSparksServer.Clock = () => DateTime.UtcNow.AddSeconds(10);
		ServerTimeCache.LoadServerTime();
		Host.RunFrames(1);
		Assert.Equal(2, main.GetActiveMons()[1].Level);
		Host.RunSeconds(0.85f);
		tut.ButtonClick_Next();
		tut.ButtonClick_Next();
		Assert.True(tut.goWorldMap1.activeSelf);
		tut.ButtonClick_Next();
		Build<BottomPanel>().ButtonClick_WorldMap();
		Host.RunFrames(1);
		Assert.Equal("WorldMap", Scene);
		At(TutorialState.Tut_Stam);

		// Back from the lost battle: the second monster is ready to evolve, but lacks the stone.
		TutorialManager.TutorialProgress = (int)TutorialState.TUTORIAL_MONSTER_EVOLVE;
		Application.LoadLevel("MainMonSceneTutorial");
		Host.RunFrames(1);
		tut = OpenMainTutorial();
		main = tut.GetComponent<MainMonScene>();
		Host.RunSeconds(0.85f);
		Assert.Equal("Hey! Your Tappymon is ready to evolve!", tut.txtMessage.text);
		Assert.True(main.GetActiveMons()[1].CanEvolve());
		for (int i = 0; i < 3; i++) tut.ButtonClick_Next();
		At(TutorialState.TUTORIAL_EVOLVE5);
		Assert.True(tut.goGachapon1.activeSelf);

		// Back from the gachapon with the water stone: evolve into the water monster.
		ItemManager.AddItem(ItemDatabase.GetItemType("es0104"), 1);
		TutorialManager.TutorialProgress = (int)TutorialState.TUTORIAL_EVOLVE6;
		Application.LoadLevel("MainMonSceneTutorial");
		Host.RunFrames(1);
		tut = OpenMainTutorial();
		main = tut.GetComponent<MainMonScene>();
		Host.RunFrames(2);
		Assert.Equal(1, main.activeMonPanel.currentIndex);
		tut.ButtonClick_Next();
		Tap(main.activeMonPanel);
		At(TutorialState.TUTORIAL_EVOLVE_3_1);
		tut.ButtonClick_EvolveElement();
		tut.ButtonClick_Next();
		Assert.True(main.evolveDialog.btnConfirm.interactable);
		main.evolveDialog.ButtonConfirm_Click();
		tut.ButtonClick_Next();
		Host.RunSeconds(0.85f);
		Assert.Equal("Congratulations! Your Tappymon is stronger now!", tut.txtMessage.text);
		Assert.Equal("mt010104", main.GetActiveMons()[1].TypeId);
		Assert.Null(ItemManager.GetItem(ItemDatabase.GetItemType("es0104")));
		for (int i = 0; i < 3; i++) tut.ButtonClick_Next();
		Assert.True(tut.goMonInventory1.activeSelf);

		// Back from the won battle (the inventory tutorial left the artifact on the evolved monster):
		// the end, the reward, and the whole save goes to the server.
		Monster evolved = MonsterManager.Instance.GetActiveMonsters()[1];
		evolved.ArtifactEquipped = (Artifact)ItemDatabase.GetItemType("ar001");
		MonsterManager.Instance.CommitMonster(evolved);
		Player player = GameSparksServer.FindPlayerByDevice(GameSparksServer.DeviceId);
		Assert.False(player.Data.ContainsKey(PlayerPrefsManager.KEY_GOLD));
		TutorialManager.TutorialProgress = (int)TutorialState.TUTORIAL_SHOW_END_MESSAGE;
		Application.LoadLevel("MainMonSceneTutorial");
		Host.RunFrames(1);
		tut = OpenMainTutorial();
		Host.RunFrames(1);
		Assert.Equal("Awesome job back there!", tut.txtMessage.text);
		tut.ButtonClick_Next();
		tut.ButtonClick_Next();
		Assert.True(tut.goTutorialReward.activeSelf);
		int gold = UserData.Instance.Gold, diamond = UserData.Instance.Diamond;
		food = UserData.Instance.Food;
		UserData.Instance.Stamina = 0;
		tut.CompleteTutorial();
		Host.RunFrames(1);
		AfterLoading("MainMonScene");
		Assert.True(TutorialManager.TutorialDone());
		Assert.Equal(gold + 3000, UserData.Instance.Gold);
		Assert.Equal(diamond + 5, UserData.Instance.Diamond);
		Assert.Equal(food + 30, UserData.Instance.Food);
		Assert.Equal(UserData.Instance.MaxStamina, UserData.Instance.Stamina);
		Assert.Equal((gold + 3000).ToString(), player.Data[PlayerPrefsManager.KEY_GOLD]);
		Assert.Equal("Annie", player.Data[PlayerPrefsManager.KEY_PLAYERNAME]);
		Assert.Contains(";mt010104;", player.Data[evolved.MonsterId]);
		Assert.Contains("ar001", player.Data[evolved.MonsterId]);

		// Logging in again gives the same game back.
		string[] monsters = MonsterManager.Instance.GetMonsterList().Select(m => m.MonsterId + m.TypeId + m.Level + m.ArtifactEquipped?.id).ToArray();
		Restart();
		OpenTitle();
		Host.Click(LoginUI.StartBtn.gameObject);
		Host.RunFrames(1);
		AfterLoading("MainMonScene");
		Assert.Equal(gold + 3000, UserData.Instance.Gold);
		Assert.Equal(food + 30, UserData.Instance.Food);
		Assert.Equal(diamond + 5, UserData.Instance.Diamond);
		Assert.Equal(monsters, MonsterManager.Instance.GetMonsterList().Select(m => m.MonsterId + m.TypeId + m.Level + m.ArtifactEquipped?.id));
		Assert.Equal("mt010104", MonsterManager.Instance.GetActiveMonsters()[1].TypeId);
		Assert.Equal("ar001", MonsterManager.Instance.GetActiveMonsters()[1].ArtifactEquipped.id);
	}

	[Fact]
	public void BattleTutorialIsLostFirstThenTheSecondReturnsOnAWinAndRestartsOnALoss()
	{
		NewGuest();
		DungeonManager.SetCurrentDungeon("dg_tutorial");
		TutorialManager.TutorialProgress = (int)TutorialState.TUTORIAL_SHOW_INTRO_MESSAGE;
		TutorialBattle tut = OpenBattleTutorial();
		BattleScene battle = tut.GetComponent<BattleScene>();
		Host.RunFrames(1);
		Assert.Equal("Look out! It's the enemy!", tut.txtTutorialMessage.text);
		Assert.Equal(0f, Time.timeScale);
		// The pointing hand pulses while the battle is paused.
		var hand = tut.goTutorialDialog.AddComponent<TutorialTapAnimation>();
		Host.RunSeconds(0.5f);
		Assert.Equal(1.3f, hand.transform.localScale.x, 2);
		Host.RunSeconds(0.5f);
		Assert.Equal(0.9f, hand.transform.localScale.x, 2);
		tut.ButtonClick_Next();
		tut.ButtonClick_Next();

		// The opponent's attacks bring the first monster to half health; swap to the second.
		At(TutorialState.TUTORIAL_ATTACK1);
		Host.RunSeconds(10);
		At(TutorialState.TUTORIAL_SHOW_SWAP_MESSAGE);
		tut.ButtonClick_Next();
		battle.SelectMonster(1);
		tut.ButtonClick_Next();
		Assert.Same(battle.GetMyMonsters()[1], battle.GetMyMon());
		TapOpponent(battle, TutorialState.TUTORIAL_SHOW_MONSTER_SPECIAL_MESSAGE);
		tut.ButtonClick_Next();
		tut.ButtonClick_Next();
		At(TutorialState.TUTORIAL_SKILL);
		battle.SkillClick();
		tut.ButtonClick_Next();
		Host.RunSeconds(0.6f);
		tut.ButtonClick_Next();
		TapOpponent(battle, TutorialState.TUTORIAL_SHOW_ATTACK_MESSAGE3);
		Assert.Equal(2, battle.GetMonKilled());
		tut.ButtonClick_Next();

		// The boss is too strong: every monster falls, and the tutorial goes back home.
		At(TutorialState.TUTORIAL_ATTACK5);
		for (int i = 0; i < 60 && TutorialManager.TutorialProgress == (int)TutorialState.TUTORIAL_ATTACK5; i++)
		{
			battle.OpponentMonsterClick();
			Host.RunSeconds(0.5f);
		}
		At(TutorialState.TUTORIAL_SHOW_BATTLE_LOST);
		Assert.All(battle.GetMyMonsters(), m => Assert.True(m.IsDead));
		Assert.Equal("Don't give up yet. It's time to get stronger!", tut.txtTutorialMessage.text);
		tut.ButtonClick_Next();
		Host.RunSeconds(2.1f);
		At(TutorialState.TUTORIAL_MONSTER_EVOLVE);
		AfterLoading("MainMonSceneTutorial");

		// The second battle lost starts again.
		TutorialManager.TutorialProgress = (int)TutorialState.TUTORIAL_ATTACK5_2;
		tut = OpenBattleTutorial();
		Host.RunSeconds(45);
		At(TutorialState.TUTORIAL_ATTACK5_2);
		AfterLoading("BattleSceneTutorial");

		// With the evolved monster in front it is won, and the tutorial goes home for its end.
		Monster front = MonsterManager.Instance.GetActiveMonsters()[0];
		front.Evolve(MonsterDatabase.GetMonsterType("mt010104"));
		MonsterManager.Instance.CommitMonster(front);
		tut = OpenBattleTutorial();
		battle = tut.GetComponent<BattleScene>();
		Host.RunFrames(1);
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
		NewGuest();
		TutorialManager.favouriteElement = Element.Earth;
		TutorialManager.TutorialProgress = (int)TutorialState.TUTORIAL_SHOW_GACHAPON_MESSAGE1;
		Gachapon gachapon = Open<Gachapon>();
		TutorialGachapon tut = Open<TutorialGachapon>(gachapon.gameObject);
		Host.RunFrames(1);
		Assert.Equal("Welcome! Let's try your luck!", tut.txtMessage.text);
		tut.ButtonClick_Next();
		Assert.True(tut.goPlayTutorial.activeSelf);
		int gold = UserData.Instance.Gold;
		gachapon.ButtonClick_GachaponGold();
		tut.ButtonClick_Next();
		Host.RunSeconds(0.9f);
		Assert.Equal("It's your favourite element!", tut.txtMessage.text);
		Assert.Equal("Earth Stone", gachapon.resultDialog.txtItemName.text);
		Assert.Equal(1, ItemManager.GetItem(ItemDatabase.GetItemType("es0103")).amount);
		Assert.Equal(gold, UserData.Instance.Gold);
		tut.ButtonClick_Next();
		Assert.True(tut.goCloseResult.activeSelf);
		gachapon.resultDialog.ButtonClick_Close_Tutorial();
		tut.ButtonClick_Next();
		At(TutorialState.TUTORIAL_EVOLVE6);
		Assert.False(GameSparksServer.FindPlayerByDevice(GameSparksServer.DeviceId).Data.ContainsKey(PlayerPrefsManager.KEY_MATLIST));
	}

	[Fact]
	public void WorldMapTutorialTellsOfStaminaAndElementsAndEntersTheTutorialDungeon()
	{
		NewGuest();
		TutorialManager.TutorialProgress = (int)TutorialState.Tut_Stam;
		TutorialWorldMap map = Open<TutorialWorldMap>();
		DungeonTutorial dungeon = Open<DungeonTutorial>(map.gameObject);
		Host.RunFrames(1);
		Assert.Equal("Each stage costs one stamina per entry.", map.txtMessage.text);
		Assert.True(map.goStaminaMessage.activeSelf);
		map.ButtonClick_Next();
		map.ButtonClick_Next();
		Assert.True(map.goChooseStageTutorial1.activeSelf);
		int stamina = UserData.Instance.Stamina;
		dungeon.OnButtonBattleClick("dg_tutorial");
		map.ButtonClick_Next();
		Host.RunFrames(1);
		Assert.Equal("BattleSceneTutorial", Scene);
		At(TutorialState.TUTORIAL_SHOW_INTRO_MESSAGE);
		Assert.Equal(stamina - 1, UserData.Instance.Stamina);
		Assert.All(MonsterManager.Instance.GetActiveMonsters(), m => Assert.Equal(1, m.UseCount));

		// Back from the inventory: the element chart, then the second battle; without stamina it stays.
		TutorialManager.TutorialProgress = (int)TutorialState.Tut_PostDebut_0;
		map = Open<TutorialWorldMap>(new GameObject("Canvas"));
		dungeon = Open<DungeonTutorial>(map.gameObject);
		Host.RunFrames(1);
		Assert.Equal("One last thing!", map.txtMessage.text);
		map.ButtonClick_Next();
		Assert.True(map.goElementChart.activeSelf);
		map.ButtonClick_Next();
		map.ButtonClick_Next();
		Assert.True(map.goChooseStageTutorial2.activeSelf);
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
		NewGuest();
		TutorialManager.TutorialProgress = (int)TutorialState.Inventory_Party_0;
		TutorialMonsterInventory tut = OpenInventoryTutorial();
		MonsterInventoryManager inventory = tut.GetComponent<MonsterInventoryManager>();
		var info = (MonsterInfo)Get(inventory, "monsterInfo");
		Host.RunFrames(1);
		Assert.Equal("Here, you can assign Tappymons battle positions!", tut.txtMessage.text);
		tut.ButtonClick_Next();
		tut.ButtonClick_Next();
		At(TutorialState.Inventory_Party_2);
		Monster second = MonsterManager.Instance.GetActiveMonsters()[1];
		Host.Drag(inventory.GetContainerByNumber(1), new Vector2(500, 500), Vector2.zero);
		Host.RunFrames(1);
		At(TutorialState.Inventory_Party_3);
		Assert.Same(second, MonsterManager.Instance.GetActiveMonsters()[0]);
		tut.ButtonClick_Next();
		tut.ButtonClick_Next();

		// The tutorial artifact is given, the monster's page opens, and the artifact is equipped.
		At(TutorialState.Inventory_Equip_0);
		Assert.Equal(1, ItemManager.GetItem(tut.tutorialItem).amount);
		Host.Click(inventory.GetContainerByNumber(1));
		Host.RunSeconds(1.2f);
		At(TutorialState.Inventory_Equip_E1);
		tut.ButtonClick_Next();
		Host.Click(((Button)Get(info, "info_itemEquipBtn")).gameObject);
		tut.ButtonClick_Next();
		tut.ButtonClick_Next();
		info.SelectItem_Tutorial();
		tut.ButtonClick_Next();
		Host.Click(((Button)Get(info, "equip_equipBtn")).gameObject);
		tut.ButtonClick_Next();
		Assert.Equal("ar001", second.ArtifactEquipped.id);
		Assert.Null(ItemManager.GetItem(tut.tutorialItem));
		Assert.Equal("+ 30", ((Text)Get(info, "info_myHpBonus")).text);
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
