/*
 * Exercises the home screen, its dialogs, the bottom bar and the cheat console end to end, along
 * with the monster, item and stamina rules they display. Most tests start from LogInHome, which
 * puts a saved player in MainMonScene. They then act through Host taps, clicks, drags and key
 * presses, and move time forward with Later. Each outcome is read in three places: the UI
 * components, the in-memory singletons such as UserData and MonsterManager, and Server.Data, the
 * uploaded save. Some tests call Restart and log in again to show that a change lasts into the
 * next session.
 */
using System;
using System.Linq;
using Facebook.Unity;
using GameSparks.StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs H1–H12: the home screen, its dialogs, the bottom bar and the cheat console; and the rules beneath.
public class HomeTests : GameTest
{
	/// <summary>A player whose whole save was uploaded (a guest, or a Facebook account), at home, with the scene built.</summary>
	private static MainMonScene LogInHome(FacebookAccount facebook = null)
	{
		SavedPlayer(facebook);
		AfterLoading("MainMonScene");
		MainMonScene home = OpenHome();
		// The two frames run after OpenHome. A test that must change the scene's fields first, as
		// the back-key test does, repeats these steps itself and makes its edits between OpenHome
		// and the frames.
		Host.RunFrames(2);
		return home;
	}

	private static string StaminaText(StaminaInfo info)
	{
		return ((Text)Get(info, "remainingTimeTxt")).text;
	}

	// The seconds shown, allowing the real second that may pass while the test runs.
	private static void AssertSeconds(int seconds, StaminaInfo info)
	{
		// With 300 expected, either "300 seconds" or "299 seconds" passes.
		Assert.Contains(StaminaText(info), new[] { seconds + " seconds", (seconds - 1) + " seconds" });
	}

	[Fact]
	public void HeaderShowsThePlayerAndTheirStock()
	{
		MainMonScene home = LogInHome();
		Top1Panel top1 = Build<Top1Panel>();
		Top2Panel top2 = Build<Top2Panel>();
		UserData.Instance.PlayerName = "Ann";
		UserData.Instance.Exp = 40;
		UserData.Instance.Stamina = 3;
		// The values are written only to UserData, and a frame runs before the labels are read, so
		// the panels must refresh from UserData on their own.
		Host.RunFrames(1);

		Assert.Equal(new[] { "Ann", "1", "40" }, new[] { home.textPlayerName.text, home.textLevel.text, home.textExp.text });
		// Exp 40 gives a bar of 0.4, so the level-1 bar fills at 100 exp: 40 / 100 = 0.4.
		Assert.Equal(0.4f, home.barExp.Value, 3);
		Assert.Equal("Sprites/Avatars/av0001", home.imgAvatar.sprite.name);
		Assert.Equal(new[] { "Ann", "1", "40" }, new[] { top2.txtPlayerName.text, top2.txtLevel.text, top2.txtExp.text });
		Assert.Equal(0.4f, top2.barExp.Value, 3);
		// Gold, diamonds and food are the saved player's starting stock. Only stamina was changed
		// above, and it is shown against a maximum of 10.
		Assert.Equal(new[] { "1000", "10", "50", "3/10" }, new[] { top1.txtGold.text, top1.txtDiamond.text, top1.txtFood.text, top1.txtStamina.text });
	}

	[Fact]
	public void TappingTheFrontMonsterFeedsItAndSavesOrSaysInsufficientFood()
	{
		MainMonScene home = LogInHome();
		Monster mon = MonsterManager.Instance.GetActiveMonsters()[0];
		float exp = mon.Exp;
		// A tap on the scene feeds the front monster: one food is spent, hunger rises by
		// hungerPerFood and exp rises by expPerFood.
		Tap(home);

		Assert.Equal(49, UserData.Instance.Food);
		Assert.Equal(5f + GameConfig.instance.hungerPerFood, mon.Hunger, 1);
		// Exp may come out up to one higher, because active monsters also gain exp as real time
		// passes.
		Assert.InRange(mon.Exp, exp + GameConfig.instance.expPerFood, exp + GameConfig.instance.expPerFood + 1);
		// The save is delayed: nothing has been uploaded 0.3 s after the tap, but the food count
		// has been uploaded by 0.6 s.
		Host.RunSeconds(0.3f);
		Assert.False(Server.Data.ContainsKey(PlayerPrefsManager.KEY_FOOD));
		Host.RunSeconds(0.3f);
		Assert.Equal("49", Server.Data[PlayerPrefsManager.KEY_FOOD]);
		MonsterData saved = MonsterSerializer.Deserialize(Server.Data[mon.MonsterId]);
		// The saved record shows hunger 6 and exp +25, so in this config one tap adds 1 hunger to
		// the starting 5 and adds 25 exp.
		Assert.Equal(6f, saved.hunger, 1);
		Assert.InRange(saved.exp, exp + 25, exp + 26);

		// With no food, a tap changes neither food nor exp and only shows the floating message.
		UserData.Instance.Food = 0;
		exp = mon.Exp;
		Tap(home);
		Assert.Equal(0, UserData.Instance.Food);
		Assert.InRange(mon.Exp, exp, exp + 1);
		Assert.Contains(home.floatingText.GetComponentsInChildren<Text>(), t => t.text == "Insufficient food");
	}

	[Fact]
	public void SwipingBringsAnotherMonsterToTheFront()
	{
		MainMonScene home = LogInHome();
		ActiveMonPanel panel = home.activeMonPanel;
		Monster[] mons = MonsterManager.Instance.GetActiveMonsters();
		// A 300-pixel drag to the left across the panel turns the wheel one slot forward, and a
		// second of running lets the turn settle.
		Host.PointerDown(panel.gameObject, new Vector2(600, 600));
		Host.Drag(panel.gameObject, new Vector2(600, 600), new Vector2(300, 600));
		Host.PointerUp(panel.gameObject, new Vector2(300, 600));
		Host.RunSeconds(1);

		Assert.Equal(1, panel.currentIndex);
		// Only the new front monster is fed: mons[1] goes to 1 hunger while mons[0] keeps its 5.
		Tap(home);
		Assert.Equal(1f, mons[1].Hunger, 1);
		Assert.Equal(5f, mons[0].Hunger, 1);

		// choosing a slot turns the wheel to it, the one shown included
		panel.SetCurrentIndex(1);
		Host.RunSeconds(1);
		Assert.Equal(1, panel.currentIndex);
		panel.SetCurrentIndex(0);
		Host.RunSeconds(1);
		Assert.Equal(0, panel.currentIndex);
	}

	[Fact]
	public void ActiveMonstersGrowWithServerTimeAndShowTheEvolveBadge()
	{
		MainMonScene home = LogInHome();
		ActiveMonSlot slot = home.activeMonPanel.slotList[0];
		Monster mon = MonsterManager.Instance.GetActiveMonsters()[0];
		// Later moves time 600 s ahead. At 1 exp per second, 100 of that fills level 1 and 500 is
		// left at level 2, with 20 spare for real time. Hunger falls 1 per 360 s, so 5 - 600/360 =
		// 3.33, which shows as 3 and as a bar of 0.333. The exp bar of 0.5 is 500 of level 2's
		// 1000.
		Later(600);

		Assert.Equal(new[] { "2", "3" }, new[] { slot.textLevel.text, slot.textHunger.text });
		Assert.InRange(int.Parse(slot.textExp.text), 500, 520);
		Assert.Equal((5 - 600f / 360) / 10, slot.barHunger.Value, 2);
		Assert.Equal(0.5f, slot.barExp.Value, 1);
		Assert.Equal("60", home.activeMonPanel.slotList[1].textExp.text);
		Assert.False(slot.goEvolve.activeSelf);

		// Seven taps add 7 hunger to about 3.33, and the total is held at the cap of 10.
		for (int i = 0; i < 7; i++) Tap(home);
		Assert.Equal(10f, mon.Hunger, 1);
		// Three more hours cover the last 500 exp of level 2 and stop at level 3, where this
		// monster can evolve. The slot then swaps its level badge for the evolve badge.
		Later(600 + 3 * 3600);
		Assert.Equal(3, mon.Level);
		Assert.True(slot.goEvolve.activeSelf);
		Assert.False(slot.goLevel.activeSelf);
	}

	[Fact]
	public void EvolvingSpendsTheMaterialsAndLastsAfterTheNextLogin()
	{
		MainMonScene home = LogInHome();
		EvolveDialog dialog = home.evolveDialog;
		Monster mon = MonsterManager.Instance.GetActiveMonsters()[0];
		// 100000 exp takes the front monster to its top level, so the tap opens the evolve dialog
		// instead of feeding.
		mon.IncreaseExp(100000);
		ItemManager.AddItem(ItemDatabase.GetItemType("es0101"), 1);
		Tap(home);

		Assert.True(dialog.gameObject.activeSelf);
		// The dialog lists four elements. With one es0101 owned, the first element's material
		// shows 1/1. Choosing the second element shows 0/1 and disables Confirm, so the required
		// material follows the chosen element.
		Assert.Equal(4, dialog.elementContainer.childCount);
		Assert.Equal("1/1", dialog.trnMaterialContainer.GetComponentInChildren<Text>().text);
		Assert.True(dialog.btnConfirm.interactable);
		Host.Click(dialog.elementContainer.GetChild(1).gameObject);
		Host.RunFrames(1);
		Assert.Equal("0/1", dialog.trnMaterialContainer.GetComponentInChildren<Text>().text);
		Assert.False(dialog.btnConfirm.interactable);
		Host.Click(dialog.elementContainer.GetChild(0).gameObject);
		Host.RunFrames(1);
		// Confirm spends the material and turns the monster into the evolved type at level 4, with
		// a new name and skill. It then uploads the monster record and the now empty material
		// list.
		Host.Click(dialog.btnConfirm.gameObject);

		Assert.Null(Amount("es0101"));
		Assert.Equal(new object[] { "mt010101", 4, "Flampud", "sk0101" }, new object[] { mon.TypeId, mon.Level, mon.MonsterName, mon.MonsterSkill.skillId });
		Assert.True(dialog.evolveSuccess.activeSelf);
		Assert.Contains(";mt010101;", Server.Data[mon.MonsterId]);
		Assert.Equal("", Server.Data[PlayerPrefsManager.KEY_MATLIST]);

		// Restarting and starting again from the title shows that the evolved monster carries into
		// a new session.
		Restart();
		OpenTitle();
		Host.Click(LoginUI.StartBtn.gameObject);
		Host.RunFrames(1);
		Monster back = MonsterManager.Instance.GetActiveMonsters()[0];
		Assert.Equal(new object[] { "mt010101", 4, "Flampud" }, new object[] { back.TypeId, back.Level, back.MonsterName });
	}

	[Fact]
	public void ProfileShowsThePlayerAndPicksAnAvatar()
	{
		MainMonScene home = LogInHome(new FacebookAccount { Id = "fb-ann", Name = "Ann" });
		PlayerProfile profile = home.playerProfile;
		// Two uses make the second active monster the favourite, which is the monster the profile
		// shows.
		MonsterManager.Instance.GetActiveMonsters()[1].UseCount = 2;
		UserData.Instance.TapCount = 77;
		// 26 h 5 min 30 s of play is shown as 1D 2H 5M, with the seconds dropped.
		Later(26 * 3600 + 5 * 60 + 30);
		home.ButtonClick_PlayerProfile();

		Assert.True(profile.gameObject.activeSelf);
		Assert.Equal("1D 2H 5M", profile.txtTimePlayed.text);
		Assert.Equal(new[] { "Pudding", "1", "3", "77" }, new[] { profile.txtMonName.text, profile.txtMonLevel.text, profile.txtMonOwned.text, profile.txtTapCount.text });

		profile.ButtonClick_Avatar();
		Assert.True(home.selectAvatarDialog.gameObject.activeSelf);
		Assert.False(profile.gameObject.activeSelf);
		var avatars = ((ScrollRectManager)Get(home.selectAvatarDialog, "scrollRectManager")).GetItemList();
		Assert.Equal(5, avatars.Count);
		// A Facebook player's avatar list starts with a Facebook entry. Index 3 picks av0003,
		// which is stored locally, uploaded, and shown on the profile once the picker hands back
		// to it.
		Assert.Equal("fb0000", avatars[0].GetComponent<AvatarObject>().avatarId);
		Host.Click(avatars[3]);
		Host.RunFrames(1);

		Assert.Equal("av0003", UserData.Instance.AvatarId);
		Assert.Equal("av0003", Server.Data[PlayerPrefsManager.KEY_AVATARID]);
		Assert.False(home.selectAvatarDialog.gameObject.activeSelf);
		Assert.True(profile.gameObject.activeSelf);
		Assert.Equal("Sprites/Avatars/av0003", profile.imgProfilePic.sprite.name);
	}

	[Fact]
	public void RenamingChecksTheNameAndCostsTenDiamonds()
	{
		MainMonScene home = LogInHome();
		EditInfo edit = home.editInfo;
		var input = (InputField)Get(edit, "nameInputfield");
		var error = ((GameObject)Get(edit, "nameErrorTxt")).GetComponent<Text>();
		var confirm = (Button)Get(edit, "confirmationBtn");
		home.ButtonClick_PlayerProfile();
		home.playerProfile.ButtonClick_Edit();
		Assert.True(edit.gameObject.activeSelf);

		// Names are checked before any cost is asked: two letters fail the 3-to-15 rule, and a
		// word caught by the name filter fails the second check.
		input.text = "Al";
		Host.Click(confirm.gameObject);
		Assert.Equal("Please input 3 to 15 alphanumeric characters.", error.text);
		input.text = "Shithead";
		Host.Click(confirm.gameObject);
		Assert.Equal("Your name is not appropriate. Please try again.", error.text);

		input.text = "Alice";
		Host.Click(confirm.gameObject);
		// A valid name first asks the player to confirm the 10-diamond cost. Confirming spends the
		// starting 10 diamonds, uploads the name and the diamonds, and closes the editor after the
		// success message.
		Assert.Contains("10</color> diamonds", Dialog.messageText.text);
		Answer();
		Assert.Equal("Player info updated.", Dialog.messageText.text);
		Answer();
		Assert.Equal(new[] { "Alice", "0" }, new[] { UserData.Instance.PlayerName, UserData.Instance.Diamond.ToString() });
		Assert.Equal(new[] { "Alice", "0" }, new[] { Server.Data[PlayerPrefsManager.KEY_PLAYERNAME], Server.Data[PlayerPrefsManager.KEY_DIAMOND] });
		Assert.Equal("Alice", home.playerProfile.txtPlayerName.text);
		Assert.False(edit.gameObject.activeSelf);

		// With 0 diamonds left, a second rename is refused and the old name stays.
		home.playerProfile.ButtonClick_Edit();
		input.text = "Bobby";
		Host.Click(confirm.gameObject);
		Assert.Equal("Insufficient diamond.", Dialog.messageText.text);
		Answer();
		Assert.Equal("Alice", UserData.Instance.PlayerName);
	}

	[Fact]
	public void SettingsMuteAtOnceKeepItAndOpenTheCharts()
	{
		MainMonScene home = LogInHome();
		SettingDialog settings = home.settingDialog;
		home.ButtonClick_Setting();
		Host.RunFrames(1);
		Assert.True(settings.gameObject.activeSelf);
		Assert.True(settings.goSoundOn.activeSelf);

		// Each switch takes effect at once: every AudioSource on the SoundManager is muted while
		// the dialog stays open.
		settings.ButtonClick_SoundSwitch();
		settings.ButtonClick_MusicSwitch();
		Assert.False(SoundManager.Instance.GetIsSoundEffectsOn());
		Assert.False(SoundManager.Instance.GetIsBackgroundMusicOn());
		Assert.True(SoundManager.Instance.GetComponents<AudioSource>().All(a => a.mute));
		Assert.True(settings.goSoundOff.activeSelf && settings.goMusicOff.activeSelf);
		Assert.False(settings.goSoundOn.activeSelf || settings.goMusicOn.activeSelf);

		// Each chart and the credits page opens from the settings and closes with its own Close
		// button.
		settings.ButtonClick_ElementChart();
		Assert.True(home.elementChartDialog.gameObject.activeSelf);
		home.elementChartDialog.ButtonClick_Close();
		Assert.False(home.elementChartDialog.gameObject.activeSelf);
		settings.ButtonClick_EvolveChart();
		Assert.True(home.characterEvolveDialog.gameObject.activeSelf);
		home.characterEvolveDialog.ButtonClick_Close();
		settings.ButtonClick_CreditsPage();
		Assert.True(home.creditsPageDialog.gameObject.activeSelf);
		home.creditsPageDialog.ButtonClick_Close();
		Assert.False(home.characterEvolveDialog.gameObject.activeSelf || home.creditsPageDialog.gameObject.activeSelf);
		// The website button opens the game's site, and the opened address is checked in
		// Application.openedUrls.
		settings.ButtonClick_Website();
		Assert.Contains("http://www.gamesite.example/", Application.openedUrls);
		settings.ButtonClick_Close();
		Assert.False(settings.gameObject.activeSelf);

		// After Restart the title screen starts with both switches still off, so the choice was
		// stored.
		Restart();
		OpenTitle();
		Assert.False(SoundManager.Instance.GetIsSoundEffectsOn());
		Assert.False(SoundManager.Instance.GetIsBackgroundMusicOn());
	}

	[Fact]
	public void BackClosesTheSettingsOnAHomeScreenWithoutTheChartsAndCredits()
	{
		SavedPlayer();
		AfterLoading("MainMonScene");
		MainMonScene home = OpenHome();
		// The three chart and credits dialogs are removed before the frames run, and Escape must
		// still close the settings without them.
		home.elementChartDialog = null;
		home.characterEvolveDialog = null;
		home.creditsPageDialog = null;
		Host.RunFrames(2);
		home.ButtonClick_Setting();
		Host.PressKey(KeyCode.Escape);
		Host.RunFrames(1);
		Assert.False(home.settingDialog.gameObject.activeSelf);
	}

	[Fact]
	public void LinkingAGuestToAnEmptyFacebookAccountMovesTheDataThere()
	{
		MainMonScene home = LogInHome();
		// A distinct gold value lets the test find this save on the Facebook player afterwards.
		UserData.Instance.Gold = 4321;
		home.ButtonClick_Setting();
		FacebookStandIn.Account = new FacebookAccount { Id = "fb-ann", Name = "Ann" };
		// This Facebook account has no data, so linking copies the guest's save to it: the gold,
		// the monster id list, and diamonds raised from 10 to 15.
		home.settingDialog.ButtonClick_Facebook();

		Assert.Equal("Link successful", Dialog.messageText.text);
		Answer();
		Assert.True(GameSparksManager.Instance.IsFBLoggedIn());
		Assert.True(PlayerPrefsManager.GetFacebookLogin());
		Assert.Equal(15, UserData.Instance.Diamond);
		Player fb = GameSparksServer.FindPlayerByFacebookId("fb-ann");
		Assert.Equal(new[] { "4321", "15" }, new[] { fb.Data[PlayerPrefsManager.KEY_GOLD], fb.Data[PlayerPrefsManager.KEY_DIAMOND] });
		Assert.Equal(Server.Data[PlayerPrefsManager.KEY_MONIDLIST], fb.Data[PlayerPrefsManager.KEY_MONIDLIST]);
		// One frame after the message is dismissed, the game reloads through LoadingScene.
		Host.RunFrames(1);
		Assert.Equal("LoadingScene", Scene);
	}

	[Fact]
	public void LinkingToAFacebookAccountWithDataAsksWhichToKeep()
	{
		// Bob's player first gets a save with 777 gold. Clearing PlayerPrefs after Restart makes
		// the next login a new guest, which is then given 1500 gold.
		var bob = new FacebookAccount { Id = "fb-bob", Name = "Bob" };
		LogInHome(bob);
		UserData.Instance.Gold = 777;
		PlayerPrefsManager.SaveModifiedData();
		Restart();
		PlayerPrefs.DeleteAll();
		MainMonScene home = LogInHome();
		UserData.Instance.Gold = 1500;

		FacebookStandIn.Account = bob;
		home.settingDialog.ButtonClick_Facebook();
		// Bob's account already holds data, so the player must choose. Declining keeps the guest
		// logged in without Facebook, with its 1500 gold saved both locally and on the guest's
		// server record.
		Assert.StartsWith("This account already link to other account.", Dialog.messageText.text);
		Answer(false);
		Assert.False(GameSparksManager.Instance.IsFBLoggedIn());
		Assert.False(PlayerPrefsManager.GetFacebookLogin());
		Player guest = GameSparksServer.FindPlayerByDevice(GameSparksServer.DeviceId);
		Assert.Equal(guest.Id, GameSparksServer.CurrentPlayerId);
		Assert.Equal(1500, PlayerPrefsManager.GetUserGold(0));
		Assert.Equal("1500", guest.Data[PlayerPrefsManager.KEY_GOLD]);

		// Accepting on the second try switches to Bob's server player, replaces the guest's gold
		// with Bob's 777, and reloads.
		home.settingDialog.ButtonClick_Facebook();
		Answer();
		Host.RunFrames(1);
		Assert.Equal(GameSparksServer.FindPlayerByFacebookId("fb-bob").Id, GameSparksServer.CurrentPlayerId);
		Assert.True(PlayerPrefsManager.GetFacebookLogin());
		Assert.Equal(777, UserData.Instance.Gold);
		Assert.Equal("LoadingScene", Scene);
	}

	[Fact]
	public void LogoutClearsTheDataAndGoesToTheTitle()
	{
		MainMonScene home = LogInHome(new FacebookAccount { Id = "fb-ann", Name = "Ann" });
		Assert.True(FB.IsLoggedIn);
		// Logout asks first. Once confirmed, it logs out of Facebook, clears the current server
		// player and the local save, and loads the title; GetUserGold falling back to its -1
		// default shows the save is gone.
		home.settingDialog.ButtonClick_Logout();
		Assert.Equal("Are you sure you want to logout?", Dialog.messageText.text);
		Answer();
		Host.RunFrames(1);

		Assert.False(FB.IsLoggedIn);
		Assert.Null(GameSparksServer.CurrentPlayerId);
		Assert.Equal(-1, PlayerPrefsManager.GetUserGold(-1));
		Assert.False(PlayerPrefsManager.GetIsLoggedIn());
		AfterLoading("TitleScene");
	}

	[Fact]
	public void TheStoreOpensClosesAndHoldsTheServerTimeReloadWhileOpen()
	{
		MainMonScene home = LogInHome();
		home.ButtonClick_Store();
		Assert.True(home.storeDialog.gameObject.activeSelf);

		// The server clock is moved two hours ahead and a resume is sent while the store is open,
		// yet the cached time must stay at device time.
		GameSparksServer.Clock = () => DateTime.UtcNow.AddHours(2);
		Host.PauseApplication(false);
		Assert.InRange((ServerTimeCache.UtcNow - DateTime.UtcNow).TotalHours, -0.01, 0.01);

		// Closing the store applies the held reload, so the cache then reads the server's time two
		// hours ahead.
		home.storeDialog.Close();
		Assert.False(home.storeDialog.gameObject.activeSelf);
		Assert.InRange((ServerTimeCache.UtcNow - DateTime.UtcNow).TotalHours, 1.99, 2.01);
	}

	[Fact]
	public void BottomBarSavesThenLoadsEachScene()
	{
		LogInHome();
		var buttons = new (Action<BottomPanel> Click, string Scene)[]
		{
			(b => b.ButtonClick_Character(), "MonsterInventory"), (b => b.ButtonClick_Item(), "ItemInventory"),
			(b => b.ButtonClick_WorldMap(), "WorldMap"), (b => b.ButtonClick_Gachapon(), "Gachapon"), (b => b.ButtonClick_Home(), "MainMonScene")
		};
		// Gold goes up by one before each button, so each upload can be told apart from the one
		// before it. A new bar is built for each press.
		int gold = 1000;
		foreach (var button in buttons)
		{
			BottomPanel bar = Build<BottomPanel>();
			UserData.Instance.Gold = ++gold;
			button.Click(bar);
			Host.RunFrames(1);
			Assert.Equal(button.Scene, Scene);
			// For the home button only the scene load is checked, not a save.
			if (button.Scene != "MainMonScene") Assert.Equal(gold.ToString(), Server.Data[PlayerPrefsManager.KEY_GOLD]);
		}
	}

	[Fact]
	public void CheatConsoleAsksThePasswordThenCheatsAndSavesOnClose()
	{
		MainMonScene home = LogInHome();
		Build<TestConsoleButton>().ButtonClick_ShowConsole();
		Host.RunFrames(1);
		TestConsole console = UnityEngine.Object.FindObjectOfType<TestConsole>();
		Transform root = console.transform;
		// The console is placed under the Canvas.
		Assert.Equal("Canvas", root.parent.name);

		// A wrong password leaves the cheat panel hidden. The right one shows the panel and hides
		// the password form.
		root.Find("Authentication/Password").GetComponent<InputField>().text = "1234";
		Host.Click(root.Find("Authentication/Enter").gameObject);
		Assert.False(root.Find("Main").gameObject.activeSelf);
		root.Find("Authentication/Password").GetComponent<InputField>().text = "0104";
		Host.Click(root.Find("Authentication/Enter").gameObject);
		Assert.True(root.Find("Main").gameObject.activeSelf);
		Assert.False(root.Find("Authentication").gameObject.activeSelf);

		// Each cheat adds to the starting stock: gold goes from 1000 to 2000, diamonds from 10 to
		// 110, food from 50 to 1050 and level from 1 to 2. The 3 owned monsters gain 29 more, each
		// material and artifact arrives once, five dungeons are unlocked and the food exp
		// multiplier becomes 100.
		foreach (string cheat in new[] { "Gold1000", "Diamond100", "Food1000", "Level1", "AllMon", "AllMat", "AllArtifact", "UnlockAllDungeon", "FoodExpX100" })
			Host.Click(root.Find("Main/" + cheat).gameObject);
		Assert.Equal(new[] { 2000, 110, 1050, 2 }, new[] { UserData.Instance.Gold, UserData.Instance.Diamond, UserData.Instance.Food, UserData.Instance.Level });
		Assert.Equal(3 + 29, MonsterManager.Instance.GetMonsterList().Count);
		Assert.All(ItemDatabase.itemTypeList.Where(t => t.category == ItemCategory.MATERIAL || t.category == ItemCategory.ARTIFACT), t => Assert.Equal(1, ItemManager.GetItem(t).amount));
		Assert.Equal(5, DungeonManager.GetUnlockedDungeonList().Count);
		Assert.Equal(100, home.foodExpMultiplier);

		// Closing destroys the console, which Unity's overloaded == then reports as null, and
		// uploads the changed stock.
		Host.Click(root.Find("Close").gameObject);
		Host.RunFrames(1);
		Assert.True(console == null);
		Assert.Equal(new[] { "2000", "110", "2" }, new[] { Server.Data[PlayerPrefsManager.KEY_GOLD], Server.Data[PlayerPrefsManager.KEY_DIAMOND], Server.Data[PlayerPrefsManager.KEY_LEVEL] });
	}

	[Fact]
	public void FeedingStopsAtTheLevelLimitAndTheNextTapOpensTheEvolveDialog()
	{
		MainMonScene home = LogInHome();
		Monster mon = MonsterManager.Instance.GetActiveMonsters()[0];
		// 100 exp finishes level 1 and 1000 finishes level 2, which leaves 1990 at level 3, 10
		// short of its 2000 cap.
		mon.IncreaseExp(100 + 1000 + 1990);
		Assert.Equal(3, mon.Level);
		// This tap spends one food and adds 25 exp, but exp stops at 2000. The next tap, made at
		// the cap, opens the evolve dialog and spends no food.
		Tap(home);

		Assert.Equal(49, UserData.Instance.Food);
		Assert.Equal(new[] { 3, 2000 }, new[] { mon.Level, (int)mon.Exp });
		Assert.False(home.evolveDialog.gameObject.activeSelf);
		Tap(home);
		Assert.Equal(49, UserData.Instance.Food);
		Assert.True(home.evolveDialog.gameObject.activeSelf);
	}

	[Fact]
	public void HungerAndIdleExpStopAtTheirCapsAndEvolvingNeedsBoth()
	{
		DateTime now = ServerTimeCache.UtcNow;
		// Builds a Flampud last updated hoursAgo before now, with hunger 10. InitMon(true) brings
		// it up to now, adding exp for the time passed.
		Func<int, float, double, Monster> flampud = (level, exp, hoursAgo) =>
		{
			var m = new Monster("mi00009", "mt010101", level, exp, 10, now.AddHours(-hoursAgo), "F", 0, "", now);
			m.InitMon(true);
			return m;
		};
		// One hour gives 3600 exp at level 9 and at level 10 alike, with no level-up. Evolving
		// needs level 10 and a full 6000 exp.
		Monster mon = flampud(9, 0, 1);
		Assert.Equal(new[] { 9, 3600 }, new[] { mon.Level, (int)mon.Exp });
		Assert.False(mon.CanEvolve());
		mon = flampud(10, 0, 1);
		Assert.Equal(new[] { 10, 3600 }, new[] { mon.Level, (int)mon.Exp });
		Assert.False(mon.CanEvolve());
		// Starting from 3000, the hour would give 6600 but stops at the 6000 cap. The monster can
		// now evolve, though Flampud is not the last evolution.
		mon = flampud(10, 3000, 1);
		Assert.Equal(new[] { 10, 6000 }, new[] { mon.Level, (int)mon.Exp });
		Assert.True(mon.CanEvolve());
		Assert.False(mon.IsEvolveMax());

		// 0.2 h is 720 s, which costs 2 of the 10 hunger at 1 per 360 s. Adding 5 then stops at
		// 10.
		mon = flampud(4, 0, 0.2);
		Assert.Equal(8f, mon.Hunger, 2);
		mon.IncreaseHunger(5);
		Assert.Equal(10f, mon.Hunger, 2);
		// An mt010401 at level 40 with maxed exp both can evolve and reports that it is at its
		// final evolution.
		var last = new Monster("mi00010", "mt010401", 40, 0, 10, now, "L", 0, "", now);
		last.IncreaseExp(1000000);
		Assert.True(last.CanEvolve() && last.IsEvolveMax());
	}

	[Fact]
	public void TheFavouriteIsTheMostUsedThenTheHighestLevelThenAnActiveMonster()
	{
		NewPlayer();
		MonsterManager mm = MonsterManager.Instance;
		Monster[] active = mm.GetActiveMonsters();
		// While every use count is 0, the added Flampud outranks the three starting monsters.
		Monster flampud = mm.AddMonster("mt010101");
		Assert.Same(flampud, mm.GetFavouriteMonster());
		// Use count is checked first: one use lifts active[2] above Flampud. When both have one
		// use, Flampud wins again on the next rule.
		active[2].UseCount = 1;
		Assert.Same(active[2], mm.GetFavouriteMonster());
		flampud.UseCount = 1;
		Assert.Same(flampud, mm.GetFavouriteMonster());

		// With Flampud at -1, the rest at 0 and a second Pudding added, the first active monster
		// is picked. Once the new Pudding takes slot 0 it is picked instead, so slot order decides
		// among equals.
		flampud.UseCount = -1;
		active[2].UseCount = 0;
		Monster pudding = mm.AddMonster("mt010000");
		Monster first = active[0];
		Assert.Same(first, mm.GetFavouriteMonster());
		mm.SetActiveMonster(pudding, 0);
		Assert.Same(pudding, mm.GetFavouriteMonster());
	}

	[Fact]
	public void ArtifactsAddTheirValuesAndPercentagesOfTheStats()
	{
		DateTime now = DateTime.UtcNow;
		Func<string, Monster> flampud = artifact => new Monster("mi00009", "mt010101", 6, 0, 10, now, "F", 0, artifact, now);
		// With no artifact every bonus is 0. The expected stats are a base plus two steps of
		// per-level growth: 19 HP, 4.6 attack and 1.8 defense per step.
		Monster plain = flampud("");
		Assert.Equal(238 + 19 * 2, plain.Hp);
		Assert.Equal(40 + 4.6f * 2, plain.Attack, 3);
		Assert.Equal(11 + 1.8f * 2, plain.Defense, 3);
		Assert.Equal(new[] { 0f, 0f, 0f }, new[] { plain.BonusHp, plain.BonusAttack, plain.BonusDefense });

		// ar001 adds a flat 30 HP. ar005 adds 10% of HP, cut to an int, plus a flat 20 attack and
		// 10 defense, and ar006 adds 20% of all three stats. For example, plain HP is 238 + 38 =
		// 274, so ar005 gives (int)27.4 = 27.
		Monster charm = flampud("ar001");
		Assert.Equal(new[] { 30f, 0f, 0f }, new[] { charm.BonusHp, charm.BonusAttack, charm.BonusDefense });
		Monster mixed = flampud("ar005");
		Assert.Equal((int)(plain.Hp * 0.1f), mixed.BonusHp);
		Assert.Equal(new[] { 20f, 10f }, new[] { mixed.BonusAttack, mixed.BonusDefense });
		Monster crown = flampud("ar006");
		Assert.Equal((int)(plain.Hp * 0.2f), crown.BonusHp);
		Assert.Equal(plain.Attack * 0.2f, crown.BonusAttack, 3);
		Assert.Equal(plain.Defense * 0.2f, crown.BonusDefense, 3);
	}

	// H1's StaminaInfo, over server time.
	[Fact]
	public void StaminaShowsTheSecondsToTheNextPointUntilFull()
	{
		LogInHome();
		Top1Panel top1 = Build<Top1Panel>();
		// The countdown label is a Text child added under the panel's staminainfo object, which
		// Activate shows and hides.
		StaminaInfo info = Build<StaminaInfo>(s => Child(((GameObject)Get(s, "staminainfo")).transform, "Text", typeof(Text)));
		int regen = GameConfig.instance.staminaRegenTime;
		// Activate shows the panel, and at 10 of 10 stamina it reads Full.
		info.Activate();
		Host.RunFrames(1);
		Assert.Equal("Full", StaminaText(info));

		// At 4 stamina the countdown starts at one full regen period and falls with server time.
		// After 100 + 2 × regen seconds two points have been gained, giving 6/10, and the
		// countdown is back at regen − 100.
		UserData.Instance.Stamina = 4;
		Later(0);
		AssertSeconds(regen, info);
		Later(100);
		AssertSeconds(regen - 100, info);
		Assert.Equal("4/10", top1.txtStamina.text);
		Later(100 + 2 * regen);
		AssertSeconds(regen - 100, info);
		Assert.Equal("6/10", top1.txtStamina.text);
		// 100 + 6 × regen seconds reach 10 points, where regeneration stops and the panel shows
		// Full.
		Later(100 + 6 * regen);
		Assert.Equal("Full", StaminaText(info));
		Assert.Equal("10/10", top1.txtStamina.text);

		// A second Activate hides the panel again.
		info.Activate();
		Assert.False(((GameObject)Get(info, "staminainfo")).activeSelf);
	}
}
