/*
 * Drives the start of the game end to end: the splash sequence, the title screen, converting an
 * old offline save to the server, guest and Facebook logins, retries after server failures, and
 * the server clock refresh on resume. Most tests set up local preferences or server state, open
 * the title, act through Host clicks and key presses, advance time with RunFrames or RunSeconds,
 * and then check the scene, the dialog text, the singletons and the stored server data. Server
 * failures come from setting GameSparksServer.Offline or FailingRequest before a request and
 * clearing them after it, so the order of those lines matters.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using GameSparks.StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs S1–S8: the splash, the title screen, the server and the logins.
public class StartTests : GameTest
{
	[Fact]
	public void SplashFadesEachImageInAndOutThenLoadsTheTitle()
	{
		SplashScreens splash = Build<SplashScreens>();
		var container = (GameObject)Get(splash, "splashScreenContainer");
		Image first = new GameObject("Logo1", typeof(Image)).GetComponent<Image>();
		new GameObject("Logo2", typeof(Image)).transform.SetParent(container.transform, false);
		first.transform.SetParent(container.transform, false);
		// Logo1 is parented after Logo2, so this moves it to the front; the assertions on first
		// rely on it being the image the splash shows first.
		first.transform.SetAsFirstSibling();

		// At 1.55 s the first logo is fully faded in. By 3.05 s it is hidden but no scene has
		// loaded yet. By 6.15 s the title scene is loaded.
		Host.RunSeconds(1.55f);
		Assert.True(first.gameObject.activeSelf);
		Assert.Equal(1f, first.color.a, 2);
		Host.RunSeconds(1.5f);
		Assert.False(first.gameObject.activeSelf);
		Assert.Equal("", Scene);
		Host.RunSeconds(3.1f);
		Assert.Equal("TitleScene", Scene);
	}

	[Fact]
	public void TitleShowsTheNewDevicePanelSendsAnalyticsAndQuitsOnEscape()
	{
		TitleScene title = OpenTitle();

		Assert.True(LoginUI.LoginPanelNew.activeInHierarchy);
		Assert.False(LoginUI.LoginPanel.activeInHierarchy);
		Assert.Contains(GooglePlayServiceController.Instance.googleAnalytics.hits, h => h.screenName == "TitleScreen");
		// The start button's scale is expected to be the canvas height over 1366, so a canvas 683
		// tall would give 0.5.
		Assert.Equal(title.canvas.sizeDelta.y / 1366, title.startButton.localScale.x, 3);
		Assert.False(title.loadingPage.activeSelf);

		Host.PressKey(KeyCode.Escape);
		// One frame is run so that the title's update can see the Escape key.
		Host.RunFrames(1);
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void OldOfflineSaveIsUploadedWhenGoingOnline()
	{
		// Version 0.8.5 marks the preferences as an old offline save, which opening the title
		// offers to convert.
		PlayerPrefs.SetString(PlayerPrefsManager.KEY_VERSION, "0.8.5");
		PlayerPrefs.SetInt(PlayerPrefsManager.KEY_GOLD, 1234);
		PlayerPrefs.SetString(PlayerPrefsManager.KEY_PLAYERNAME, "Ann");

		OpenTitle();
		Assert.Equal("Tappymon is now going online.", Dialog.messageText.text);
		Answer();

		Assert.Equal("Convert Successful", Dialog.messageText.text);
		Assert.Equal("1234", Server.Data[PlayerPrefsManager.KEY_GOLD]);
		Assert.Equal("Ann", Server.Data[PlayerPrefsManager.KEY_PLAYERNAME]);
		// No monster list was stored, yet three ids are expected on the server after the
		// conversion.
		Assert.Equal("mi00001,mi00002,mi00003", Server.Data[PlayerPrefsManager.KEY_MONIDLIST]);
		Assert.Equal(CurrentVersion.GetVersion(), PlayerPrefsManager.GetVersion());
		Answer();
		Assert.True(LoginUI.LoginPanel.activeInHierarchy);
	}

	[Fact]
	public void OldSaveWithAnEmptyMonsterListIsReadAndUploadedOnceTheServerAnswers()
	{
		PlayerPrefs.SetString(PlayerPrefsManager.KEY_VERSION, "0.8.5");
		PlayerPrefs.SetString(PlayerPrefsManager.KEY_MONIDLIST, "");
		Assert.Empty(PlayerPrefsManagerBackup.GetMonsterList());

		OpenTitle();
		// Going offline just for the answer makes the first upload fail without a dialog. The
		// conversion is retried and succeeds within 3.1 s once the server is back.
		GameSparksServer.Offline = true;
		Answer();
		GameSparksServer.Offline = false;
		Assert.Null(Dialog);
		Host.RunSeconds(3.1f);
		Assert.Equal("Convert Successful", Dialog.messageText.text);
		// The empty list is uploaded as an empty string rather than being left out.
		Assert.Equal("", Server.Data[PlayerPrefsManager.KEY_MONIDLIST]);
	}

	[Fact]
	public void NewGuestGetsTheStarterMonstersAndGoesToTheTutorial()
	{
		OpenTitle();
		Host.Click(LoginUI.GuestLogin.gameObject);

		Assert.Equal("New Player Login", Dialog.messageText.text);
		Answer();
		Host.RunFrames(1);

		Assert.Equal("FirstTime", Scene);
		// A new guest starts at tutorial step 0 with the configured starter monsters, in the same
		// order, and the starting gold.
		Assert.Equal(0, TutorialManager.TutorialProgress);
		Assert.Equal(GameConfig.instance.initialMonsterDataList.Select(m => m.typeId),
			MonsterManager.Instance.GetMonsterList().Select(m => m.TypeId));
		Assert.Equal(GameConfig.instance.initialGold, UserData.Instance.Gold);
		Assert.NotNull(GameSparksServer.FindPlayerByDevice(GameSparksServer.DeviceId));
	}

	[Fact]
	public void ReturningGuestGetsTheSavedGameBackAndGoesHome()
	{
		SavedPlayer();
		// The changed gold is saved before Restart, so the 4321 checked after login has to come
		// back from the saved game.
		UserData.Instance.Gold = 4321;
		PlayerPrefsManager.SaveModifiedData();
		Restart();

		OpenTitle();
		// A saved player gets the returning login panel rather than the new-device one.
		Assert.True(LoginUI.LoginPanel.activeInHierarchy);
		Host.Click(LoginUI.StartBtn.gameObject);
		Host.RunFrames(1);
		AfterLoading("MainMonScene");

		Assert.Equal(4321, UserData.Instance.Gold);
		Assert.Equal(3, MonsterManager.Instance.GetMonsterList().Count);
		Assert.Equal("True", Server.Data[PlayerPrefsManager.KEY_IS_ACTIVE]);
		Assert.True(Server.Data.ContainsKey(PlayerPrefsManager.KEY_LAST_LOGIN));
	}

	[Fact]
	public void ReturningGuestWithAnEmptyPartySlotLogsIn()
	{
		SavedPlayer();
		// Removing the second party member leaves its slot null. The login has to load a party
		// with that gap and keep it.
		Monster removed = MonsterManager.Instance.GetActiveMonsters()[1];
		MonsterManager.Instance.RemoveMonster(removed);
		PlayerPrefsManager.SaveModifiedData();
		Restart();

		OpenTitle();
		Host.Click(LoginUI.StartBtn.gameObject);
		Host.RunFrames(1);
		AfterLoading("MainMonScene");
		Assert.Null(MonsterManager.Instance.GetActiveMonsters()[1]);
		Assert.DoesNotContain(removed.MonsterId, MonsterManager.Instance.GetMonsterList().Select(m => m.MonsterId));
	}

	[Fact]
	public void ALoginWhoseAccountDetailsFailIsAFailureAndTheNextTapLogsIn()
	{
		OpenTitle();
		// Only the account details request fails, and the login counts as a failure: there is no
		// new-player dialog and no loading screen.
		GameSparksServer.FailingRequest = "AccountDetailsRequest";
		Host.Click(LoginUI.GuestLogin.gameObject);
		Assert.NotEqual("New Player Login", Dialog.messageText.text);
		Assert.False(LoginUI.loadingScreen.activeSelf);
		bool? named = null;
		// The callback has already run when this call returns, so named is false rather than null.
		GameSparksManager.Instance.GetComponent<GameSparksController>().DeviceAuthenticationLogin("Ann", (ok, response) => named = ok);
		Assert.False(named);

		GameSparksServer.FailingRequest = null;
		// Answer dismisses the failure dialog. With the request no longer failing, the next tap
		// reaches the new-player dialog.
		Answer();
		Host.Click(LoginUI.GuestLogin.gameObject);
		Assert.Equal("New Player Login", Dialog.messageText.text);
	}

	[Fact]
	public void ServerRequestsNeedNoCallback()
	{
		var gs = GameSparksManager.Instance.GetComponent<GameSparksController>();
		gs.DeviceAuthenticationLogin("Ann");
		gs.DeviceAuthenticationLogin();
		string me = Server.Id;
		// Each query is sent once online and once offline with no callback, and the test passes if
		// none of them throws. The loop ends with Offline still true, so the last login is sent
		// offline.
		foreach (bool offline in new[] { false, true })
		{
			GameSparksServer.Offline = offline;
			gs.GetSpecificDataQuery(new List<string> { "giftedList" });
			gs.GetSpecificFriendDataQuery(me, new List<string> { "giftedList" });
			gs.GetFixedFriendDataQuery(me);
			gs.GetFixedFriendDataQuery(new List<string> { me });
			gs.GetGSFriendListCount(me);
			gs.GetFBIdFromGS(me);
		}
		gs.DeviceAuthenticationLogin();
	}

	[Fact]
	public void AFailedFacebookFlagIsSentAgainSecondsLaterNotAtOnce()
	{
		NewPlayer();
		Assert.Equal("False", Server.FBLoggedIn);
		// The flag is sent while offline, so it fails. The resend must not come at once: it comes
		// between 2.5 s and 3.1 s later.
		GameSparksServer.Offline = true;
		GameSparksManager.Instance.GetComponent<GameSparksController>().FBLoggedInOnline(true);
		GameSparksServer.Offline = false;
		Host.RunSeconds(2.5f);
		Assert.Equal("False", Server.FBLoggedIn);
		Host.RunSeconds(0.6f);
		Assert.Equal("True", Server.FBLoggedIn);
	}

	[Fact]
	public void FacebookLoginOfANewAccountStartsTheTutorial()
	{
		FacebookStandIn.Account = new FacebookAccount { Id = "fb-ann", Name = "Ann", Email = "ann@example.com" };
		OpenTitle();
		Host.Click(LoginUI.FBLogin.gameObject);

		Assert.Equal("New Player Login", Dialog.messageText.text);
		Answer();
		Host.RunFrames(1);
		Assert.Equal("FirstTime", Scene);
		Assert.True(GameSparksManager.Instance.IsFBLoggedIn());
		Assert.NotNull(GameSparksServer.FindPlayerByFacebookId("fb-ann"));
	}

	[Fact]
	public void FacebookLoginOfAnAccountWithDataGoesHomeAndWarnsOfAnotherAccount()
	{
		SavedPlayer(new FacebookAccount { Id = "fb-ann", Name = "Ann", Email = "ann@example.com" });
		// The local Facebook id differs from the one the saved account is linked to, and this
		// triggers the warning at start.
		PlayerPrefsManager.SetFacebookId("fb-bob");
		Restart();

		OpenTitle();
		Host.Click(LoginUI.StartBtn.gameObject);
		Assert.Contains("A different Facebook account is detected", Dialog.messageText.text);
		Answer();
		Host.RunFrames(1);
		Assert.Equal("LoadingScene", Scene);
		// After the answer, the local id is replaced by the account's own id.
		Assert.Equal("fb-ann", PlayerPrefsManager.GetFacebookId());
		Assert.Equal(3, MonsterManager.Instance.GetMonsterList().Count);
	}

	[Fact]
	public void CancelledFacebookLoginStaysOnTheTitle()
	{
		// No Facebook account is set before the tap, so the login ends without a dialog, a
		// Facebook session or a scene change.
		OpenTitle();
		Host.Click(LoginUI.FBLogin.gameObject);
		Host.RunFrames(1);

		Assert.Null(Dialog);
		Assert.False(GameSparksManager.Instance.IsFBLoggedIn());
		Assert.Equal("", Scene);
	}

	[Fact]
	public void OldStartButtonGoesToTheTutorialOrHome()
	{
		TitleScene title = OpenTitle();
		// Tutorial step 3 sends the old start button to the tutorial, and step -1 sends it home.
		TutorialManager.TutorialProgress = 3;
		title.ButtonClick_Start();
		Host.RunFrames(1);
		Assert.Equal("FirstTime", Scene);

		title = OpenTitle();
		TutorialManager.TutorialProgress = -1;
		title.ButtonClick_Start();
		// Scene still reads FirstTime from the earlier load at 0.5 s. The home scene loads between
		// 0.5 s and 0.8 s after the tap.
		Host.RunSeconds(0.5f);
		Assert.Equal("FirstTime", Scene);
		Host.RunSeconds(0.3f);
		Assert.Equal("MainMonScene", Scene);
	}

	[Fact]
	public void ResumingReloadsTheServerTime()
	{
		SavedPlayer();
		Restart();
		OpenTitle();
		Host.Click(LoginUI.StartBtn.gameObject);
		Build<ReloadData>();
		// The server clock is moved five hours ahead after login, so the cache can only match it
		// by reloading when the app resumes.
		GameSparksServer.Clock = () => System.DateTime.UtcNow.AddHours(5);

		Host.PauseApplication(false);

		Assert.True(ServerTimeCache.HasInited);
		// The 0.01 h margin allows for the time between reading the server clock and this check.
		Assert.InRange((ServerTimeCache.UtcNow - System.DateTime.UtcNow).TotalHours, 4.99, 5.01);
	}
}
