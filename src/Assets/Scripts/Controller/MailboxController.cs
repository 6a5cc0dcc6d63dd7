using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MailboxView))]
public class MailboxController : MonoBehaviour {

    private MailboxView mailboxView;


    /// <summary>
    /// Mail is fetched only when a MailboxView is found, so mailboxView is never set and never used
    /// when it is missing.
    /// </summary>
    private void Awake()
    {
        if (GetComponent<MailboxView>() != null)
        {
            mailboxView = GetComponent<MailboxView>();
            GetMailFromServer();
        }
    }

    public void ShowMail()
    {
        mailboxView.emptyMailboxLabel.gameObject.SetActive(false);
        mailboxView.ClearList();
		GameSparksManager.Instance.ShowLoadingScreen (true);
        GameSparksManager.Instance.GetMessageRequest(OnGetMail);
    }

    /// <summary>
    /// Shows the new-mail flag if any server message ID is missing from the locally stored
    /// "MsgIDList". That list is only updated when the mail is actually opened in OnGetMail.
    /// </summary>
    private void GetMailFromServer()
    {
        GameSparksManager.Instance.GetMessageRequest(messageList =>
        {
            if (messageList.Count != 0)
            {
                for (int i = 0; i < messageList.Count; i++)
                {
                    if (!GameSparksManager.Instance.GetLocalStringArray("MsgIDList").Contains(messageList[i].messageID))
                    {
                        mailboxView.SetNewNotification(true);
                    }
                }
            }
        });
    }

    /// <summary>
    /// An empty list hides the loading screen here. Otherwise the loading screen is hidden only
    /// after ProcessMail finishes.
    /// </summary>
    private void OnGetMail(List<GameSparksController.MessageDetails> messageList)
    {
        if (messageList.Count != 0)
        {
            mailboxView.emptyMailboxLabel.gameObject.SetActive(false);
            List<string> playerIDList = new List<string>();
            List<string> messageIDList = new List<string>();
            for(int i = 0; i < messageList.Count; i++)
            {
                playerIDList.Add(messageList[i].senderID);
                messageIDList.Add(messageList[i].messageID);
            }
            GameSparksManager.Instance.GetFixedFriendData(playerIDList, result =>
            {
                StartCoroutine(ProcessMail(messageList,result,()=>{
                    GameSparksManager.Instance.ShowLoadingScreen(false);
                }));   
            });
            // This runs before the friend-data callback returns. The IDs count as seen even if
            // showing the mail later fails.
            GameSparksManager.Instance.UpdateLocalStringArray("MsgIDList", messageIDList);
        } 
        else 
        {
			GameSparksManager.Instance.ShowLoadingScreen (false);
            mailboxView.emptyMailboxLabel.gameObject.SetActive(true);
            mailboxView.LabelPopout("Your mailbox is empty!");
        }
    }

    /// <summary>
    /// Pairs data[i] with msgList[i] by index, so both lists must be in the same order and msgList
    /// must be at least as long as data. The index i moves on only after a row is shown or skipped.
    /// While isLoading is set, the loop waits one frame at a time.
    /// </summary>
    private IEnumerator ProcessMail(List<GameSparksController.MessageDetails> msgList,List<Dictionary<string, object>> data, Action onComplete = null)
    {
        bool isLoading = false;

        if (data.Count > 0)
        {
            int i = 0;
            while(i < data.Count)
            {
                if (isLoading)
                {
                    yield return null;
                }
                else
                {
                    string playerName = data[i]["PlayerName"] != null ? data[i]["PlayerName"] as string : null;
                    // Int32.Parse throws on a non-numeric string. A missing value becomes -1
                    // instead.
                    int gender = data[i]["UserGender"] != null ? Int32.Parse(data[i]["UserGender"] as string) : -1;
                    int userLevel = data[i]["UserLevel"] != null ? Int32.Parse(data[i]["UserLevel"] as string) : -1;
                    string avatarID = data[i]["AvatarId"] != null ? data[i]["AvatarId"] as string : null;
                    int foodCount = data[i]["UserFood"] != null ? Int32.Parse(data[i]["UserFood"] as string) : -1;
                    string mainMonData = data[i]["CurrentMon"] != null ? data[i]["CurrentMon"] as string : null;

                    GameSparksController.MessageDetails msg = msgList[i];

                    // A row with no name, gender or level is skipped without being shown.
                    if (playerName != null && gender != -1 && userLevel != -1)
                    {
                        Monster mainMon = MonsterFactory.CreateMonster(MonsterSerializer.Deserialize(mainMonData));
                        
                        // For this avatar ID the picture comes through two chained server calls.
                        // The index advances inside the final callback, so the loop resumes only
                        // once that callback runs.
                        if (avatarID == "fb0000")
                        {
                            isLoading = true;

                            GameSparksManager.Instance.GetFBIDFromServer(msg.senderID, delegate (string fbIDResult)
                            {
                                GameSparksManager.Instance.GetFBPicture(fbIDResult, delegate (Sprite fbPic)
                                {
                                    if (msg.messageType == GameSparksController.MessageDetails.MessageType.friendRequest)
                                    {
                                        // i + 1 is the row's one-based position.
                                        mailboxView.ShowFriendRequestMail(msg, playerName, fbPic, userLevel, gender, mainMon, foodCount, i + 1);
                                        i++;
                                        isLoading = false;

                                    } else {

                                        mailboxView.ShowMailWithDuration(msg, playerName, fbPic, userLevel, i+1);
                                        i++;
                                        isLoading = false;

                                    }
                                    
                                }
                                );
                            }
                            );
                            
                        }
                        else
                        {
                            string avatarPath = AvatarDatabase.Instance.GetAvatarData(avatarID).imagePath;
                            Sprite avatarSprite = Resources.Load<Sprite>(avatarPath);

                            if (msg.messageType == GameSparksController.MessageDetails.MessageType.friendRequest)
                            {
                                mailboxView.ShowFriendRequestMail(msg, playerName, avatarSprite, userLevel, gender, mainMon, foodCount, i + 1);
                                i++;
                            } else {

                                mailboxView.ShowMailWithDuration(msg, playerName, avatarSprite, userLevel, i+1);
                                i++;
                            }
                            
                        }
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }

        // Runs even when data is empty, so the loading screen is still hidden.
        if (onComplete != null) onComplete();
    }

}
