/*
 * Tests the gachapon, the item and monster inventories, artifact equipping and the UI transition
 * controller against the shared GameTest host. Random draws are pinned by seeding
 * UnityEngine.Random before each pull, so each seed gives a known item, and Later moves time to
 * reach the free-pull intervals. Panels are built on their own with private fields reached through
 * Get. Each change is checked in memory, on screen and in the save uploaded under the
 * PlayerPrefsManager keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs G1, I1–I3: the gachapon, the item and monster inventories, and the rules beneath them.
public class InventoryTests : GameTest
{
	// A panel that a UISystemController moves, on the Canvas.
	private static UISystemView View(string name)
	{
		// The object is built inactive and switched on only after the view is added, so the view's
		// Awake and OnEnable run once it already sits under the Canvas.
		var panel = new GameObject(name);
		panel.SetActive(false);
		panel.transform.SetParent(Canvas(), false);
		var view = panel.AddComponent<UISystemView>();
		panel.SetActive(true);
		return view;
	}

	// Pulls with the draw fixed by a seed; returns the name the result dialog showed, and closes it.
	private static string Pull(Gachapon gachapon, Action button, int seed)
	{
		// Seeding makes the draw repeatable.
		UnityEngine.Random.InitState(seed);
		button();
		Host.RunFrames(1);
		Assert.True(gachapon.resultDialog.gameObject.activeSelf);
		Assert.False(gachapon.screenBlocker.activeSelf);
		// The item name is read after Close, and the label keeps its text.
		gachapon.resultDialog.ButtonClick_Close();
		return gachapon.resultDialog.txtItemName.text;
	}

	[Fact]
	public void GachaponPullsPaidFreeAndDiamondDeliveringWhatItDrewAndRefusesWithoutGold()
	{
		SavedPlayer();
		// The gachapon sits on the Canvas, and its private config supplies the costs and free-pull
		// intervals.
		Gachapon g = Build<Gachapon>(c => c.transform.SetParent(Canvas(), false));
		var config = (GachaponConfig)Get(g, "gachaponConfig");
		Host.RunFrames(1);
		// a new player waits for the first free gold pull; the first diamond one is free
		Assert.True(g.goGoldCost.activeSelf);
		// The free gold pull is six hours away, and the second string allows for one second
		// ticking over.
		Assert.Contains(g.txtFreeGold.text, new[] { "6H 0M 0S", "5H 59M 59S" });
		Assert.True(g.goDiamondFree.activeSelf);

		// Paying the gold cost with 10 to spare leaves 10. Seed 11 draws a Fire Stone, which is
		// uploaded as the material list.
		UserData.Instance.Gold = config.goldCost + 10;
		Assert.Equal("Fire Stone", Pull(g, g.ButtonClick_GachaponGold, 11));
		Assert.Equal(10, UserData.Instance.Gold);
		Assert.Equal(1, Amount("es0101"));
		Assert.Equal("10", Server.Data[PlayerPrefsManager.KEY_GOLD]);
		Assert.Equal("es0101,1", Server.Data[PlayerPrefsManager.KEY_MATLIST]);

		// 10 gold does not cover another pull, so the dialog refuses and nothing is spent.
		g.ButtonClick_GachaponGold();
		Assert.Equal("Insufficient gold.", Dialog.messageText.text);
		Answer();
		Assert.Equal(10, UserData.Instance.Gold);

		// the interval passes: a free pull, here an egg hatching a tier-0 monster
		Later(config.freeGoldInterval);
		Assert.True(g.goGoldFree.activeSelf);
		// Seed 10 draws an egg that hatches a fourth monster. Its id is appended to the uploaded
		// id list and the new free-pull time is saved in round-trip format, after which the gold
		// pull costs gold again.
		Assert.Equal("Pudding", Pull(g, g.ButtonClick_GachaponGold, 10));
		Assert.Equal(10, UserData.Instance.Gold);
		Monster hatched = MonsterManager.Instance.GetMonsterList().Last();
		Assert.Equal(4, MonsterManager.Instance.GetMonsterList().Count);
		Assert.Equal(0, MonsterDatabase.GetMonsterType(hatched.TypeId).tier);
		Assert.EndsWith(hatched.MonsterId, Server.Data[PlayerPrefsManager.KEY_MONIDLIST]);
		Assert.Equal(PlayerPrefsManager.GetGachaponFreeGoldTime().ToString("O"), Server.Data[PlayerPrefsManager.KEY_GachaponFreeGoldTime]);
		Assert.True(g.goGoldCost.activeSelf);

		// diamonds: the free pull, then a paid one
		UserData.Instance.Diamond = config.diamondCost;
		Assert.Equal("Sapphire Amulet", Pull(g, g.ButtonClick_GachaponDiamond, 13));
		Assert.Equal("ar004,1", Server.Data[PlayerPrefsManager.KEY_ARTLIST]);
		int food = UserData.Instance.Food;
		Assert.Equal("Large Food Pack", Pull(g, g.ButtonClick_GachaponDiamond, 14));
		Assert.Equal(food + ItemManager.FOOD_PACK_3_AMOUNT, UserData.Instance.Food);
		Assert.Equal(0, UserData.Instance.Diamond);
		Assert.Equal((food + 100).ToString(), Server.Data[PlayerPrefsManager.KEY_FOOD]);
		Assert.Equal("0", Server.Data[PlayerPrefsManager.KEY_DIAMOND]);
	}

	private static GameObject[] Shown(ScrollRectManager list)
	{
		// Lists the item objects currently under the list's content.
		return list.content.Cast<Transform>().Select(t => t.gameObject).ToArray();
	}

	[Fact]
	public void ItemInventorySellsPartOfAStackThenAllOfIt()
	{
		SavedPlayer();
		ItemManager.AddItem(ItemDatabase.GetItemType("es0101"), 5);
		ItemManager.AddItem(ItemDatabase.GetItemType("ar001"), 1);
		int gold = UserData.Instance.Gold;
		// The inventory is built with an ItemInfo panel wired into its itemInfo field. The
		// material tab opens first and holds one stack, the stones.
		ItemInventoryManager inventory = Build<ItemInventoryManager>(m => Panel(m, "ItemInfo", "itemInfo"));
		var info = (ItemInfo)Get(inventory, "itemInfo");
		var list = (ScrollRectManager)Get(inventory, "scrollRectManager");
		Host.RunFrames(1);
		Assert.Equal("Element", ((Text)Get(inventory, "tabTxt")).text);
		Assert.Single(Shown(list));

		// sell 2 of the 5 stones
		Host.Click(Shown(list)[0]);
		Host.RunSeconds(1);
		Assert.Equal("Fire Stone", ((Text)Get(info, "info_myName")).text);
		Host.Click(((Button)Get(info, "info_sellBtn")).gameObject);
		var add = ((Button)Get(info, "sell_addBtn")).gameObject;
		Host.Click(add);
		Host.Click(add);
		// Selling starts at zero, so two presses of + give 100 gold, 50 per stone.
		Assert.Equal("100", ((Text)Get(info, "sell_goldEarn")).text);
		Host.Click(((Button)Get(info, "sell_confirmBtn")).gameObject);
		Host.RunFrames(1);
		Assert.Equal(gold + 100, UserData.Instance.Gold);
		Assert.Equal(3, Amount("es0101"));
		Assert.Equal("es0101,3", Server.Data[PlayerPrefsManager.KEY_MATLIST]);
		Assert.Equal((gold + 100).ToString(), Server.Data[PlayerPrefsManager.KEY_GOLD]);
		Assert.False(((GameObject)Get(info, "dimBackground")).activeSelf);
		Assert.Equal("3", Shown(list).Single().GetComponent<ItemContainer>().GetQuantity().ToString());

		// then all 3: + stops at the stack's size
		Host.Click(Shown(list)[0]);
		Host.Click(((Button)Get(info, "info_sellBtn")).gameObject);
		// Five presses of + stop at 3, minus goes to 2 and + returns to 3. All three stones sell
		// for 150, making 250 in total, and the emptied stack leaves both the list and the
		// uploaded list.
		for (int i = 0; i < 5; i++) Host.Click(((Button)Get(info, "sell_addBtn")).gameObject);
		Host.Click(((Button)Get(info, "sell_minusBtn")).gameObject);
		Host.Click(((Button)Get(info, "sell_addBtn")).gameObject);
		Host.Click(((Button)Get(info, "sell_confirmBtn")).gameObject);
		Host.RunFrames(1);
		Assert.Equal(gold + 250, UserData.Instance.Gold);
		Assert.Null(Amount("es0101"));
		Assert.Equal("", Server.Data[PlayerPrefsManager.KEY_MATLIST]);
		Assert.Empty(Shown(list));

		// the other tab lists the artifacts
		Host.Click(((Button)Get(inventory, "tabRightBtn")).gameObject);
		Host.RunFrames(1);
		Assert.Equal("Artifact", ((Text)Get(inventory, "tabTxt")).text);
		Assert.Equal("ar001", Shown(list).Single().GetComponent<ItemContainer>().GetItemType().id);
	}

	[Fact]
	public void DraggingAMonsterOntoAPartySlotMakesItActiveOrSwapsTwoMembers()
	{
		SavedPlayer();
		// A Pudding is added outside the party, making four owned monsters.
		Monster hatched = MonsterManager.Instance.AddMonster("mt010000");
		Monster[] party = MonsterManager.Instance.GetActiveMonsters().ToArray();
		MonsterInventoryManager inventory = OpenMonsterInventory();
		var slots = (List<MonsterPartyView>)Get(inventory, "partyList");
		Host.RunFrames(1);
		var containers = Shown((ScrollRectManager)Get(inventory, "scrollRectManager")).Select(g => g.GetComponent<MonsterContainer>()).ToList();
		Assert.Equal(4, containers.Count);
		Assert.Equal(party[1].MonsterName, ((Text)Get(slots[1], "myName")).text);
		Func<MonsterContainer, bool> masked = c => ((GameObject)Get(c, "masking")).activeSelf;
		// The three party members are masked in the list, and the spare monster is not.
		Assert.Equal(new[] { true, true, true, false }, containers.Select(masked));

		// the new monster onto the second slot
		Host.Drag(containers[3].gameObject, Vector2.zero, new Vector2(600, 500));
		Host.RunFrames(1);
		Assert.Equal(new[] { party[0], hatched, party[2] }, MonsterManager.Instance.GetActiveMonsters());
		Assert.Equal(hatched.MonsterName, ((Text)Get(slots[1], "myName")).text);
		Assert.Equal(new[] { true, false, true, true }, containers.Select(masked));
		Assert.False(party[1].IsActive);
		Assert.Equal(string.Join(",", party[0].MonsterId, hatched.MonsterId, party[2].MonsterId), Server.Data[PlayerPrefsManager.KEY_ACTIVEMONIDS]);

		// the first member onto the third slot: the two swap
		Host.Drag(containers[0].gameObject, Vector2.zero, new Vector2(900, 500));
		Host.RunFrames(1);
		Assert.Equal(new[] { party[2], hatched, party[0] }, MonsterManager.Instance.GetActiveMonsters());
		Assert.Equal(party[2].MonsterName, ((Text)Get(slots[0], "myName")).text);
		Assert.Equal(string.Join(",", party[2].MonsterId, hatched.MonsterId, party[0].MonsterId), Server.Data[PlayerPrefsManager.KEY_ACTIVEMONIDS]);
		Assert.True(party[0].IsActive && party[2].IsActive);
	}

	[Fact]
	public void EquippingSwappingAndUnequippingAnArtifactChangesTheStatsAndTheInventory()
	{
		SavedPlayer();
		ItemManager.AddItem(ItemDatabase.GetItemType("ar001"), 2);
		ItemManager.AddItem(ItemDatabase.GetItemType("ar005"), 1);
		MonsterInventoryManager inventory = OpenMonsterInventory();
		var info = (MonsterInfo)Get(inventory, "monsterInfo");
		Host.RunFrames(1);
		Monster monster = MonsterManager.Instance.GetMonsterList()[0];
		Host.Click(Shown((ScrollRectManager)Get(inventory, "scrollRectManager"))[0]);
		Host.RunSeconds(1);
		Assert.True(inventory.GetIsShowInfo());
		Assert.Equal(monster.MonsterName, ((Text)Get(info, "info_myName")).text);
		Assert.Equal("HP: " + monster.Hp, ((Text)Get(info, "info_myHp")).text);
		Assert.Equal("+ 0", ((Text)Get(info, "info_myHpBonus")).text);
		Assert.Equal(monster.MonsterSkill.skillName, ((Text)Get(info, "info_mySkillName")).text);

		// the equip list offers None and each owned artifact; pick one and equip it
		var list = (ScrollRectManager)Get(info, "scrollRectManager");
		Action<int, int> equip = (offered, index) =>
		{
			Host.Click(((Button)Get(info, "info_itemEquipBtn")).gameObject);
			Host.RunFrames(1);
			Assert.Equal(offered, Shown(list).Length);
			Host.Click(Shown(list)[index]);
			Host.Click(((Button)Get(info, "equip_equipBtn")).gameObject);
			Host.RunFrames(1);
		};
		Func<string> saved = () => Server.Data[monster.MonsterId].Split(';')[8];
		// With two charms and one ar005 owned, the picker offers None plus two entries. Equipping
		// a charm takes one from the stack and adds its flat 30 HP.
		equip(3, 1);
		Assert.Equal("ar001", monster.ArtifactEquipped.id);
		Assert.Equal(30, monster.BonusHp);
		Assert.Equal("+ 30", ((Text)Get(info, "info_myHpBonus")).text);
		Assert.Equal("Wooden Charm", ((Text)Get(info, "info_myItemName")).text);
		Assert.Equal("ar001,1;ar005,1", Server.Data[PlayerPrefsManager.KEY_ARTLIST]);
		Assert.Equal("ar001", saved());

		// another one: the first goes back to the inventory
		equip(3, 2);
		Assert.Equal("ar005", monster.ArtifactEquipped.id);
		Assert.Equal(20f, monster.BonusAttack);
		Assert.Equal("+ 20", ((Text)Get(info, "info_myAtkBonus")).text);
		Assert.Equal(2, Amount("ar001"));
		Assert.Null(Amount("ar005"));
		Assert.Equal("ar001,2", Server.Data[PlayerPrefsManager.KEY_ARTLIST]);

		// None unequips it
		Assert.Equal("ar005", saved());
		// With only charms owned, two entries are offered. Index 0 puts ar005 back in the list and
		// empties the saved field.
		equip(2, 0);
		Assert.Null(monster.ArtifactEquipped);
		Assert.Equal("+ 0", ((Text)Get(info, "info_myAtkBonus")).text);
		Assert.Equal("ar001,2;ar005,1", Server.Data[PlayerPrefsManager.KEY_ARTLIST]);
		Assert.Equal("", saved());
	}

	[Fact]
	public void GachaponChancesSumToOneAndTheWalkPicksTheGroupHoldingTheDraw()
	{
		GachaponConfig config = Resources.Load<GachaponConfig>("Data/Config/GachaponConfig");
		foreach (GachaponChance[] chances in new[] { config.goldItemChance, config.diamondItemChance })
		{
			// Each table's chances must total 1 to 4 decimal places, and each group must match at
			// least one item, so no draw can land on an empty group.
			Assert.Equal(1f, chances.Sum(c => c.chance), 4);
			foreach (GachaponChance c in chances) Assert.NotEmpty(ItemDatabase.GetItemTypeListByFilter(c.itemCategory, c.rarity));
		}
		Assert.NotEmpty(MonsterDatabase.GetMonsterTypesByTier(0));

		// the draw (seed: value) falls in a group's span of the running total
		Gachapon gachapon = new GameObject().AddComponent<Gachapon>();
		// GetRandomGroupByChance is private, so it is reached by reflection. Each call is seeded,
		// so its draw is the value listed beside the cases.
		MethodInfo walk = typeof(Gachapon).GetMethod("GetRandomGroupByChance", BindingFlags.Instance | BindingFlags.NonPublic);
		Func<int, GachaponChance[], GachaponChance> draw = (seed, chances) =>
		{
			UnityEngine.Random.InitState(seed);
			return (GachaponChance)walk.Invoke(gachapon, new object[] { chances });
		};
		GachaponChance[] gold = config.goldItemChance;
		var cases = new[] { (14, 0), (1, 0), (3, 1), (11, 2), (2, 3), (8, 4), (10, 5), (12, 5) }; // .04 .249 .29 .47 .77 .91 .95 .995
		// Each draw must return the group whose span of the running total holds it.
		foreach (var (seed, group) in cases) Assert.Same(gold[group], draw(seed, gold));
		// A table covering only half of the range: seed 1's .249 falls inside and picks the group,
		// while seed 2's .77 lies past the total and gives null.
		var half = new[] { new GachaponChance { chance = 0.5f } };
		Assert.Same(half[0], draw(1, half));
		Assert.Null(draw(2, half));
		// Here a zero-chance group after a full one is not reached: seed 12's .995 still picks the
		// first group.
		var whole = new[] { new GachaponChance { chance = 1f }, new GachaponChance { chance = 0f } };
		Assert.Same(whole[0], draw(12, whole));
	}

	[Fact]
	public void FreePullsWaitTheirIntervalsAndShowTheCountdown()
	{
		SavedPlayer();
		GachaponConfig config = Resources.Load<GachaponConfig>("Data/Config/GachaponConfig");
		DateTime now = ServerTimeCache.UtcNow;
		// The last free times are set so that 60 s remain for gold and 3661 s, or 1H 1M 1S, for
		// diamonds. The second strings allow for a second passing.
		PlayerPrefsManager.SetGachaponFreeGoldTime(now.AddSeconds(60 - config.freeGoldInterval));
		PlayerPrefsManager.SetGachaponFreeDiamondTime(now.AddSeconds(3661 - config.freeDiamondInterval));
		UserData.Instance.Diamond = 0;
		Gachapon g = Build<Gachapon>(c => c.transform.SetParent(Canvas(), false));
		Host.RunFrames(1);
		Assert.Contains(g.txtFreeGold.text, new[] { "0H 1M 0S", "0H 0M 59S" });
		Assert.Contains(g.txtFreeDiamond.text, new[] { "1H 1M 1S", "1H 1M 0S" });
		Assert.True(g.goGoldCost.activeSelf && g.goDiamondCost.activeSelf);
		// With no diamonds and no free pull, the diamond pull is refused.
		g.ButtonClick_GachaponDiamond();
		Assert.Equal("Insufficient diamond.", Dialog.messageText.text);
		Answer();

		// a minute later the gold pull is free, the diamond one still an hour away
		Later(61);
		// 61 s later, one second past the end, the gold countdown shows zero.
		Assert.Equal("0H 0M 0S", g.txtFreeGold.text);
		Assert.True(g.goGoldFree.activeSelf && g.goDiamondCost.activeSelf);
	}

	[Fact]
	public void ItemManagerAddsStacksDeductsAndRemovesAndSavesItsLists()
	{
		ItemType stone = ItemDatabase.GetItemType("es0102"), charm = ItemDatabase.GetItemType("ar001");
		// Adding the same type twice stacks 2 + 3 into one entry of 5. A null type adds nothing,
		// and a food pack is not kept as an item.
		ItemManager.AddItem(stone, 2);
		ItemManager.AddItem(stone, 3);
		ItemManager.AddItem(charm, 1);
		ItemManager.AddItem(ItemDatabase.GetItemType("fp001"), 1);
		ItemManager.AddItem(null, 1);
		Assert.Equal(5, Amount("es0102"));
		Assert.Single(ItemManager.myItemTable[ItemCategory.MATERIAL]);
		// Each add also writes the local material and artifact lists, serialized as id,amount
		// pairs.
		Assert.Equal("es0102,5", ItemListSerializer.Serialize(PlayerPrefsManager.GetMaterialList()));
		Assert.Equal("ar001,1", ItemListSerializer.Serialize(PlayerPrefsManager.GetArtifactList()));
		Assert.Null(ItemManager.GetItem(ItemDatabase.GetItemType("fp001")));

		ItemManager.DeductItem(stone, 4);
		Assert.Equal(1, Amount("es0102"));
		// Deducting more than is held removes the entry and empties its saved list. Deducting an
		// item that is not held raises no error.
		ItemManager.DeductItem(charm, 3);
		Assert.Null(ItemManager.GetItem(charm));
		Assert.Equal("", ItemListSerializer.Serialize(PlayerPrefsManager.GetArtifactList()));
		ItemManager.DeductItem(charm, 1);
		ItemManager.DeductItem(stone, 1);
		Assert.Empty(ItemManager.myItemTable[ItemCategory.MATERIAL]);
		// Food packs give 25, 50 and 100 food, and plain FOOD gives 0.
		Assert.Equal(new[] { 25, 50, 100, 0 }, new[] { ItemCategory.FOOD_PACK_1, ItemCategory.FOOD_PACK_2, ItemCategory.FOOD_PACK_3, ItemCategory.FOOD }.Select(ItemManager.GetFoodPackAmount));
	}

	[Fact]
	public void RarityGivesEachItsColourAndArtifactsOneStarMorePerRarity()
	{
		// Each rarity gets its own one of five colours, the first being white, and the colour from
		// the no-argument call is none of them.
		Color32[] colours = Enum.GetValues(typeof(Rarity)).Cast<Rarity>().Select(r => RarityHelper.GetRarityColor(r)).ToArray();
		Assert.Equal(5, colours.Distinct().Count());
		Assert.Equal(new Color32(255, 255, 255, 255), colours[0]);
		Assert.DoesNotContain(RarityHelper.GetRarityColor(), colours);

		GachaponResultDialog dialog = Build<GachaponResultDialog>();
		// Five star objects are placed under rarityStar for Show to switch on or off.
		for (int i = 0; i < 5; i++) new GameObject("Star").transform.SetParent(dialog.rarityStar, false);
		Func<string, int> stars = id =>
		{
			dialog.Show(ItemDatabase.GetItemType(id), null);
			return dialog.rarityStar.Cast<Transform>().Count(t => t.gameObject.activeSelf);
		};
		// ar001, ar003, ar004, ar005 and ar006 light one to five stars, and mc002 lights none. The
		// colour strip takes the rarity's colour.
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 0 }, new[] { "ar001", "ar003", "ar004", "ar005", "ar006", "mc002" }.Select(stars));
		dialog.Show(ItemDatabase.GetItemType("ar006"), null);
		Assert.Equal((Color)RarityHelper.GetRarityColor(Rarity.Legendary), dialog.rarityColor.color);
	}

	[Fact]
	public void UITransitionsReachTheirEndAndCallBackOnce()
	{
		var controller = Build<UISystemController>(c => c.transform.SetParent(Canvas(), false));
		UISystemView pop = View("Pop");
		// Three systems are set up: a pop, a fade that also pops vertically, and a slide over two
		// views with a 0.2 s delay between them.
		controller.AddNewUISystem(new TempUISystem("Pop", pop, LeanTweenType.easeOutBack) { isPop = true });
		var fade = new TempUISystem("Fade", View("Fade"), LeanTweenType.easeOutQuad);
		fade.SetFade(PopDirection.CENTER);
		fade.SetPop(PopDirection.VERTICAL);
		controller.AddNewUISystem(fade);
		var slides = new List<UISystemView> { View("A"), View("B") };
		var slide = new TempUISystem("Slide", slides, LeanTweenType.linear);
		slide.SetSlide(SlideInDirection.LEFT, SlideOutDirection.RIGHT);
		slide.SetDelayTime(0.2f);
		controller.AddNewUISystem(slide);
		Host.RunFrames(1);
		int calls = 0;

		// pop and fade in: scale 1 and opaque after (11 - speed 6) / 10 s, then one call back
		controller.ActivateUI(true, () => calls++, "Pop", "Fade");
		// At 0.4 s neither has finished. By 0.6 s each has called back once, so calls is 2, and
		// another second adds no more calls.
		Host.RunSeconds(0.4f);
		Assert.Equal(0, calls);
		Host.RunSeconds(0.2f);
		Assert.Equal(2, calls);
		Assert.Equal(new Vector2(1, 1), (Vector2)pop.transform.localScale);
		Assert.Equal(1f, fade.uiSystem.myGroup.alpha);
		Host.RunSeconds(1);
		Assert.Equal(2, calls);

		// out: squeezed flat, transparent, and moved off the canvas
		controller.ActivateUI(false, () => calls++, "Fade");
		// A vertical pop out squeezes the x scale to 0 and keeps y at 1.
		Host.RunSeconds(0.6f);
		Assert.Equal(3, calls);
		Assert.Equal(0f, fade.uiSystem.myGroup.alpha);
		Assert.Equal(new Vector2(0, 1), (Vector2)fade.uiSystem.transform.localScale);
		Assert.True(fade.uiSystem.transform.localPosition.x < fade.uiSystem.minBoundX);

		// a group slides in one after another; the last one calls back
		controller.ActivateUI(TransitionType.IN, () => calls++, "Slide");
		Assert.True(slides[1].transform.localPosition.x < slides[1].minBoundX);
		Host.RunSeconds(0.6f);
		Assert.Equal(3, calls);
		Host.RunSeconds(0.2f);
		Assert.Equal(4, calls);
		Assert.Equal(slides[1].originPos, slides[1].transform.localPosition);
		// Sliding out moves the views off the right edge, past maxBoundX.
		controller.ActivateUI(TransitionType.OUT, () => calls++, "Slide");
		Host.RunSeconds(0.8f);
		Assert.Equal(5, calls);
		Assert.True(slides[0].transform.localPosition.x > slides[0].maxBoundX);

		// on a moved and scaled canvas the group still slides back to where it was laid out
		Canvas().position = new Vector3(384, 683, 0);
		Canvas().localScale = new Vector3(0.5f, 0.5f, 1);
		controller.ActivateUI(TransitionType.IN, null, "Slide");
		Host.RunSeconds(0.8f);
		Assert.Equal(slides[1].originPos, slides[1].transform.localPosition);

		// opened and at once closed again: only the closing call back runs
		controller.ActivateUI(true, () => calls += 10, "Pop");
		controller.ActivateUI(false, () => calls++, "Pop");
		Host.RunSeconds(1);
		Assert.Equal(6, calls);
	}
}
