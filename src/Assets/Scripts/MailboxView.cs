/*
 * Builds the mailbox list. Each incoming message becomes an entry instantiated under mailGrid, and
 * its buttons get callbacks that call GameSparksManager and then remove the entry. Tapping a
 * friend request or gift entry moves that entry's sender info object into mailBoxContainer and
 * locks list scrolling. Each finished action clears that container and unlocks scrolling again.
 * ClearList empties both the grid and the container and hides the new-mail marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailboxView : MonoBehaviour {
	
	public Text emptyMailboxLabel;
	public GameObject friendRequestMsgInfoPrefab;
	public GameObject giftMsgInfoPrefab;
	public GameObject mailGrid;
	public ScrollRect mailBoxScrollRect;
	public GameObject mailBoxContainer;
	public GameObject newNotification;

	public void ClearList()
	{
		// Destroy takes effect at the end of the frame, so childCount and the child indices stay
		// the same while this loop runs.
		for (int i = 0; i < mailGrid.transform.childCount; i++)
		{
			Destroy(mailGrid.transform.GetChild(i).gameObject);
		}
		ClearMailContainer ();
		SetNewNotification (false);
	}

	public void LabelPopout(string text)
	{
		emptyMailboxLabel.text = text;
	}

	public void SetNewNotification(bool isActive)
	{
		newNotification.SetActive (isActive);
	}

	void ClearMailContainer()
	{
		// Any sender info moved here by ShowInfoInMailContainer is destroyed with the rest, not
		// returned to its entry.
		for (int i = 0; i < mailBoxContainer.transform.childCount; i++)
		{
			Destroy(mailBoxContainer.transform.GetChild(i).gameObject);
		}
		mailBoxContainer.SetActive (false);
	}

	void ShowInfoInMailContainer(GameObject obj)
	{
		mailBoxContainer.SetActive (true);
		// Passing false keeps the object's local layout values instead of its world position, and
		// the zero anchoredPosition then places it on its anchor inside the container.
		obj.transform.SetParent (mailBoxContainer.transform, false);
		obj.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
		obj.SetActive (true);
	}

	public void EnableScrollRect(bool isActive)
	{
		mailBoxScrollRect.enabled = isActive;
	}

	/// <summary>
	/// Creates one grid entry for a friend request. For any other message type the entry still gets
	/// its picture, IDs and index but no text and no handlers. foodCount, userLevel, gender and
	/// mainMon only fill the sender info panel shown on tap.
	/// </summary>
	public void ShowFriendRequestMail(GameSparksController.MessageDetails msg, string playerName, Sprite avatarSprite, int userLevel, int gender, Monster mainMon, int foodCount, int currentIndex)
	{
		var friendMsg = Instantiate (friendRequestMsgInfoPrefab);
		friendMsg.transform.SetParent (mailGrid.transform, false);
		var msgBox = friendMsg.GetComponent<FriendMessageBoxView> ();
		msgBox.displayPic.sprite = avatarSprite;
		msgBox.MessageID = msg.messageID;
		msgBox.SenderID = msg.senderID;
		msgBox.RequestID = msg.friendRequestID;
		msgBox.indexNumber.text = currentIndex.ToString();

		string finalMsgText = string.Empty;
		if (msg.messageType == GameSparksController.MessageDetails.MessageType.friendRequest) 
		{
			friendMsg.GetComponent<Button>().onClick.RemoveAllListeners();
			friendMsg.GetComponent<Button>().onClick.AddListener(()=>{
				ShowInfoInMailContainer(msgBox.senderInfoObj);
				EnableScrollRect(false);
			});
			finalMsgText = "<color=purple>"+playerName+"</color>" + " wants to add you as friend!";
			msgBox.messageText.text = finalMsgText;
			msgBox.AcceptFriendRequest (() => 
			{
				// Two checks run in sequence: first the current player's own friend count, then
				// the sender's. The request is accepted only when both are below
				// MaxFriendListCount.
				GameSparksManager.Instance.CheckGSFriendListFull(GameSparksManager.Instance.currentPlayerData.playerGameSparkID, (int friendCount)=>{
					Debug.Log("1) Current friend count : "+friendCount);
					if (friendCount >= GameSparksManager.Instance.MaxFriendListCount)
					{
						MessageDialog.ShowMessage("Your friendslist is full!",null);
					}
					else 
					{
						// Turning accept off here keeps a second tap from starting the same calls
						// while these are pending.
						msgBox.accept.enabled = false;
						GameSparksManager.Instance.CheckGSFriendListFull(msgBox.SenderID, (int currentFriendListCount)=>{
							
							if (currentFriendListCount >= GameSparksManager.Instance.MaxFriendListCount)
							{
								// When the sender's list is full, the request is denied and the
								// message dismissed only after the player closes this dialog.
								MessageDialog.ShowMessage("<color=purple>"+playerName+"</color> friendslist is full!", ()=>{											
									GameSparksManager.Instance.DenyFriendRequest(msgBox.RequestID, ()=>{
										GameSparksManager.Instance.DismissMessageRequest(msgBox.MessageID, ()=>{
											ClearMailContainer();
											EnableScrollRect(true);
											Destroy(friendMsg.gameObject);
										});
									});									
								},null);
								
							}
							else 
							{
								GameSparksManager.Instance.AcceptFriendRequest(msgBox.RequestID, ()=>{													
									GameSparksManager.Instance.DismissMessageRequest(msgBox.MessageID, ()=>{	
										Debug.Log("2) Current friend count : "+friendCount);
										// friendCount was read before accepting, so one is added
										// for the new friend: with 4 friends and a maximum of 50
										// the text reads 5/50.
										MessageDialog.ShowMessage("<color=purple>"+playerName+"</color>" + " is now your friend! \n Friends: " 
										                          + (friendCount + 1) + "/" + GameSparksManager.Instance.MaxFriendListCount,
											()=>{
												ClearMailContainer();
												EnableScrollRect(true);
												Destroy(friendMsg.gameObject);
											}, null);
									});
								});																					
							}
						});														
					}
				});
			});

			// Deny, dismiss and entry removal run only from the first callback given to the option
			// dialog.
			msgBox.DeclineFriendRequest (()=>{
				MessageDialog.ShowOption("Decline friend request from <color=purple>"+playerName+"</color> ?",()=>{
					GameSparksManager.Instance.DenyFriendRequest(msgBox.RequestID, ()=>{							
						GameSparksManager.Instance.DismissMessageRequest(msgBox.MessageID, ()=>{
							ClearMailContainer();
							EnableScrollRect(true);
							Destroy(friendMsg.gameObject);
						});
					});
				}, null, null);
				
			});

			msgBox.DissmissMessage (()=>{
				GameSparksManager.Instance.DismissMessageRequest(msgBox.MessageID, ()=>{
					ClearMailContainer();
					EnableScrollRect(true);
					Destroy(friendMsg.gameObject);
				});				
			});
			
			var userInfo = msgBox.senderInfoObj.GetComponent<MyFriendView> ();
			userInfo.displayPic.sprite = avatarSprite;
			userInfo.CurrentplayerName = playerName;
			userInfo.name.text = playerName;
			userInfo.userFoodCount.text = foodCount.ToString();
			userInfo.userLevel.text = userLevel.ToString();
			userInfo.GsID = msg.senderID;
			userInfo.SetGenderIcon(gender);
			// The sender's main monster is loaded from Resources only when a path is set.
			if (mainMon != null && !string.IsNullOrEmpty(mainMon.MonsterPath)) 
			{
				var monster = (GameObject)Instantiate(Resources.Load(mainMon.MonsterPath));		
				monster.transform.SetParent(userInfo.monsterView.monContainer.transform, false);
				userInfo.monsterView.monsterLevel.text = mainMon.Level.ToString();
				userInfo.monsterView.monsterName.text = mainMon.MonsterName;
				userInfo.monsterView.monsterElement.sprite = ElementHelper.GetElementIconSprite(mainMon.ElementType);
			}

		}
	}

	/// <summary>
	/// Creates one entry for an accepted friend request or a gift, with a time stamp from
	/// msgBox.GetMailExpiryTime. Other message types get empty text and only the dismiss handler.
	/// </summary>
	public void ShowMailWithDuration(GameSparksController.MessageDetails msg, string playerName, Sprite avatarSprite, int userLevel, int currentIndex)
	{
		var friendMsg = Instantiate (giftMsgInfoPrefab);
		friendMsg.transform.SetParent (mailGrid.transform, false);
		var msgBox = friendMsg.GetComponent<FriendMessageBoxView> ();
		msgBox.displayPic.sprite = avatarSprite;
		msgBox.MessageID = msg.messageID;
		msgBox.SenderID = msg.senderID;
		msgBox.RequestID = msg.friendRequestID;
		msgBox.indexNumber.text = currentIndex.ToString();
		
		string finalMsgText = string.Empty;
		if (msg.messageType == GameSparksController.MessageDetails.MessageType.acceptFriendRequest) 
		{
			finalMsgText = "<color=purple>"+playerName+"</color>" + " has accepted your friend request!";
			// Acceptance notices have no detail view, so their button is turned off and tapping
			// does nothing.
			friendMsg.GetComponent<Button>().enabled = false;
			friendMsg.name = "FriendAcceptMsg";
		} 
		else if (msg.messageType == GameSparksController.MessageDetails.MessageType.gift) 
		{
			finalMsgText = "<color=purple>"+playerName+"</color>" + " has send you some food!";
		
		}

		msgBox.messageText.text = finalMsgText;
		msgBox.messageTimeStamp.text = msgBox.GetMailExpiryTime (msg.mailCreatedTime, msg.mailExpiryTime);

		if (msg.messageType == GameSparksController.MessageDetails.MessageType.gift) 
		{
			friendMsg.GetComponent<Button>().onClick.RemoveAllListeners();
			friendMsg.GetComponent<Button>().onClick.AddListener(()=>{
				ShowInfoInMailContainer(msgBox.senderInfoObj);
				EnableScrollRect(false);
			});

			msgBox.senderText.GetComponent<Text>().text = "From " + playerName;
			msgBox.AcceptGift(()=>{
				msgBox.accept.enabled = false;
				// The 10 food is added and saved only inside the dismiss callback, after the
				// server call returns.
				GameSparksManager.Instance.DismissMessageRequest(msgBox.MessageID, ()=>{
					ClearMailContainer();
					EnableScrollRect(true);
					UserData.Instance.Food = UserData.Instance.Food + 10;
					PlayerPrefsManager.SaveModifiedData(null, true);
					Destroy(friendMsg.gameObject);
				});
			});
		}

		// Every message type created here gets this handler, which removes the entry once the
		// dismiss call returns.
		msgBox.DissmissMessage (()=>{
			GameSparksManager.Instance.DismissMessageRequest(msgBox.MessageID, ()=>{
				ClearMailContainer();
				EnableScrollRect(true);
				Destroy(friendMsg.gameObject);
			});
		});

		
	}
}
