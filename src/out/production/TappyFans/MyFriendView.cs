using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A friend's card with their monster, the gift and the remove buttons.
/// </summary>
public class MyFriendView : FriendInfoView
{
	public FriendMonsterView monsterView;

	public Button giftButton;
	public Image giftImage;
	public Sprite giftSentSprite;
	public Button removeButton;
	public GameObject insufficientFoodLabel;

	public void SendGift(Action onClick)
	{
		giftButton.onClick.AddListener(() => onClick());
	}

	public void DisableGiftBtn()
	{
		giftButton.interactable = false;
	}

	/// <summary>
	/// Shows that the gift was sent.
	/// </summary>
	public void GiftToFriend()
	{
		giftImage.sprite = giftSentSprite;
		DisableGiftBtn();
	}

	public void ShowInsufficientFood()
	{
		insufficientFoodLabel.SetActive(true);
		Invoke("HideInsufficientFood", 1.5f);
	}

	void HideInsufficientFood()
	{
		insufficientFoodLabel.SetActive(false);
	}

	public void RemoveFriend(Action onClick)
	{
		removeButton.onClick.AddListener(() => onClick());
	}
}
