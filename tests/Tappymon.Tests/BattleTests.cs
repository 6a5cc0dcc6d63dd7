/*
 * Tests for the world map, dungeon entry, the battle scene, the victory and defeat results, and
 * the battle rules. Each test starts from GameTest's clean state and moves the game forward with
 * Host.RunSeconds and Host.RunFrames, so most asserted numbers depend on the order of calls and
 * waits. The helpers build scenes with Build, write the unlocked dungeons through
 * PlayerPrefsManager, and read private battle fields (oppMon, oppAi, myPower) by reflection
 * through Get. Fight, Cast and OpponentCasts reinitialise monsters with fixed stats and copied
 * skills, so damage and status effects come out exact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs W1–W4: the world map, entering a dungeon, the battle, the results; and the battle's rules.
public class BattleTests : GameTest
{
	/// <summary>
	/// Builds the world map on the Canvas, with a GridLayoutGroup added to mapContainer before the
	/// map wakes. Dungeon ids are numbered across all pages in order, so node i of the flattened
	/// page list gets "dg_" plus i+1 padded to four digits. For example, the first node is dg_0001
	/// and the third is dg_0003. The tests' dungeon ids rely on this order.
	/// </summary>
	private static WorldMap OpenMap()
	{
		Canvas();
		WorldMap map = Build<WorldMap>(m =>
		{
			m.mapContainer.AddComponent<GridLayoutGroup>();
			int n = 1;
			foreach (DungeonNode node in m.mapList.SelectMany(page => page.dungeonList)) node.dungeonId = "dg_" + (n++).ToString("0000");
		});
		// One frame passes so the map's first-frame work is done before the caller reads it.
		Host.RunFrames(1);
		return map;
	}

	/// <summary>
	/// Each argument is "id:rating". For example, "dg_0002:0" becomes DungeonUnlock("dg_0002", 0).
	/// An argument without a colon throws at index 1, and a rating that is not a whole number makes
	/// int.Parse throw.
	/// </summary>
	private static void Unlocked(params string[] ratings)
	{
		PlayerPrefsManager.SetUnlockedDungeonList(ratings.Select(r => new DungeonUnlock(r.Split(':')[0], int.Parse(r.Split(':')[1]))).ToList());
		// The refresh makes DungeonManager read the list just written, not one it loaded earlier.
		DungeonManager.DungeonManagerRefresh();
	}

	private static string UnlockedList()
	{
		// Writes the unlocked list in the same space-separated "id:rating" form that Unlocked
		// takes, so the two can be compared as strings.
		return string.Join(" ", DungeonManager.GetUnlockedDungeonList().Select(d => d.dungeonId + ":" + d.rating));
	}

	private static BattleMonster Opponent(BattleScene battle)
	{
		// The opponent is read from the private oppMon field on every call, because the battle
		// moves on to a new opponent after a kill. Callers holding an old reference re-read it.
		return (BattleMonster)Get(battle, "oppMon");
	}

	/// <summary>A battle begun in the first dungeon: the party hits for 10, the opponent as given, both hard to fell.</summary>
	private static BattleScene Fight(float oppAttack = 0)
	{
		TutorialManager.CompleteTutorial();
		BattleScene battle = OpenBattle();
		// At 1.6 s the battle start has passed. BattleFoughtByTapsIsWon shows that a tap at 1 s
		// does no damage.
		Host.RunSeconds(1.6f);
		// Each party member gets 10000 HP, attack 10, defence 0 and Neutral, and keeps its own
		// skill. Against a Neutral opponent with defence 0, one landed tap takes exactly 10.
		foreach (BattleMonster mon in battle.GetMyMonsters()) mon.Init(10000, 10, 0, Element.Neutral, mon.Skill);
		Opponent(battle).Init(100000, oppAttack, 0, Element.Neutral, null);
		return battle;
	}

	/// <summary>A skill of the data whose effect always takes.</summary>
	private static Skill Skill(string skillId)
	{
		// Instantiate copies the skill asset, so setting effectChance changes only this copy and
		// not the one SkillManager hands out.
		Skill skill = UnityEngine.Object.Instantiate(SkillManager.GetSkill(skillId));
		skill.effectChance = 1;
		return skill;
	}

	/// <summary>The fighter casts the skill (its effect sure to take).</summary>
	private static void Cast(BattleScene battle, string skillId)
	{
		BattleMonster me = battle.GetMyMon();
		// Reinitialises the current fighter with its present stats and the copied skill, then
		// casts through the same SkillClick a player uses.
		me.Init(me.MaxHp, me.Attack, me.Defense, me.ElementType, Skill(skillId));
		battle.SkillClick();
	}

	/// <summary>The opponent casts the skill (its effect sure to take) half a second on, then waits.</summary>
	private static void OpponentCasts(BattleScene battle, string skillId)
	{
		// The opponent gets attack 0, so after this only the skill's effect touches the fighter.
		Opponent(battle).Init(100000, 0, 0, Element.Neutral, Skill(skillId));
		((OpponentAI)Get(battle, "oppAi")).Init(new[] { AttackType.Skill, AttackType.Attack }, 100f, 0.5f);
		// 0.6 s is just past the half-second cast. The effect has landed and is still fresh when
		// the caller checks it.
		Host.RunSeconds(0.6f);
	}

	private static BattlePower Power(BattleScene battle)
	{
		return (BattlePower)Get(battle, "myPower");
	}

	private static void Tap(BattleScene battle, int times)
	{
		// No frame runs between the clicks, so every tap falls inside one combo.
		for (int i = 0; i < times; i++) battle.OpponentMonsterClick();
	}

	[Fact]
	public void WorldMapShowsTheDungeonsLockedOrWithTheirStarsPageByPage()
	{
		SavedPlayer();
		// dg_0001 has three stars and dg_0002 none. dg_0003 is absent from the list, so it is
		// locked.
		Unlocked("dg_0001:3", "dg_0002:0");
		WorldMap map = OpenMap();
		DungeonNode[] nodes = map.mapList.SelectMany(page => page.dungeonList).ToArray();

		// three stars, none yet, then locked
		Assert.Equal(new[] { true, true, true }, nodes[0].startList.Select(s => s.activeSelf));
		Assert.Equal(new[] { false, false, false }, nodes[1].startList.Select(s => s.activeSelf));
		Assert.True(nodes[1].button.interactable && nodes[1].starContainer.activeSelf && nodes[1].goLabel.activeSelf && !nodes[1].goLock.activeSelf);
		Assert.True(!nodes[2].button.interactable && !nodes[2].starContainer.activeSelf && !nodes[2].goLabel.activeSelf && nodes[2].goLock.activeSelf);
		// The labels are stage numbers and are shown even on the locked node.
		Assert.Equal(new[] { "1", "2", "3" }, nodes.Take(3).Select(n => n.txtLabel.text));

		// the latest dungeon's page; the next page may be seen, the one after not
		Assert.Equal(1366f, map.mapContainer.GetComponent<GridLayoutGroup>().cellSize.y);
		// Page 0 holds the latest unlocked dungeon, page 1 may be viewed, and page 2 is locked.
		Assert.Equal(new[] { false, false, true }, map.mapList.Select(page => page.isLock));
		Assert.Equal(0, map.GetCurrentMapIndex());
		Assert.False(map.btnArrowDown.gameObject.activeSelf);
		Assert.True(map.btnArrowUp.gameObject.activeSelf);
		map.ButtonClick_ArrowUp();
		// The screen blocker covers the map while the page scrolls and is gone after 0.4 s.
		Assert.True(map.screenBlocker.activeSelf);
		Host.RunSeconds(0.4f);
		Assert.False(map.screenBlocker.activeSelf);
		Assert.Equal(1, map.GetCurrentMapIndex());
		// Each page is a cell 1366 high, the Canvas reference height, so page 1 sits at -1366.
		Assert.Equal(-1366f, map.mapContainer.GetComponent<RectTransform>().anchoredPosition.y, 1);
		Assert.False(map.btnArrowUp.gameObject.activeSelf);
		Assert.True(map.btnArrowDown.gameObject.activeSelf);

		// swipes: on to the locked page does nothing, back goes to the first
		Host.Drag(map.scrollMap.gameObject, new Vector2(300, 900), new Vector2(300, 400));
		Host.RunSeconds(0.4f);
		Assert.Equal(1, map.GetCurrentMapIndex());
		Host.Drag(map.scrollMap.gameObject, new Vector2(300, 400), new Vector2(300, 900));
		Host.RunSeconds(0.4f);
		Assert.Equal(0, map.GetCurrentMapIndex());
		Assert.Equal(0f, map.mapContainer.GetComponent<RectTransform>().anchoredPosition.y, 1);
	}

	[Fact]
	public void EnteringADungeonNeedsThePartyAndStaminaThenPaysAndLoadsTheBattle()
	{
		SavedPlayer();
		Unlocked("dg_0001:3", "dg_0002:0");
		WorldMap map = OpenMap();
		GameObject node = map.mapList[0].dungeonList[1].button.gameObject;
		Monster[] party = MonsterManager.Instance.GetActiveMonsters();
		Monster kept = party[2];

		// A monster made with that id and empty fields counts as unassigned, so clicking the node
		// shows the assign message instead of entering.
		party[2] = new Monster("mi09999", "", 1, 0, 0, DateTime.UtcNow, "", 0, "", DateTime.UtcNow);
		Host.Click(node);
		Assert.Equal("Please assign your characters in Character page before going into dungoen.", Dialog.messageText.text);
		Answer();
		party[2] = kept;

		// With 0 stamina a message is shown and the scene does not change.
		UserData.Instance.Stamina = 0;
		Host.Click(node);
		Assert.Equal("Insufficient stamina to enter dungeon.", Dialog.messageText.text);
		Answer();
		Assert.NotEqual("BattleScene", Scene);

		UserData.Instance.Stamina = 5;
		Host.Click(node);
		Host.RunFrames(1);
		Assert.Equal("BattleScene", Scene);
		Assert.Equal("dg_0002", DungeonManager.GetCurrentDungeonData().dungeonId);
		// Entering costs one stamina (5 to 4). The new value is also saved on the server under
		// KEY_STAMINA.
		Assert.Equal(4, UserData.Instance.Stamina);
		Assert.All(party, m => Assert.Equal(1, m.UseCount));
		Assert.Equal(4, StaminaValue.Deserialize(Server.Data[PlayerPrefsManager.KEY_STAMINA]).lastStamina);
		// Each party monster's server record is keyed by its MonsterId and carries the use count
		// of 1.
		Assert.Equal(1, MonsterSerializer.Deserialize(Server.Data[party[0].MonsterId]).useCount);
	}

	[Fact]
	public void BattleFoughtByTapsIsWon()
	{
		// Seeding Unity's random generator makes the fight, the drops and the number of rounds
		// repeatable.
		UnityEngine.Random.InitState(7);
		SavedPlayer();
		DungeonManager.SetCurrentDungeon("dg_0001");
		BattleScene battle = OpenBattle();
		Host.RunSeconds(1f);
		battle.OpponentMonsterClick();
		BattleMonster opponent = Opponent(battle);
		Assert.Equal(opponent.MaxHp, opponent.CurrentHp);

		// the banner has passed: a tap hits for attack less defence
		Host.RunSeconds(0.6f);
		battle.OpponentMonsterClick();
		// The first fighter's attack 12 less the opponent's defence 3, from the save and dungeon
		// data, gives 9. Only this tap counts: the one before the banner ended left the tap count
		// at 0.
		Assert.Equal(opponent.MaxHp - (12 - 3), opponent.CurrentHp);
		Assert.Equal(1, battle.GetTapCount());

		// a slot tap swaps the fighter
		battle.SelectMonster(1);
		Assert.Same(battle.GetMyMonsters()[1], battle.GetMyMon());
		Assert.True(battle.slotList[1].goBattle.activeSelf && battle.slotList[0].goStandby.activeSelf);

		// power from taps, then the skill
		while (battle.GetCurrentPowerLevel() < 1) { battle.OpponentMonsterClick(); Host.RunFrames(2); }
		opponent = Opponent(battle);
		float hp = opponent.CurrentHp;
		battle.SkillClick();
		Assert.Equal(hp - 30, opponent.CurrentHp);
		Assert.Equal(0, battle.GetCurrentPowerLevel());

		// taps on to the boss; potions heal, loot is picked up
		float healed = 0;
		bool picked = false;
		// This runs for at most 3000 rounds so a stuck battle fails instead of hanging.
		for (int i = 0; i < 3000 && !battle.goResultVictory.activeSelf; i++)
		{
			battle.OpponentMonsterClick();
			Host.RunFrames(3);
			foreach (GameObject drop in battle.potionContainer.Cast<Transform>().Select(t => t.gameObject).ToList())
			{
				// Potions carry a DestroyTimer. They are clicked only while the fighter is hurt,
				// so the heal shows up as a gain in CurrentHp.
				if (drop.GetComponent<DestroyTimer>() != null && battle.GetMyMon().CurrentHp < battle.GetMyMon().MaxHp)
				{
					hp = battle.GetMyMon().CurrentHp;
					Host.Click(drop);
					healed += battle.GetMyMon().CurrentHp - hp;
				}
				else if (!picked && drop.GetComponent<ButtonExt>() != null)
				{
					Host.Click(drop);
					picked = true;
				}
			}
		}
		// dg_0001 is won after three kills, and every node toggle on the dungeon info panel is
		// then on.
		Assert.Equal(3, battle.GetMonKilled());
		Assert.True(battle.dungeonInfoPanel.nodeParent.GetComponentsInChildren<Toggle>().All(t => t.isOn));
		Assert.True(healed > 0, "healed " + healed);
		Assert.True(picked);
		Assert.True(int.Parse(battle.goldText.text) >= 140);
		Assert.True(int.Parse(battle.textFoodCount.text) > 0);
		Assert.True(battle.goResultVictory.activeSelf && battle.goBlackScreen.activeSelf);
		Assert.False(battle.goResultLose.activeSelf);
	}

	[Fact]
	public void BattleIsLostToTheOpponentsAttacks()
	{
		SavedPlayer();
		Unlocked("dg_0001:3", "dg_0002:2", "dg_0003:1", "dg_0004:0");
		DungeonManager.SetCurrentDungeon("dg_0002");
		int gold = UserData.Instance.Gold;
		BattleScene battle = OpenBattle();
		Host.RunSeconds(1.6f);
		BattleMonster[] party = battle.GetMyMonsters();

		// Escape pauses the battle, and again resumes it
		Host.PressKey(KeyCode.Escape);
		Host.RunFrames(1);
		Assert.True(battle.goPauseDialog.activeSelf && battle.goBlackScreen.activeSelf);
		// During 3 s of pause the opponent does no harm.
		Host.RunSeconds(3f);
		Assert.Equal(party[0].MaxHp, party[0].CurrentHp);
		Host.PressKey(KeyCode.Escape);
		Host.RunFrames(1);
		Assert.False(battle.goPauseDialog.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		// one tap; the opponent fells the fighter, the next steps in
		battle.OpponentMonsterClick();
		while (!party[0].IsDead) Host.RunFrames(1);
		Host.RunFrames(1);
		// Once the fighter falls, the next member steps in, and the dizzy animation shows only on
		// the fallen slot.
		Assert.Same(party[1], battle.GetMyMon());
		Assert.True(battle.dizzyAnimList[0].activeSelf && !battle.dizzyAnimList[1].activeSelf);
		Host.RunSeconds(30f);
		Assert.True(party.All(m => m.IsDead));
		Assert.True(battle.goResultLose.activeSelf && !battle.goResultVictory.activeSelf);

		// the result: no rating, the taps counted and saved
		Assert.Equal(gold, UserData.Instance.Gold);
		Assert.Equal(1, UserData.Instance.TapCount);
		Assert.Equal("1", Server.Data[PlayerPrefsManager.KEY_TAPCOUNT]);
		Assert.Equal("dg_0001:3 dg_0002:2 dg_0003:1 dg_0004:0", UnlockedList());

		// Play again; leaving that battle by pause and exit shows the dungeon's page
		battle.goResultLose.GetComponent<ResultLoseDialog>().ButtonClick_PlayAgain();
		Host.RunFrames(1);
		Assert.Equal("BattleScene", Scene);
		// The test builds the objects of the reloaded scene itself, as it did for the first
		// battle.
		battle = OpenBattle();
		Host.RunSeconds(1.6f);
		battle.ButtonClick_Pause();
		Assert.Equal(0f, Time.timeScale);
		battle.ButtonClick_Pause_Exit();
		Host.RunFrames(1);
		Assert.Equal("WorldMap", Scene);
		Assert.Equal(1f, Time.timeScale);
		// dg_0002 is on the first page, so the map opens at index 0.
		Assert.Equal(0, OpenMap().GetCurrentMapIndex());
	}

	[Fact]
	public void BattleWithAnEmptySlotInThePartyIsFoughtByTheOthers()
	{
		SavedPlayer();
		DungeonManager.SetCurrentDungeon("dg_0002");
		// Clearing the third party slot leaves the battle with a null member.
		MonsterManager.Instance.GetActiveMonsters()[2] = null;
		BattleScene battle = OpenBattle();
		Host.RunSeconds(1.6f);
		BattleMonster[] party = battle.GetMyMonsters();
		Assert.Null(party[2]);

		// the empty slot cannot be chosen; when both fall the battle is lost
		battle.SelectMonster(2);
		Assert.Same(party[0], battle.GetMyMon());
		Host.RunSeconds(30f);
		Assert.True(party[0].IsDead && party[1].IsDead);
		Assert.True(battle.goResultLose.activeSelf);
	}

	[Fact]
	public void ResultsAddTheRewardsRateTheDungeonAndUnlockTheNext()
	{
		SavedPlayer();
		Unlocked("dg_0001:3", "dg_0002:2", "dg_0003:0");
		DungeonManager.SetCurrentDungeon("dg_0003");
		int gold = UserData.Instance.Gold, food = UserData.Instance.Food, diamond = UserData.Instance.Diamond;
		// Two entries of es0101 and one dm001. The dm001 turns into one diamond, and the two
		// es0101 entries merge into an amount of 2.
		var items = new List<Item> { new Item("es0101", 1), new Item("dm001", 1), new Item("es0101", 1) };

		// 4 kills in 20 s: three stars, the next dungeon unlocked, all saved
		ResultVictoryDialog result = Result<ResultVictoryDialog>();
		// The arguments give 120 gold, 2 food, 150 exp, 20 s, 200 taps and 4 kills. From a new
		// player's stats, the 150 exp reaches level 2 with 50 exp left over.
		result.ShowResult(new BattleResultData(true, 120, 2, 150, 20f, 200, 4, items));
		Assert.Equal(gold + 120, UserData.Instance.Gold);
		Assert.Equal(food + 2, UserData.Instance.Food);
		Assert.Equal(diamond + 1, UserData.Instance.Diamond);
		Assert.Equal(2, Amount("es0101"));
		Assert.Equal(200, UserData.Instance.TapCount);
		Assert.Equal(2, UserData.Instance.Level);
		Assert.Equal(50, UserData.Instance.Exp);
		Assert.Equal("3", result.txtItemCount.text);
		// The three items received are shown grouped by type as x2 and x1.
		Assert.Equal(new[] { "x2", "x1" }, result.transformItemContainer.GetComponentsInChildren<ItemGameObject>().Select(i => i.textCount.text));
		Assert.Equal("dg_0001:3 dg_0002:2 dg_0003:3 dg_0004:0", UnlockedList());
		// The server keeps each rating as "id,rating" with a comma, unlike UnlockedList's colon.
		Assert.Contains("dg_0003,3", Server.Data[PlayerPrefsManager.KEY_UNLOCKDUNGEON]);
		Assert.Equal((gold + 120).ToString(), Server.Data[PlayerPrefsManager.KEY_GOLD]);
		// The stars, OK button and level appear only after the result animation, about 2 s.
		Host.RunSeconds(2.1f);
		Assert.True(result.starList.All(s => s.activeSelf));
		Assert.True(result.okButton.activeSelf);
		Assert.Equal("2", result.textLevel.text);

		// Play again reloads the battle; Back shows the dungeon's page
		result.ButtonClick_PlayAgain();
		Host.RunFrames(1);
		Assert.Equal("BattleScene", Scene);
		Result<ResultVictoryDialog>().ButtonClick_Back();
		Host.RunFrames(1);
		Assert.Equal("WorldMap", Scene);
		Assert.Equal(0, OpenMap().GetCurrentMapIndex());
	}

	[Fact]
	public void DamageIsAttackLessDefenceByTheElementWheel()
	{
		BattleScene battle = Fight();
		BattleMonster me = battle.GetMyMon(), opponent = Opponent(battle);
		// Sets the fighter's attack and element and the opponent's defence 10 and element, then
		// returns one tap's damage. The assertions rely on Init putting the opponent back to full
		// HP each time. For example, attack 30 against defence 10 gives 20; strong doubles it to
		// 40; weak or same halves it to 10.
		Func<Element, Element, float, float> hit = (mine, theirs, attack) =>
		{
			me.Init(10000, attack, 0, mine, me.Skill);
			opponent.Init(100000, 0, 10, theirs, null);
			battle.OpponentMonsterClick();
			return opponent.MaxHp - opponent.CurrentHp;
		};
		// Each element beats the next on the wheel, and Lightning wraps round to beat Water.
		Element[] wheel = { Element.Water, Element.Fire, Element.Grass, Element.Earth, Element.Air, Element.Ice, Element.Magma, Element.Lightning };
		for (int i = 0; i < wheel.Length; i++)
		{
			Element next = wheel[(i + 1) % wheel.Length];
			Assert.Equal(40f, hit(wheel[i], next, 30));     // strong: double
			Assert.Equal(10f, hit(next, wheel[i], 30));     // weak: half
			Assert.Equal(10f, hit(wheel[i], wheel[i], 30)); // same: half
		}
		Assert.Equal(20f, hit(Element.Neutral, Element.Fire, 30));
		Assert.Equal(20f, hit(Element.Water, Element.Neutral, 30));
		// Fire and Earth are not neighbours on the wheel, so the plain 20 applies.
		Assert.Equal(20f, hit(Element.Fire, Element.Earth, 30));
		// Attack 5 against defence 10 would be negative even when doubled, yet the hit still takes
		// 1.
		Assert.Equal(1f, hit(Element.Water, Element.Fire, 5)); // never less than 1

		// the strong element is shown; the opponent's hits follow the same rule
		Host.RunFrames(1);
		Assert.True(battle.antiElementAnim.gameObject.activeSelf);
		// Fire beats Grass, so the fighter has no strong element and the marker hides. The
		// opponent's attack 30 against defence 0, doubled, takes 60.
		me.Init(10000, 0, 0, Element.Grass, me.Skill);
		opponent.Init(100000, 30, 0, Element.Fire, null);
		Host.RunFrames(1);
		Assert.False(battle.antiElementAnim.gameObject.activeSelf);
		while (me.CurrentHp == me.MaxHp) Host.RunFrames(1);
		Assert.Equal(me.MaxHp - 60f, me.CurrentHp);
	}

	[Fact]
	public void CombosMultiplyThePowerWhoseLevelsTheSkillSpends()
	{
		BattleScene battle = Fight();
		// Each tap adds 5 power and a level takes 100. So 49 taps give 245, that is level 2 with
		// 45.
		Tap(battle, 49);
		Assert.Equal(2, Power(battle).CurrentLevel);
		Assert.Equal(45f, Power(battle).CurrentValue);
		Tap(battle, 1);
		Assert.Equal(50f, Power(battle).CurrentValue);
		Tap(battle, 1); // combo 50: x1.5
		// From combo 50 each tap's 5 is multiplied by 1.5, giving 7.5.
		Assert.Equal(57.5f, Power(battle).CurrentValue);
		Assert.Equal("x50", battle.comboText.countText.GetComponent<Text>().text);
		Host.RunFrames(1);
		Assert.Equal("2", battle.powerBar.txtLevel.text);
		Assert.True(battle.powerBar.goGrow.activeSelf);

		// three levels at most; each skill spends one, the full bar emptied
		Tap(battle, 49);
		Assert.Equal(3, Power(battle).CurrentLevel);
		Assert.Equal(100f, Power(battle).CurrentValue);
		battle.SkillClick();
		Assert.Equal(2, Power(battle).CurrentLevel);
		Assert.Equal(0f, Power(battle).CurrentValue);
		battle.SkillClick();
		battle.SkillClick();
		Assert.Equal(0, Power(battle).CurrentLevel);

		// The multiplier grows by 0.5 every 50 combo: 5 × 2, × 2.5 and × 3. The 49 taps reach the
		// next step, and the three skills spend the levels.
		foreach (float gain in new[] { 10f, 12.5f, 15f }) // combo 100, 150, 200
		{
			Tap(battle, 1);
			Assert.Equal(gain, Power(battle).CurrentValue);
			Tap(battle, 49);
			for (int i = 0; i < 3; i++) battle.SkillClick();
		}

		// a pause longer than the combo time starts again
		Host.RunSeconds(0.6f);
		Assert.False(battle.comboText.captionText.activeSelf);
		float before = Power(battle).CurrentValue;
		Tap(battle, 1);
		Assert.Equal(before + 5, Power(battle).CurrentValue);
	}

	[Fact]
	public void BurnAndPoisonHurtOverTimeAndOnlyPoisonStacks()
	{
		BattleScene battle = Fight();
		BattleMonster opponent = Opponent(battle);
		Cast(battle, "sk0101");
		// A second burn does not add a second DamageOverTime buff. The two poisons at 422 are both
		// kept.
		Cast(battle, "sk0101");
		Assert.Single(opponent.GetBuffs(BuffType.DamageOverTime));
		Host.RunSeconds(0.5f);
		Cast(battle, "sk0206");
		Cast(battle, "sk0206");
		Assert.Equal(2, opponent.GetBuffs(BuffType.DamageOverTimeStackable).Count);
		// The two casts' hits take 60 each and the two poison casts 120 each, 360 in all. The burn
		// tick of 6 and two poison ticks of 10 bring the loss to 386.
		Assert.Equal(100000 - 2 * 60 - 2 * 120f, opponent.CurrentHp);
		Assert.Equal(2, battle.oppEffectIcons.transform.childCount);

		Host.RunSeconds(0.8f); // burn ticks once: 6
		Assert.Equal(100000 - 366f, opponent.CurrentHp);
		Host.RunSeconds(0.5f); // each poison once: 2 x 10
		Assert.Equal(100000 - 386f, opponent.CurrentHp);

		// After 5.5 s more every effect and its icon is gone, and HP no longer drops.
		Host.RunSeconds(5.5f);
		Assert.False(opponent.ContainsBuff(BuffType.DamageOverTime) || opponent.ContainsBuff(BuffType.DamageOverTimeStackable));
		Assert.Equal(0, battle.oppEffectIcons.transform.childCount);
		float hp = opponent.CurrentHp;
		Host.RunSeconds(2f);
		Assert.Equal(hp, opponent.CurrentHp);
	}

	[Fact]
	public void SlowStunFreezeAndParalyzeHoldBackTheOpponentAndTheFighter()
	{
		BattleScene battle = Fight(10);
		BattleMonster me = battle.GetMyMon(), opponent = Opponent(battle);
		// The opponent's CustomTime is its own clock. Slow scales it, and stun and freeze pause
		// it.
		CustomTime clock = opponent.GetComponent<CustomTime>();

		// slow: the opponent's clock at half speed until it ends
		Cast(battle, "sk0103");
		Assert.Equal(0.5f, clock.timeScale);
		Host.RunSeconds(4.6f);
		Assert.Equal(1f, clock.timeScale);

		// stun and freeze: the opponent's clock stops, no attacks, until they end
		foreach (string skill in new[] { "sk0204", "sk0208" })
		{
			Cast(battle, skill);
			float hp = me.CurrentHp;
			Assert.True(clock.pause);
			Assert.False(opponent.CanAttack());
			Host.RunSeconds(1.9f);
			Assert.Equal(hp, me.CurrentHp);
			Host.RunSeconds(0.7f);
			Assert.False(clock.pause);
		}

		// paralyze: a short stun at each interval
		Cast(battle, "sk0202");
		Assert.False(clock.pause);
		Host.RunSeconds(2.1f);
		Assert.True(clock.pause && opponent.ContainsBuff(BuffType.Stun));
		Host.RunSeconds(0.5f);
		Assert.False(clock.pause);
		Host.RunSeconds(3.6f);
		Assert.False(opponent.ContainsBuff(BuffType.Paralyze));

		// a slowed fighter lands one tap in two until the slow ends
		OpponentCasts(battle, "sk0103");
		Assert.True(me.ContainsBuff(BuffType.Slow));
		// Only two of the four taps land, 20 in all. After the slow ends, all four land, making
		// 60.
		Tap(battle, 4);
		Assert.Equal(100000 - 20f, opponent.CurrentHp);
		Host.RunSeconds(4.5f);
		Tap(battle, 4);
		Assert.Equal(100000 - 60f, opponent.CurrentHp);

		// a stunned fighter neither taps nor swaps until the stun ends
		OpponentCasts(battle, "sk0204");
		// While stunned, the three taps and the swap are ignored. Two seconds later both work.
		Tap(battle, 3);
		battle.SelectMonster(1);
		Assert.Equal(100000f, opponent.CurrentHp);
		Assert.Same(me, battle.GetMyMon());
		Host.RunSeconds(2f);
		Tap(battle, 1);
		battle.SelectMonster(1);
		Assert.Equal(100000 - 10f, opponent.CurrentHp);
		Assert.Same(battle.GetMyMonsters()[1], battle.GetMyMon());
	}

	[Fact]
	public void ConfusedMonstersHitThemselves()
	{
		BattleScene battle = Fight(10);
		BattleMonster me = battle.GetMyMon(), opponent = Opponent(battle);

		// the confused fighter's taps and skill hit itself, until the confusion ends
		OpponentCasts(battle, "sk0102");
		float hp = me.CurrentHp;
		// Each of the confused fighter's taps takes 10 from itself, and the skill 30 more, making
		// 50. The opponent is untouched.
		Tap(battle, 2);
		Assert.Equal(hp - 20, me.CurrentHp);
		battle.SkillClick();
		Assert.Equal(hp - 50, me.CurrentHp);
		Assert.Equal(100000f, opponent.CurrentHp);
		Host.RunSeconds(3.5f);
		Tap(battle, 1);
		Assert.Equal(100000 - 10f, opponent.CurrentHp);

		// the confused opponent's attack hits itself
		opponent.Init(100000, 10, 0, Element.Neutral, null);
		((OpponentAI)Get(battle, "oppAi")).Init(new[] { AttackType.Attack }, 1f, 0);
		Host.RunSeconds(0.1f);
		Cast(battle, "sk0102");
		hp = me.CurrentHp;
		float oppHp = opponent.CurrentHp;
		Host.RunSeconds(1f);
		Assert.Equal(oppHp - 10, opponent.CurrentHp);
		Assert.Equal(hp, me.CurrentHp);
	}

	[Fact]
	public void OpponentFollowsItsRoutineOnItsOwnClock()
	{
		// The AI runs on a bare object with no battle, and its moves are logged through its
		// events.
		var go = new GameObject("Opponent");
		BattleMonster mon = go.AddComponent<BattleMonster>();
		mon.Init(100, 10, 0, Element.Neutral, SkillManager.GetSkill("sk0101"));
		OpponentAI ai = go.AddComponent<OpponentAI>();
		ai.Init(new[] { AttackType.Attack, AttackType.Attack, AttackType.Skill }, 1f, 0.5f);
		string moves = "";
		ai.OnPerformAttack += () => moves += "A";
		ai.OnPerformSkill += () => moves += "S";
		Host.RunFrames(1);
		ai.StartAI();
		Host.RunSeconds(0.5f);
		Assert.Equal(0.5f, ai.GetAttackTimeProgress(), 1);
		Host.RunSeconds(2.1f);
		// The routine runs Attack, Attack, Skill and then starts over, as the later A, A, S show.
		Assert.Equal("AAS", moves);

		// stunned it waits, and moves as soon as it can
		mon.AddBuff(BuffType.Stun, 0, 1.5f, 0, 0, "");
		Host.RunSeconds(1.4f);
		Assert.Equal("AAS", moves);
		Host.RunSeconds(0.2f);
		Assert.Equal("AASA", moves);

		// its clock slowed to half, paused, resumed; stopped it does nothing
		ai.SetTimeScale(0.5f);
		// At half speed 1.5 s brings no move, and the next half second does.
		Host.RunSeconds(1.5f);
		Assert.Equal("AASA", moves);
		Host.RunSeconds(0.5f);
		Assert.Equal("AASAA", moves);
		ai.SetTimeScale(1f);
		ai.PauseAI();
		Host.RunSeconds(3f);
		Assert.Equal("AASAA", moves);
		ai.ResumeAI();
		Host.RunSeconds(0.6f);
		Assert.Equal("AASAAS", moves);
		ai.StopAI();
		Host.RunSeconds(3f);
		Assert.Equal("AASAAS", moves);
		// Stopping resets the attack progress to 0.
		Assert.Equal(0f, ai.GetAttackTimeProgress());
	}

	private static ItemDropChanceGroup Group(params ItemDropChanceGroup.ItemDropChance[] list)
	{
		return new ItemDropChanceGroup { list = list };
	}

	/// <summary>
	/// Amounts default to exactly 1.
	/// </summary>
	private static ItemDropChanceGroup.ItemDropChance Chance(string itemTypeId, float chance, int min = 1, int max = 1)
	{
		return new ItemDropChanceGroup.ItemDropChance { itemTypeId = itemTypeId, chance = chance, minAmount = min, maxAmount = max };
	}

	[Fact]
	public void DropsFollowTheirChances()
	{
		UnityEngine.Random.InitState(3);
		// 4000 draws from one group. With the seed, the counts fall in the ranges below.
		Func<ItemDropChanceGroup, List<Item>> draw = group => Enumerable.Range(0, 4000).Select(i => group.GetDrop()).ToList();

		// each entry its own share, the rest nothing
		List<Item> drops = draw(Group(Chance("fd001", 0.25f), Chance("pt001", 0.25f)));
		// A chance of 0.25 each gives about 1000 of each item and about 2000 empty draws.
		Assert.InRange(drops.Count(d => d != null && d.typeId == "fd001"), 850, 1150);
		Assert.InRange(drops.Count(d => d != null && d.typeId == "pt001"), 850, 1150);
		Assert.InRange(drops.Count(d => d == null), 1800, 2200);

		// a sure drop, its amount from min to max
		drops = draw(Group(Chance("gd001", 1f, 20, 40)));
		Assert.Equal(20, drops.Min(d => d.amount));
		Assert.Equal(40, drops.Max(d => d.amount));

		// chances adding to 1 or more always drop; an unknown item is passed over; no amount, no drop
		Assert.DoesNotContain(null, draw(Group(Chance("fd001", 0.5f), Chance("pt001", 0.6f))));
		// The unknown item's 0.9 share yields nothing, so only fd001's 10%, about 400 of 4000,
		// drops.
		drops = draw(Group(Chance("xx999", 0.9f), Chance("fd001", 0.1f)));
		Assert.InRange(drops.Count(d => d != null), 300, 500);
		Assert.All(drops.Where(d => d != null), d => Assert.Equal("fd001", d.typeId));
		Assert.All(draw(Group(Chance("fd001", 1f, 0, 0))), Assert.Null);
	}

	[Fact]
	public void RatingsKeepTheBestAndDungeonsUnlockInOrder()
	{
		// Wins the dungeon with 3 kills in the given seconds and no rewards.
		Action<string, float> win = (dungeonId, seconds) =>
		{
			DungeonManager.SetCurrentDungeon(dungeonId);
			Result<ResultVictoryDialog>().ShowResult(new BattleResultData(true, 0, 0, 0, seconds, 0, 3, new List<Item>()));
		};
		Assert.Equal("dg_0001:0", UnlockedList());
		// With nothing won yet, UnlockNextDungeon reports false.
		Assert.False(DungeonManager.UnlockNextDungeon());

		// 3 kills: in 30 s or less three stars, in 100 s or less two, else one; the best kept
		win("dg_0001", 101);
		Assert.Equal("dg_0001:1 dg_0002:0", UnlockedList());
		win("dg_0001", 100);
		// 200 s would give one star, but the earlier two are kept.
		win("dg_0001", 200);
		Assert.Equal("dg_0001:2 dg_0002:0", UnlockedList());
		win("dg_0001", 30);
		Assert.Equal("dg_0001:3 dg_0002:0", UnlockedList());

		// the chain follows the dungeon data's order
		win("dg_0002", 31);
		win("dg_0003", 31);
		win("dg_0004", 31);
		// After dg_0004 the next unlocked is dg_tutorial, following the dungeon data's order
		// rather than the id numbers.
		Assert.Equal("dg_0001:3 dg_0002:2 dg_0003:2 dg_0004:2 dg_tutorial:0", UnlockedList());
		Assert.Equal(3, DungeonManager.GetStageNumber("dg_0003"));
		win("dg_tutorial", 31);
		// dg_tutorial is last, so winning it unlocks nothing and the list stays at 5.
		Assert.False(DungeonManager.UnlockNextDungeon());
		Assert.Equal(5, DungeonManager.GetUnlockedDungeonList().Count);
	}
}
