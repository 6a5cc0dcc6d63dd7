/*
 * Builds and clears the rows of the friends grid and sets the panel state for the controller. Each
 * Show method instantiates a prefab under friendGrid, fills its view component from the passed
 * fields, and wires its buttons to GameSparksManager requests behind MessageDialog confirmations.
 * Gifts, invites and removals change shared state on GameSparksManager and UserData only inside
 * success callbacks; gifts and invites open the loading screen before the request and close it in
 * the last callback. Gift and invite buttons are preset from GiftedList, FriendsList and
 * PendingFriendRequest, so those lists must be loaded before the rows are built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendListView : MonoBehaviour
{
    public Text emptyFriendsLabel;
    public Text titleText;
    public Button leftBtn;
    public Button rightBtn;
    
    public GameObject friendInfoPrefab;
    public GameObject friendGrid;
	
    public GameObject randomPersonInfoPrefab;
    public GameObject inviteFBFriendInfoPrefab;    
    public ScrollRect friendListScrollRect;
    public Button friendSystemButton;
    public GameObject friendOptionPanel;
    public Text currentFriendsCount;
    public GameObject[] textDescriptions;
    /// <summary>
    /// Food cost of one gift; used by the affordability check, the deduction and the confirmation
    /// text.
    /// </summary>
    int food = 10;
    /// <summary>
    /// Gold given to the sender once a gift has gone through.
    /// </summary>
    int gold = 100;

    /// <summary>
    /// Unity's Destroy is deferred to the end of the frame, so childCount stays fixed during the
    /// loop and each index reaches a different child; the old rows are still present until that
    /// frame ends.
    /// </summary>
    public void ClearList()
    {
        for (int i = 0; i < friendGrid.transform.childCount; i++)
        {
            Destroy(friendGrid.transform.GetChild(i).gameObject);
        }
    }

    public void LabelPopout(string text)
    {
        emptyFriendsLabel.text = text;
    }

    /// <summary>
    /// Resets the panel to the My Friends layout, showing textDescriptions[0] to match tab 0 of the
    /// controller.
    /// </summary>
    public void EnableSocialSystem()
    {
        emptyFriendsLabel.gameObject.SetActive(false);
        friendSystemButton.GetComponent<Image>().color = Color.white;
        friendOptionPanel.SetActive(true);
        titleText.text = "My Friends";
        foreach (var text in textDescriptions)
        {
            text.SetActive(false);
        }
        textDescriptions[0].SetActive(true);
    }

    /// <summary>
    /// Greys the social button, hides the option panel and asks the player to log in to Facebook.
    /// </summary>
    public void DisableSocialSystem()
    {
        friendSystemButton.GetComponent<Image>().color = Color.grey;
        friendOptionPanel.SetActive(false);
        MessageDialog.ShowMessage("Login to Facebook to get friends \n\n <size=28><color=purple> (Can be found at settings) </color></size>");
    }

    /// <summary>
    /// For example, 3 friends with a MaxFriendListCount of 50 shows "Friends: 3/50".
    /// </summary>
    public void UpdateFriendListCountText(int friendCount)
    {
        currentFriendsCount.text = "Friends: " + friendCount + "/" + GameSparksManager.Instance.MaxFriendListCount;
    }

    
    /// <summary>
    /// Builds one MyFriendView row. playerName comes from the server record, while playerData
    /// supplies the GameSparks id, the Facebook name and the object removed from FriendsList on
    /// removal.
    /// </summary>
    public void ShowFriends(GameSparksController.PlayerData playerData,string playerName, int gender, int userLevel,Monster mainMon, Sprite avatarSprite, int foodCount, int currentIndex)
    {
        GameObject friendObj = Instantiate(friendInfoPrefab);
        friendObj.transform.SetParent(friendGrid.transform, false);

        MyFriendView friendInfo = friendObj.GetComponent<MyFriendView>();

        friendInfo.displayPic.sprite = avatarSprite;
        friendInfo.CurrentplayerName = playerName;
        friendInfo.name.text = playerName;
        friendInfo.userFoodCount.text = foodCount.ToString();
        // Shows "--" when the PlayerData has no name.
        if (!string.IsNullOrEmpty(playerData.playerName))
            friendInfo.fbName.text = playerData.playerName;
        else
            friendInfo.fbName.text = "--";
        friendInfo.userLevel.text = userLevel.ToString();
        friendInfo.GsID = playerData.playerGameSparkID;
        friendInfo.SetGenderIcon(gender);
        friendInfo.indexNumber.text = currentIndex.ToString();
       

        // Loads the monster prefab from its Resources path and places it in monContainer; the row
        // keeps an empty monster slot when there is no monster or path.
        if (mainMon != null && !string.IsNullOrEmpty(mainMon.MonsterPath))
        {
            GameObject mon = Instantiate(Resources.Load(mainMon.MonsterPath)) as GameObject;

            mon.transform.SetParent(friendInfo.monsterView.monContainer.transform, false);
            friendInfo.monsterView.monsterLevel.text = mainMon.Level.ToString();
            friendInfo.monsterView.monsterName.text = mainMon.MonsterName;
            friendInfo.monsterView.monsterElement.sprite = ElementHelper.GetElementIconSprite(mainMon.ElementType);
        }

       // SendMessageToFriends takes a list, so the single recipient is wrapped in a list of one.
       List<string> gsIDList = new List<string>();
            gsIDList.Add(friendInfo.GsID);
       
        // A friend already in GiftedList gets a disabled button and no gift handler.
        if (GameSparksManager.Instance.GiftedList.Contains(playerData.playerGameSparkID))
        {
            friendInfo.DisableGiftBtn();
        }
        else
        {
            friendInfo.SendGift(() =>
           {
			   // For example, Food 12 passes the check against 10, while Food 9 shows the
			   // insufficient-food notice.
			   if(UserData.Instance.Food >= food)
			   {
					MessageDialog.ShowOption("Send " + food + " food to <color=purple>" + friendInfo.CurrentplayerName + "</color> ?", () =>
					{
						GameSparksManager.Instance.ShowLoadingScreen(true);
						// Disabled before the request so that a second tap cannot send another
						// gift while the first is pending.
						friendInfo.DisableGiftBtn();
						GameSparksManager.Instance.SendMessageToFriends(gsIDList, () =>
						{
							
							// The id is recorded in the gifted list only after the message is
							// sent, and the local changes follow inside this callback: Food 30 and
							// Gold 200 become 20 and 300, then get saved.
							GameSparksManager.Instance.AddFriendIDToGiftedList(friendInfo.GsID, () =>
							{
                                friendInfo.GiftToFriend();
                                UserData.Instance.Food -= food;
                                UserData.Instance.Gold += gold;
								PlayerPrefsManager.SaveModifiedData();
                                GameSparksManager.Instance.ShowLoadingScreen(false);
                                
                            });
						});
						
					});
			   }
			   else
			   {
			   	 friendInfo.ShowInsufficientFood();
			   }
               
               
           });
        }
       

        // After the server confirms, removes playerData from the cached FriendsList, refreshes the
        // count, shows the invite label when no friends remain, and destroys this row.
        friendInfo.RemoveFriend(() =>
        {
            
            MessageDialog.ShowOption("Remove <color=purple>"+friendInfo.CurrentplayerName+"</color> from friends list?", () =>
            {
                GameSparksManager.Instance.RemoveFriend(friendInfo.GsID, ()=> {
                GameSparksManager.Instance.FriendsList.Remove(playerData);
                UpdateFriendListCountText(GameSparksManager.Instance.FriendsList.Count);
                    if (GameSparksManager.Instance.FriendsList.Count == 0)
                    {
                        emptyFriendsLabel.gameObject.SetActive(true);
                        LabelPopout("Invite friends to play!");
                    }
                    Destroy(friendObj.gameObject);
                });
                
            });
        });
    }

    /// <summary>
    /// Builds an invite row for a Facebook friend. The picture texture in playerData becomes a
    /// center-pivot sprite covering the whole texture, and a null picture leaves the image without
    /// a sprite.
    /// </summary>
    public void ShowFBFriends(GameSparksController.PlayerData playerData, string playerName, int gender, int userLevel , int foodCount ,int currentIndex)
    {
        Sprite avatarSprite;
        if (playerData.picture != null)
        {
            avatarSprite = Sprite.Create(playerData.picture, new Rect(0, 0, playerData.picture.width, playerData.picture.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            avatarSprite = null;
        }
        GameObject friendObj = Instantiate(inviteFBFriendInfoPrefab);
        friendObj.transform.SetParent(friendGrid.transform, false);

        InviteFriendView friendInfo = friendObj.GetComponent<InviteFriendView>();

        friendInfo.displayPic.sprite = avatarSprite;
        friendInfo.CurrentplayerName = playerName;
        friendInfo.name.text = playerName;
        friendInfo.SetGenderIcon(gender);
        friendInfo.fbName.text = playerData.playerName;
        friendInfo.userLevel.text = userLevel.ToString();
        friendInfo.userFoodCount.text = foodCount.ToString();
        friendInfo.GsID = playerData.playerGameSparkID;
        friendInfo.indexNumber.text = currentIndex.ToString();
        List<string> gsIDList = new List<string>();
        gsIDList.Add(friendInfo.GsID);
        
      
        // Existing friends get the friend-added sprite; the pending-request check below is
        // separate from this one.
        if (GameSparksManager.Instance.FriendsList.Exists(x=> x.playerGameSparkID == playerData.playerGameSparkID))
        {
            friendInfo.SetFriendAddedSprite();
            
        }

        // A player with a pending request gets the invited sprite and no click handler.
        if (GameSparksManager.Instance.PendingFriendRequest.Contains(playerData.playerGameSparkID))
        {
            friendInfo.SetInviteButtonSprite(true);
        }
        else
        {
            // Capacity is checked twice: first the player's own count, then, after confirmation,
            // the recipient's. The invite is sent only when both are below MaxFriendListCount;
            // with a maximum of 50, a count of 50 blocks it.
            friendInfo.InviteFriend(() =>
            {
                //check player friend list is full or not
                GameSparksManager.Instance.CheckGSFriendListFull(GameSparksManager.Instance.currentPlayerData.playerGameSparkID, (int friendCount) =>
                {
                    if (friendCount >= GameSparksManager.Instance.MaxFriendListCount)
                    {
                        MessageDialog.ShowMessage("Your friendslist is full!");
                        return;
                    }
                    else
                    {
                        MessageDialog.ShowOption("Invite <color=purple>" + friendInfo.CurrentplayerName + "</color> to friends list?", () =>
                        {
                            GameSparksManager.Instance.ShowLoadingScreen(true);
                            GameSparksManager.Instance.CheckGSFriendListFull(friendInfo.GsID, (int currentFriendListCount) =>
                            {
                                if (currentFriendListCount >= GameSparksManager.Instance.MaxFriendListCount)
                                {
                                    GameSparksManager.Instance.ShowLoadingScreen(false);
                                    MessageDialog.ShowMessage("<color=purple>" + friendInfo.CurrentplayerName + "</color> friendslist is full!");
                                    return;
                                }
                                else
                                {
                                    // Disabled before InviteFriend so the invite is not sent
                                    // twice; the invited sprite is set once the request succeeds.
                                    friendInfo.DisableInviteBtn();
                                    GameSparksManager.Instance.InviteFriend(gsIDList, () =>
                                    {
                                        friendInfo.SetInviteButtonSprite(true);
                                        GameSparksManager.Instance.ShowLoadingScreen(false);
                                    });
                                }
                            });
                        });
                    }
                });
            });
        }
        
    }

    /// <summary>
    /// Has the same shape as ShowFBFriends, but the id is passed in directly and the sprite is
    /// ready-made, with no friend-added check and no Facebook name.
    /// </summary>
    public void ShowRandomPlayer(string randomPlayerID,string playerName, int gender, int userLevel, Sprite avatarSprite, int foodCount, int currentIndex)
    {
        GameObject friendObj = Instantiate(randomPersonInfoPrefab);
        friendObj.transform.SetParent(friendGrid.transform, false);

        InviteFriendView friendInfo = friendObj.GetComponent<InviteFriendView>();

        friendInfo.displayPic.sprite = avatarSprite;
        friendInfo.CurrentplayerName = playerName;
        friendInfo.name.text = playerName;
        friendInfo.SetGenderIcon(gender);
        friendInfo.userLevel.text = userLevel.ToString();
        friendInfo.userFoodCount.text = foodCount.ToString();
        friendInfo.GsID = randomPlayerID;
        friendInfo.indexNumber.text = currentIndex.ToString();
        List<string> gsIDList = new List<string>();
        gsIDList.Add(friendInfo.GsID);

        if (GameSparksManager.Instance.PendingFriendRequest.Contains(randomPlayerID))
        {
            friendInfo.SetInviteButtonSprite(true);
        }
        else
        {
            // Same two-step capacity check as ShowFBFriends: the player's own list first, then the
            // recipient's after confirmation.
            friendInfo.InviteFriend(() =>
            {
                //check player friend list is full or not
                GameSparksManager.Instance.CheckGSFriendListFull(GameSparksManager.Instance.currentPlayerData.playerGameSparkID, (int friendCount) =>
                {
                    if (friendCount >= GameSparksManager.Instance.MaxFriendListCount)
                    {
                        MessageDialog.ShowMessage("Your friendslist is full!");
                        return;
                    }
                    else
                    {
                        MessageDialog.ShowOption("Invite <color=purple>" + friendInfo.CurrentplayerName + "</color> to friends list?", () =>
                        {
                            GameSparksManager.Instance.ShowLoadingScreen(true);
                            GameSparksManager.Instance.CheckGSFriendListFull(friendInfo.GsID, (int currentFriendListCount) =>
                            {
                                if (currentFriendListCount >= GameSparksManager.Instance.MaxFriendListCount)
                                {
                                    GameSparksManager.Instance.ShowLoadingScreen(false);
                                    MessageDialog.ShowMessage("<color=purple>" + friendInfo.CurrentplayerName + "</color> friendslist is full!");
                                    return;
                                }
                                else
                                {
                                    friendInfo.DisableInviteBtn();
                                    GameSparksManager.Instance.InviteFriend(gsIDList, () =>
                                    {
                                        friendInfo.SetInviteButtonSprite(true);
                                        GameSparksManager.Instance.ShowLoadingScreen(false);
                                    });
                                }
                            });
                        });
                    }
                });

            });
        }
    }
}
