using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's card with the invite button.
/// </summary>
public class InviteFriendView : FriendInfoView
{
	public Button inviteButton;
	public Image inviteImage;
	public Sprite inviteSprite;
	public Sprite invitedSprite;
	public Sprite friendAddedSprite;

	public void InviteFriend(Action onClick)
	{
		inviteButton.onClick.AddListener(() => onClick());
	}

	public void DisableInviteBtn()
	{
		inviteButton.interactable = false;
	}

	/// <summary>
	/// Shows the invite as sent (true) or not (false).
	/// </summary>
	public void SetInviteButtonSprite(bool value)
	{
		inviteImage.sprite = value ? invitedSprite : inviteSprite;
		inviteButton.interactable = !value;
	}

	/// <summary>
	/// Shows that the player is a friend already.
	/// </summary>
	public void SetFriendAddedSprite()
	{
		inviteImage.sprite = friendAddedSprite;
		DisableInviteBtn();
	}
}
