using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.StandIn;
using UnityEngine;
using Xunit;

// The rules the start rests on: versions, the save formats, stamina, idle growth, server errors.
public class RuleTests : GameTest
{
	[Fact]
	public void GameVersionsCompareByValueAndPrintWhatTheyParse()
	{
		Assert.True(new GameVersion("0.8.9") < new GameVersion(0, 9, 0));
		// Version parts compare as numbers, not text: minor 10 beats minor 9 even though "10"
		// sorts before "9" as a string.
		Assert.True(new GameVersion("0.10.0") > new GameVersion(0, 9, 5));
		// The major part decides first, so 1.0.0 outranks any 0.x.y however large.
		Assert.True(new GameVersion("1.0.0") > new GameVersion(0, 99, 99));
		Assert.False(new GameVersion(0, 9, 0) < new GameVersion("0.9.0"));
		Assert.True(new GameVersion("1.2.3") == new GameVersion(1, 2, 3));
		Assert.False(new GameVersion("1.2.3") != new GameVersion(1, 2, 3));
		// Printing a parsed version and parsing the printed text again gives the same text.
		Assert.Equal("1.2.3", new GameVersion(new GameVersion(1, 2, 3).ToString()).ToString());
		Assert.True(new GameVersion(string.Empty) < new GameVersion(0, 8, 0));
	}

	[Fact]
	public void SaveFormatsReadBackWhatTheyWrite()
	{
		DateTime time = new DateTime(2017, 6, 1, 10, 0, 0, DateTimeKind.Utc);
		var monster = new Monster("mi00007", "mt010101", 5, 12.5f, 3.25f, time, "Blaze", 4, "ar001", time.AddDays(-2));
		// Comparing the serialized strings before and after the round trip checks every written
		// field at once, without needing equality on Monster.
		MonsterData data = MonsterSerializer.Deserialize(MonsterSerializer.Serialize(monster));
		Monster back = MonsterFactory.CreateMonster(data);
		Assert.Equal(MonsterSerializer.Serialize(monster), MonsterSerializer.Serialize(back));
		Assert.Equal("ar001", back.ArtifactEquipped.id);
		Assert.Equal(time.AddDays(-2), back.CreationTime);

		// Entries are separated by ';' and each entry is typeId,amount.
		List<Item> items = ItemListSerializer.Deserialize("es0101,2;pt001,1");
		Assert.Equal(new[] { "es0101", "pt001" }, items.Select(i => i.typeId));
		Assert.Equal(new[] { 2, 1 }, items.Select(i => i.amount));
		Assert.Equal("es0101,2;pt001,1", ItemListSerializer.Serialize(items));
		Assert.Empty(ItemListSerializer.Deserialize(""));

		StaminaValue stamina = StaminaValue.Deserialize(new StaminaValue(7, time).Serialize());
		Assert.Equal(7, stamina.lastStamina);
		Assert.Equal(time, stamina.lastTime);

		PlayerPrefsManager.SetUnlockedDungeonList(new List<DungeonUnlock> { new DungeonUnlock("dg_0001", 3), new DungeonUnlock("dg_0002", 0) });
		// Unlocked dungeons come back in the order written, and a zero rating is kept.
		Assert.Equal(new[] { "dg_0001:3", "dg_0002:0" }, PlayerPrefsManager.GetUnlockedDungeonList().Select(d => d.dungeonId + ":" + d.rating));
	}

	[Fact]
	public void ClearedDataDropsItsPendingChangesAndAResetDataOutlivesItsBackup()
	{
		SavedPlayer();
		UserData.Instance.Gold = 5;
		PlayerPrefsManager.ClearAllData();
		bool saved = false;
		// Gold changed before ClearAllData must not keep the later save from finishing; its
		// callback firing is the check.
		PlayerPrefsManager.SaveModifiedData(() => saved = true);
		Assert.True(saved);

		PlayerPrefsManager.ResetToBackupData();
		UserData.Instance.Gold = 7;
		PlayerPrefsManager.ClearBackupData();
		// A gold change made after ResetToBackupData survives ClearBackupData and is read back
		// through GetUserGold, whose argument is the fallback.
		Assert.Equal(7, PlayerPrefsManager.GetUserGold(0));
	}

	[Fact]
	public void StaminaRegeneratesWithTimeUpToTheCap()
	{
		GameConfig config = GameConfig.instance;
		// 2.5 regen periods ago gives exactly 2 whole steps, so stamina 1 becomes 1 + 2 ×
		// staminaRegenValue; the half period is not credited.
		PlayerPrefsManager.SetUserStamina(new StaminaValue(1, DateTime.UtcNow.AddSeconds(-2.5 * config.staminaRegenTime)));
		UserData.Instance.UserDataRefresh();
		Assert.Equal(1 + 2 * config.staminaRegenValue, UserData.Instance.Stamina);

		// Three days of regrowth is asserted to stop at MaxStamina.
		PlayerPrefsManager.SetUserStamina(new StaminaValue(1, DateTime.UtcNow.AddDays(-3)));
		UserData.Instance.UserDataRefresh();
		Assert.Equal(UserData.Instance.MaxStamina, UserData.Instance.Stamina);

		UserData.Instance.Stamina = 0;
		Assert.Equal(0, UserData.Instance.Stamina);
	}

	[Fact]
	public void ActiveMonstersGrowWhileFedAndStopWhenHungry()
	{
		GameConfig config = GameConfig.instance;
		MonsterType type = MonsterDatabase.GetMonsterType("mt010101");
		int seconds = 150;
		// Experience starts at 0 and hunger at 10, with the last time 150 s back; hunger falls by
		// 150 / hungerDegenTime.
		var fed = new Monster("mi00001", type.typeId, type.startingLevel, 0, 10, DateTime.UtcNow.AddSeconds(-seconds), "A", 0, "", DateTime.UtcNow);
		fed.InitMon(true);
		Assert.Equal(10 - (float)seconds / config.hungerDegenTime, fed.Hunger, 2);
		// If the 150 s of experience crossed a level, the starting level's max experience is added
		// back so the total still equals seconds × expPerSecond.
		Assert.Equal(seconds * config.expPerSecond, fed.Exp + (fed.Level > type.startingLevel ? LevelManager.GetMonsterMaxExp(type.startingLevel) : 0), 0);

		// Hunger 0.1 lasts only 0.1 × hungerDegenTime seconds, so growth stops there and hunger
		// rests at 0 rather than going negative.
		var hungry = new Monster("mi00002", type.typeId, type.startingLevel, 0, 0.1f, DateTime.UtcNow.AddDays(-1), "B", 0, "", DateTime.UtcNow);
		hungry.InitMon(true);
		Assert.Equal(0f, hungry.Hunger);
		Assert.Equal(0.1f * config.hungerDegenTime * config.expPerSecond, hungry.Exp, 0);

		var idle = new Monster("mi00003", type.typeId, type.startingLevel, 0, 10, DateTime.UtcNow.AddDays(-1), "C", 0, "", DateTime.UtcNow);
		// With InitMon(false) no idle experience is applied, even after a day.
		idle.InitMon(false);
		Assert.Equal(0f, idle.Exp);

		Assert.False(fed.CanEvolve());
		// A huge gain stops at levelLimit with Exp held at MaxExp, and only then does CanEvolve
		// turn true.
		fed.IncreaseExp(1000000);
		Assert.Equal(type.levelLimit, fed.Level);
		Assert.Equal(fed.MaxExp, fed.Exp);
		Assert.True(fed.CanEvolve());
	}

	[Fact]
	public void ServerErrorsAreShownAndRetried()
	{
		OpenTitle();
		// Offline, the guest login ends in a "timeout" dialog; answering it must also hide the
		// loading screen.
		GameSparksServer.Offline = true;
		Host.Click(LoginUI.GuestLogin.gameObject);
		Assert.Equal("timeout", Dialog.messageText.text);
		Answer();
		Assert.False(LoginUI.loadingScreen.activeSelf);

		GameSparksServer.Offline = false;
		Host.Click(LoginUI.GuestLogin.gameObject);
		GameSparksServer.Offline = true;
		Answer();
		// Login starts online, then the server goes offline before the dialog is answered, so the
		// following server-time call fails with the connect message.
		GameSparksManager.Instance.GetServerTime(t => { }, true);
		Assert.Equal("Failed to connect to server.", Dialog.messageText.text);
		GameSparksServer.Clock = () => DateTime.UtcNow.AddHours(1);
		GameSparksServer.Offline = false;
		bool loaded = false;
		ServerTimeCache.LoadServerTime(t => loaded = true);
		Assert.True(loaded);
	}

	[Fact]
	public void WithoutInternetTheGameAsksToRetry()
	{
		OpenTitle();
		// With no reachability, LoadServerTime shows a dialog and holds back its callback.
		Application.internetReachability = NetworkReachability.NotReachable;
		DateTime? loaded = null;
		ServerTimeCache.LoadServerTime(t => loaded = t);
		Assert.Equal("No internet connection", Dialog.messageText.text);
		Assert.Null(loaded);

		Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		// After a fresh device signs in and two dialogs are answered, the callback given earlier
		// fires with a time.
		GameSparksServer.DeviceId = "device-0002";
		Host.Click(LoginUI.GuestLogin.gameObject);
		Answer();
		Answer();
		Assert.NotNull(loaded);
	}
}
