/*
 * Avatar picker that fills a scroll list from the avatar database, adding a first entry with the
 * FB picture when IsFBLoggedIn is true. Show activates the dialog and asks ScrollRectManager to
 * build the rows. One of the two finish methods then binds each row to an avatar id, a sprite and
 * the click handler. A click stores the new avatar id, sends analytics events and saves player
 * data; after the save, OnAvatarChange fires and the dialog closes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SelectAvatarDialog : MonoBehaviour
{
	private const string FB_AVATAR_ID = "fb0000";
	
	[SerializeField] GameObject avatarTemplate;
	[SerializeField] ScrollRectManager scrollRectManager;
	
	public Action OnClose;
	public Action OnAvatarChange;
	
	void Awake ()
	{
		// Detaching the template keeps it out of the dialog's visible hierarchy, while it stays
		// available as the row template passed to ShowList.
		avatarTemplate.transform.SetParent(null, false);
	}
	
	public void ButtonClick_Avatar(GameObject target)
	{
		string previousAvatarId = UserData.Instance.AvatarId;
		UserData.Instance.AvatarId = target.GetComponent<AvatarObject>().avatarId;
		
		// Example: switching from any avatar to the FB picture logs the FB event, but choosing the
		// FB picture again does not. A non-FB choice logs its avatar id on every click, even if it
		// is unchanged.
		if(previousAvatarId != FB_AVATAR_ID && UserData.Instance.AvatarId == FB_AVATAR_ID)
		{
			GooglePlayServiceController.Instance.GATrackEvent("Profile", "Picture", "FB pic", 1L);
		}
		
		if(UserData.Instance.AvatarId != FB_AVATAR_ID)
		{
			GooglePlayServiceController.Instance.GATrackEvent("Profile", "Picture", "Avatar " + UserData.Instance.AvatarId, 1L);
		}
		
		// OnAvatarChange and the close happen only inside the save callback, when
		// PlayerPrefsManager invokes it.
		PlayerPrefsManager.SaveModifiedData(() =>
		{
			if(OnAvatarChange != null)
			{
				OnAvatarChange();
			}
			ButtonClick_Close();
		}, true);
	}
	
	public void ButtonClick_Close()
	{
		// With no OnClose handler this does nothing, not even playing the close sound.
		if(OnClose != null)
		{
			SoundManager.Instance.PlayCloseButtonSound();
			OnClose();
		}
	}
	
	public void Show(bool value)
	{
		gameObject.SetActive(value);
		
		if(value)
		{
			var templateRect = avatarTemplate.GetComponent<RectTransform>();
			if(GameSparksManager.Instance.IsFBLoggedIn())
			{
				// One extra row is requested for the FB picture. FinishLoadingWithFB puts that
				// picture at index 0 and shifts the avatars by one, so item 3 shows avatar 2.
				scrollRectManager.ShowList(templateRect, AvatarDatabase.Instance.list.Length + 1, FinishLoadingWithFB);
			} else
			{
				scrollRectManager.ShowList(templateRect, AvatarDatabase.Instance.list.Length, FinishLoadingWithoutFB);
			}
		}
	}
	
	/// <summary>
	/// first entry shows the social network picture, the rest show the avatars
	/// </summary>
	private void FinishLoadingWithFB()
	{
		List<GameObject> itemList = scrollRectManager.GetItemList();
		AvatarData[] avatarList = AvatarDatabase.Instance.list;
		
		for(int i = 0; i < itemList.Count; i++)
		{
			GameObject item = itemList[i];
			if(i != 0)
			{
				AvatarData avatar = avatarList[i - 1];
				item.GetComponent<AvatarObject>().Init(avatar.avatarId, Resources.Load<Sprite>(avatar.imagePath));
				item.GetComponent<ButtonExt>().AddClickListener(ButtonClick_Avatar);
			} else
			{
				item.GetComponent<AvatarObject>().Init(FB_AVATAR_ID, GameSparksManager.Instance.GetMyFBPicture());
				item.GetComponent<ButtonExt>().AddClickListener(ButtonClick_Avatar);
			}
		}
	}
	
	private void FinishLoadingWithoutFB()
	{
		List<GameObject> itemList = scrollRectManager.GetItemList();
		AvatarData[] avatarList = AvatarDatabase.Instance.list;
		
		for(int i = 0; i < itemList.Count; i++)
		{
			GameObject item = itemList[i];
			// Without the FB row, item i maps directly to avatar i.
			AvatarData avatar = avatarList[i];
			item.GetComponent<AvatarObject>().Init(avatar.avatarId, Resources.Load<Sprite>(avatar.imagePath));
			item.GetComponent<ButtonExt>().AddClickListener(ButtonClick_Avatar);
		}
	}
}
