using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using GameSparks.StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs F1–F2: the friends list and the mailbox, between players who sign in one after another.
public class SocialTests : GameTest
{
	/// <summary>
	/// Ann lists Bob as a Facebook friend, which is what fills her Facebook tab; Bob and Cat list
	/// none.
	/// </summary>
	static readonly FacebookAccount Ann = new FacebookAccount { Id = "fb-ann", Name = "Ann Fb", FriendIds = { "fb-bob" } };
	static readonly FacebookAccount Bob = new FacebookAccount { Id = "fb-bob", Name = "Bob Fb" };
	static readonly FacebookAccount Cat = new FacebookAccount { Id = "fb-cat", Name = "Cat Fb" };

	// The device is started again and signs in with this Facebook account; a new account gets a name
	// and food as the tutorial gives them, and the tutorial's end uploads its whole save. Gives its server id.
	static string SignIn(FacebookAccount account)
	{
		Restart();
		PlayerPrefs.DeleteAll();
		FacebookStandIn.Account = account;
		OpenTitle();
		Host.Click(LoginUI.FBLogin.gameObject);
		// A returning account may raise no dialog, so Dialog is checked for null first.
		if (Dialog != null && Dialog.messageText.text == "New Player Login")
		{
			Answer();
			// Only the first word of the Facebook name is kept, so "Ann Fb" plays as "Ann", the
			// name later asserted on cards and messages.
			UserData.Instance.PlayerName = account.Name.Split(' ')[0];
			UserData.Instance.Food = 30;
			GameSparksManager.Instance.LinkAccount();
		}
		Host.RunFrames(1);
		Canvas();
		return GameSparksManager.Instance.currentPlayerData.playerGameSparkID;
	}

	// The friends panel as the home scene holds it.
	static FriendListView OpenFriends()
	{
		FriendListView view = Build<FriendListView>();
		view.friendSystemButton.gameObject.AddComponent<Image>();
		view.friendInfoPrefab = Build<MyFriendView>().gameObject;
		view.inviteFBFriendInfoPrefab = Build<InviteFriendView>().gameObject;
		view.randomPersonInfoPrefab = Build<InviteFriendView>().gameObject;
		// The insufficient-food label starts hidden so the gift test can see it being shown.
		view.friendInfoPrefab.GetComponent<MyFriendView>().insufficientFoodLabel.SetActive(false);
		// The controller is added only after every prefab field is set.
		view.gameObject.AddComponent<FriendListController>();
		Host.Click(view.friendSystemButton.gameObject);
		Host.RunFrames(1);
		return view;
	}

	static List<T> Cards<T>(FriendListView view) where T : Component
	{
		var t = view.friendGrid.transform;
		return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).GetComponent<T>()).ToList();
	}

	static MailboxView OpenMail()
	{
		MailboxView view = Build<MailboxView>();
		// Friend requests and gifts share one card layout.
		view.friendRequestMsgInfoPrefab = MailCard();
		view.giftMsgInfoPrefab = MailCard();
		// The notification starts inactive so a test can see the controller turn it on.
		view.newNotification.SetActive(false);
		view.gameObject.AddComponent<MailboxController>();
		Host.RunFrames(1);
		return view;
	}

	static GameObject MailCard()
	{
		FriendMessageBoxView card = Build<FriendMessageBoxView>();
		card.gameObject.AddComponent<Button>();
		card.senderText.AddComponent<Text>();
		card.senderInfoObj = Build<MyFriendView>().gameObject;
		// The sender info sits under the card, which is where the tests read it through
		// senderInfoObj.
		card.senderInfoObj.transform.SetParent(card.transform, false);
		return card.gameObject;
	}

	static List<FriendMessageBoxView> ShowMail(MailboxView view)
	{
		view.GetComponent<MailboxController>().ShowMail();
		Host.RunFrames(1);
		var t = view.mailGrid.transform;
		return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).GetComponent<FriendMessageBoxView>()).ToList();
	}

	static void Invite(string playerId)
	{
		GameSparksManager.Instance.InviteFriend(new List<string> { playerId });
	}

	// The first player invites the second, who accepts in the mailbox.
	static void Befriend(FacebookAccount from, FacebookAccount to, string toId)
	{
		SignIn(from);
		Invite(toId);
		SignIn(to);
		// The new player's only mail is the invite, so the first card is accepted, and Answer
		// closes the result dialog.
		ShowMail(OpenMail())[0].AcceptFriendRequestOnClick();
		Answer();
	}

	static void NextTab(FriendListView view)
	{
		// Tabs go from the friends list to Facebook, then to TappyFans.
		Host.Click(view.rightBtn.gameObject);
		Host.RunSeconds(0.4f);
	}

	[Fact]
	public void FriendsListInvitesFromTheFacebookAndTappyFansTabs()
	{
		// Ann signs in last, so she is the current player, and all three accounts exist on the
		// server for the TappyFans tab.
		string bob = SignIn(Bob), cat = SignIn(Cat), ann = SignIn(Ann);
		FriendListView view = OpenFriends();
		Assert.True(view.friendOptionPanel.activeSelf);
		Assert.Equal("Invite friends to play!", view.emptyFriendsLabel.text);

		// Facebook: Bob plays; invite him
		NextTab(view);
		Assert.Equal("Facebook", view.titleText.text);
		InviteFriendView card = Assert.Single(Cards<InviteFriendView>(view));
		Assert.Equal("Bob", card.name.text);
		Assert.Equal("Bob Fb", card.fbName.text);
		Assert.False(card.genderIcon.enabled);   // never chosen
		Host.Click(card.inviteButton.gameObject);
		Assert.Equal("Invite <color=purple>Bob</color> to friends list?", Dialog.messageText.text);
		Answer();
		// The invite disables the button, and the server records Bob's id in Ann's (the sender's)
		// PendingFriendRequest.
		Assert.False(card.inviteButton.interactable);
		Assert.Equal(new[] { bob }, GameSparksServer.FindPlayer(ann).PendingFriendRequest);

		// TappyFans: Bob (invited) and Cat; invite Cat
		NextTab(view);
		Assert.Equal("TappyFans", view.titleText.text);
		var cards = Cards<InviteFriendView>(view);
		Assert.Equal(new[] { "Bob", "Cat" }, cards.Select(c => c.name.text).OrderBy(n => n));
		// Bob's TappyFans card stays disabled because he is already invited.
		Assert.False(cards.Single(c => c.GsID == bob).inviteButton.interactable);
		Host.Click(cards.Single(c => c.GsID == cat).inviteButton.gameObject);
		Answer();
		Assert.Equal(new[] { bob, cat }, GameSparksServer.FindPlayer(ann).PendingFriendRequest);
	}

	[Fact]
	public void MailboxShowsTheRequestAndAcceptingMakesBothFriends()
	{
		string bob = SignIn(Bob), ann = SignIn(Ann);
		Invite(bob);
		SignIn(Bob);
		MailboxView mail = OpenMail();
		// The notification is active before any mail is shown and is cleared by showing it.
		Assert.True(mail.newNotification.activeSelf);

		FriendMessageBoxView card = Assert.Single(ShowMail(mail));
		Assert.False(mail.newNotification.activeSelf);
		Assert.Equal("<color=purple>Ann</color> wants to add you as friend!", card.messageText.text);
		MyFriendView sender = card.senderInfoObj.GetComponent<MyFriendView>();
		Assert.Equal("Ann", sender.name.text);
		// "30" is the food that SignIn gives a new account.
		Assert.Equal("30", sender.userFoodCount.text);
		Assert.Equal("Pudding", sender.monsterView.monsterName.text);
		Assert.Equal(1, sender.monsterView.monContainer.transform.childCount);

		card.AcceptFriendRequestOnClick();
		// The 30 in "1/30" is the cap that the full-list test runs into.
		Assert.Equal("<color=purple>Ann</color> is now your friend! \n Friends: 1/30", Dialog.messageText.text);
		Answer();
		// Accepting removes the request from the mailbox and links both players on the server.
		Assert.Empty(ShowMail(mail));
		Assert.Equal(new[] { ann }, GameSparksServer.FindPlayer(bob).Friends);
		Assert.Equal(new[] { bob }, GameSparksServer.FindPlayer(ann).Friends);
		Assert.Empty(GameSparksServer.FindPlayer(ann).PendingFriendRequest);

		// Ann is told, and finds Bob among her friends
		SignIn(Ann);
		mail = OpenMail();
		Assert.True(mail.newNotification.activeSelf);
		FriendMessageBoxView accepted = Assert.Single(ShowMail(mail));
		Assert.Equal("<color=purple>Bob</color> has accepted your friend request!", accepted.messageText.text);
		// A freshly opened mailbox shows no notification once the message has been shown.
		Assert.False(OpenMail().newNotification.activeSelf);
		accepted.DismissOnClick();
		Assert.Empty(ShowMail(mail));
		FriendListView friends = OpenFriends();
		MyFriendView friend = Assert.Single(Cards<MyFriendView>(friends));
		Assert.Equal("Bob", friend.name.text);
		Assert.Equal("Bob Fb", friend.fbName.text);
		Assert.Equal("Friends: 1/30", friends.currentFriendsCount.text);
	}

	[Fact]
	public void FriendsNeedAFacebookLogin()
	{
		SavedPlayer();
		Canvas();
		FriendListView view = OpenFriends();
		Assert.StartsWith("Login to Facebook", Dialog.messageText.text);
		Assert.False(view.friendOptionPanel.activeSelf);
	}

	[Fact]
	public void AGiftIsSentOnceForFoodAndGoldAndAcceptedFromTheMail()
	{
		string bob = SignIn(Bob), ann = SignIn(Ann);
		Befriend(Ann, Bob, bob);
		SignIn(Ann);
		int gold = UserData.Instance.Gold;
		FriendListView view = OpenFriends();
		MyFriendView card = Assert.Single(Cards<MyFriendView>(view));
		UserData.Instance.Food = 5;
		// 5 food is below the gift's cost of 10, so only the label appears and no dialog opens.
		Host.Click(card.giftButton.gameObject);
		Assert.True(card.insufficientFoodLabel.activeSelf);
		Assert.Null(Dialog);

		UserData.Instance.Food = 30;
		Host.Click(card.giftButton.gameObject);
		Assert.Equal("Send 10 food to <color=purple>Bob</color> ?", Dialog.messageText.text);
		Answer();
		// The gift costs 10 food (30 to 20) and earns 100 gold, and both values are written to the
		// sender's server data at once.
		Assert.Equal(20, UserData.Instance.Food);
		Assert.Equal(gold + 100, UserData.Instance.Gold);
		Player sender = GameSparksServer.FindPlayer(ann);
		Assert.Equal("20", sender.Data[PlayerPrefsManager.KEY_FOOD]);
		Assert.Equal((gold + 100).ToString(), sender.Data[PlayerPrefsManager.KEY_GOLD]);
		Assert.False(card.giftButton.interactable);
		// A newly built list also keeps the button disabled, so the once-only state outlives the
		// view.
		Assert.False(Assert.Single(Cards<MyFriendView>(OpenFriends())).giftButton.interactable);

		SignIn(Bob);
		MailboxView mail = OpenMail();
		FriendMessageBoxView gift = Assert.Single(ShowMail(mail));
		Assert.Equal("<color=purple>Ann</color> has send you some food!", gift.messageText.text);
		Assert.Equal("From Ann", gift.senderText.GetComponent<Text>().text);
		gift.AcceptGiftOnClick();
		// Bob's 30 food plus the 10 received gives 40, also stored on the server.
		Assert.Equal(40, UserData.Instance.Food);
		Assert.Equal("40", GameSparksServer.FindPlayer(bob).Data[PlayerPrefsManager.KEY_FOOD]);
		Assert.Empty(ShowMail(mail));
	}

	[Fact]
	public void FriendsWithNoDocumentOnTheServerLeaveNoTabOrMailLoading()
	{
		string bob = SignIn(Bob), cat = SignIn(Cat), ann = SignIn(Ann);
		SignIn(Bob);
		// Bob's message and the friendship edited directly on the server give Ann a mailbox entry
		// and a friend whose document is missing.
		GameSparksManager.Instance.SendMessageToFriends(new List<string> { ann });
		SignIn(Ann);
		GameSparksServer.FindPlayer(ann).Friends.Add(bob);
		GameSparksServer.FindPlayer(bob).Friends.Add(ann);
		GameSparksServer.FindPlayer(bob).NoDocument = true;
		GameSparksServer.FindPlayer(cat).NoDocument = true;
		Dictionary<string, object> data = null;
		GameSparksManager.Instance.GetAllFriendData(bob, d => data = d);
		// With NoDocument set, friend data comes back as an empty dictionary, not null.
		Assert.Empty(data);

		FriendListView view = OpenFriends();
		Host.RunFrames(2);
		Assert.Equal("Friends: 1/30", view.currentFriendsCount.text);
		// Each tab and the mailbox must finish without leaving the loading screen up.
		Assert.False(LoginUI.loadingScreen.activeSelf);
		NextTab(view);
		Assert.Equal("Facebook", view.titleText.text);
		Assert.False(LoginUI.loadingScreen.activeSelf);
		NextTab(view);
		Assert.Equal("TappyFans", view.titleText.text);
		Assert.False(LoginUI.loadingScreen.activeSelf);
		ShowMail(OpenMail());
		Assert.False(LoginUI.loadingScreen.activeSelf);
	}

	[Fact]
	public void AFriendWithNoLinkedAccountIsListed()
	{
		GameSparksServer.DeviceId = "device-dan";
		// This player signs in by device only, so it has no Facebook id.
		new GameSparks.Api.Requests.DeviceAuthenticationRequest().Send(null);
		string dan = GameSparksServer.CurrentPlayerId, ann = SignIn(Ann);
		GameSparksServer.FindPlayer(ann).Friends.Add(dan);
		GameSparksServer.FindPlayer(dan).Friends.Add(ann);
		// With empty external ids left out by the server, the friend entry still appears, with a
		// null playerExternal_id.
		GameSparksServer.OmitEmptyExternalIds = true;
		FriendListView view = OpenFriends();
		Host.RunFrames(2);
		Assert.Equal("Friends: 1/30", view.currentFriendsCount.text);
		Assert.Null(Assert.Single(GameSparksManager.Instance.FriendsList).playerExternal_id);
	}

	[Fact]
	public void RemovingAFriendEndsTheFriendshipOnBothSides()
	{
		string bob = SignIn(Bob), ann = SignIn(Ann);
		Befriend(Ann, Bob, bob);
		SignIn(Ann);
		FriendListView view = OpenFriends();
		// Answering the confirmation removes the friend from the view and the count, and clears
		// both sides on the server.
		Host.Click(Assert.Single(Cards<MyFriendView>(view)).removeButton.gameObject);
		Assert.Equal("Remove <color=purple>Bob</color> from friends list?", Dialog.messageText.text);
		Answer();

		Assert.Empty(Cards<MyFriendView>(view));
		Assert.Equal("Friends: 0/30", view.currentFriendsCount.text);
		Assert.Equal("Invite friends to play!", view.emptyFriendsLabel.text);
		Assert.Empty(GameSparksServer.FindPlayer(ann).Friends);
		Assert.Empty(GameSparksServer.FindPlayer(bob).Friends);
	}

	[Fact]
	public void ADeclinedOrDismissedRequestMakesNoFriends()
	{
		string bob = SignIn(Bob), ann = SignIn(Ann);
		Invite(bob);
		SignIn(Bob);
		MailboxView mail = OpenMail();
		// Declining asks for confirmation, then drops the request from the sender's
		// PendingFriendRequest.
		Assert.Single(ShowMail(mail)).DeclineFriendRequestOnClick();
		Assert.Equal("Decline friend request from <color=purple>Ann</color> ?", Dialog.messageText.text);
		Answer();
		Assert.Empty(ShowMail(mail));
		Assert.Empty(GameSparksServer.FindPlayer(ann).PendingFriendRequest);

		// invited again, Bob dismisses the mail unanswered
		SignIn(Ann);
		Invite(bob);
		SignIn(Bob);
		mail = OpenMail();
		// Dismissing clears the mail without an answer, and neither side gains a friend.
		Assert.Single(ShowMail(mail)).DismissOnClick();
		Assert.Empty(ShowMail(mail));
		Assert.Empty(GameSparksServer.FindPlayer(ann).Friends);
		Assert.Empty(GameSparksServer.FindPlayer(bob).Friends);
	}

	[Fact]
	public void AFullFriendsListRefusesInvitesAndAccepts()
	{
		// Thirty device-only players made Ann's friends fill her list to the cap.
		var others = Enumerable.Range(0, 30).Select(i =>
		{
			GameSparksServer.DeviceId = "device-x" + i;
			new GameSparks.Api.Requests.DeviceAuthenticationRequest().Send(null);
			return GameSparksServer.CurrentPlayerId;
		}).ToList();
		string bob = SignIn(Bob), cat = SignIn(Cat), ann = SignIn(Ann);
		Invite(bob);
		foreach (string other in others)
		{
			GameSparksServer.FindPlayer(ann).Friends.Add(other);
			GameSparksServer.FindPlayer(other).Friends.Add(ann);
		}

		// Ann's list is full: she cannot invite Cat
		FriendListView view = OpenFriends();
		Host.RunFrames(30);   // a picture download each
		Assert.Equal("Friends: 30/30", view.currentFriendsCount.text);
		NextTab(view);
		NextTab(view);
		// Two tab moves reach TappyFans; the full list blocks the invite, so Ann's pending list
		// still holds only Bob.
		Host.Click(Cards<InviteFriendView>(view).Single(c => c.GsID == cat).inviteButton.gameObject);
		Assert.Equal("Your friendslist is full!", Dialog.messageText.text);
		Assert.Equal(new[] { bob }, GameSparksServer.FindPlayer(ann).PendingFriendRequest);

		// nor can Bob accept her earlier request: it is declined
		SignIn(Bob);
		MailboxView mail = OpenMail();
		// Accepting a request from a player whose list is full is refused, and the request is
		// removed rather than left pending.
		Assert.Single(ShowMail(mail)).AcceptFriendRequestOnClick();
		Assert.Equal("<color=purple>Ann</color> friendslist is full!", Dialog.messageText.text);
		Answer();
		Assert.Empty(ShowMail(mail));
		Assert.Empty(GameSparksServer.FindPlayer(bob).Friends);
		Assert.Empty(GameSparksServer.FindPlayer(ann).PendingFriendRequest);
	}
}
