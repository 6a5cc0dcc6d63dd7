/*
 * Runs a three-tab friends panel on top of FriendListView: the left and right buttons rotate
 * currentTab through my friends, Facebook friends and random players, and each tab then clears the
 * grid, shows the loading screen and chains asynchronous GameSparksManager calls. Each tab first
 * reloads one stored list (gifted IDs or pending requests) into GameSparksManager, then gets
 * player IDs, then one data dictionary per player, and finally hands the parsed fields to the view
 * one row at a time. The loading screen is turned off either in the last callback of the chain or
 * in the empty-list branch. Rows that need a remote picture are drawn by coroutines that pause
 * until the picture callback arrives, so rows keep the order of the data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// RequireComponent makes Unity add a FriendListView whenever this component is added, which Awake
/// relies on to fetch it.
/// </summary>
[RequireComponent(typeof(FriendListView))]
public class FriendListController : MonoBehaviour
{    
    private FriendListView friendListView;
    /// <summary>
    /// Index into SocialSystemType and textDescriptions, kept within 0..2 by SwitchTab; it starts
    /// at 0, the MyFriends tab.
    /// </summary>
    private int currentTab;
    private bool clicked = false;
    /// <summary>
    /// Member order matters: currentTab is cast to these values 0, 1 and 2, and the same number
    /// also indexes textDescriptions.
    /// </summary>
    private enum SocialSystemType
    {
        MyFriends,
        FBFriends ,
        RandomFriends,      
    }
    void Awake()
    {
        if (GetComponent<FriendListView>() != null)
        {
            friendListView = GetComponent<FriendListView>();
            InitButton();
        }

        // Removing listeners first keeps a repeated setup from stacking duplicate handlers on the
        // same button.
        friendListView.friendSystemButton.onClick.RemoveAllListeners();
        friendListView.friendSystemButton.onClick.AddListener(() => {
            // Only a player logged in to Facebook gets the social panel and the friends list;
            // otherwise the view greys the button and shows a login prompt.
            if(GameSparksManager.Instance.IsFBLoggedIn())
            {
                friendListView.EnableSocialSystem();
                ShowFriendsList();
            }
            else
            {
                friendListView.DisableSocialSystem();
                
            }
        });

        GameSparksManager.Instance.GetGSFriendList();
        
    }

    /// <summary>
    /// Left passes -1 and right passes +1, so SwitchTab can move currentTab in either direction.
    /// </summary>
    private void InitButton()
    {
        friendListView.leftBtn.onClick.AddListener(() =>
            {
                SwitchTabCoroutineWrapper(-1);
            });

        friendListView.rightBtn.onClick.AddListener(() =>
        {
            SwitchTabCoroutineWrapper(1);

        });
    }

    /// <summary>
    /// Stopping the coroutine by name before starting it again cancels a switch that is still in
    /// its 0.3 second wait. The string form is needed because StopCoroutine(string) only stops
    /// coroutines that were started by name.
    /// </summary>
    void SwitchTabCoroutineWrapper(int value)
    {
        StopCoroutine("SwitchTab");
        StartCoroutine("SwitchTab", value);

    }

    /// <summary>
    /// Moves currentTab by _tab with wraparound, for example 2 + 1 becomes 0 and 0 - 1 becomes 2.
    /// It then waits, updates the title and description, refreshes the count and loads the content
    /// of the tab.
    /// </summary>
    IEnumerator SwitchTab(int _tab)
    {
        SoundManager.Instance.PlaySideButtonSound();
        currentTab += _tab;
        if (currentTab > 2)
        {
            currentTab = 0;
        }
        else if (currentTab < 0)
        {
            currentTab = 2;
        }
        // The index changes before this wait, so a click that cancels this coroutine still keeps
        // its step; only the coroutine of the last click reaches the UI update. For example, two
        // quick right clicks from tab 0 land on tab 2.
        yield return new WaitForSeconds(0.3f);
        friendListView.emptyFriendsLabel.gameObject.SetActive(false);
        // Each case hides every description and shows the one at the tab's index, so
        // textDescriptions needs at least three entries.
        switch ((SocialSystemType)currentTab)
        {
            case SocialSystemType.MyFriends:
            
                friendListView.titleText.text = "My Friends";
                foreach (var text in friendListView.textDescriptions)
                {
                    text.SetActive(false);
                }
                friendListView.textDescriptions[currentTab].SetActive(true);
                break;
            case SocialSystemType.FBFriends:
                friendListView.titleText.text = "Facebook";
                foreach (var text in friendListView.textDescriptions)
                {
                    text.SetActive(false);
                }
                friendListView.textDescriptions[currentTab].SetActive(true);
                break;
            case SocialSystemType.RandomFriends:
                friendListView.titleText.text = "TappyFans";
                foreach (var text in friendListView.textDescriptions)
                {
                    text.SetActive(false);
                }
                friendListView.textDescriptions[currentTab].SetActive(true);
                break;
        }

        // Shows the size of the cached FriendsList on every tab, not the number of rows the tab is
        // about to draw.
        UpdateFriendListTextCount(GameSparksManager.Instance.FriendsList.Count);
        ShowTab();
    }

    void ShowTab()
    {
        switch ((SocialSystemType)currentTab)
        {
            case SocialSystemType.MyFriends:
                ShowFriendsList();
                break;
            case SocialSystemType.FBFriends:
                GetFBFriends();                
                break;
            case SocialSystemType.RandomFriends:
                FindRandomPlayer();
                break;

        }
    }

    void UpdateFriendListTextCount(int friendCount)
    {
        friendListView.UpdateFriendListCountText(friendCount);
    }

    
    /// <summary>
    /// Clears the rows and loads the "giftedList" path into GameSparksManager.GiftedList, which the
    /// view reads to disable gift buttons. Only after that does it ask for the friend list, with
    /// GetFriends as the callback.
    /// </summary>
    public void ShowFriendsList()
    {
        friendListView.ClearList();
        GameSparksManager.Instance.ShowLoadingScreen(true);
        List<string> pathStringList = new List<string>() { "giftedList" };
        GameSparksManager.Instance.LoadData(pathStringList, (Dictionary<string, object> giftedListResult) =>
        {
            List<object> values = new List<object>();
            // Only the value of the last entry survives the loop; with one requested path, that
            // value is the gifted list.
            foreach (var p in giftedListResult)
            {               
                values = p.Value as List<object>;              
            }
            // Each element is cast to string, so the stored list holds player ids as strings.
            GameSparksManager.Instance.GiftedList = values.Select(s => (string)s).ToList();

            GameSparksManager.Instance.GetGSFriendList(GetFriends);
        });


    }

    /// <summary>
    /// Collects each friend's GameSparks id, fetches all their data in one call, and draws the rows
    /// with OnGetFriendData; the loading screen closes when that coroutine ends. An empty list
    /// closes the loading screen at once and shows the invite label.
    /// </summary>
    void GetFriends(List<GameSparksController.PlayerData> friendlist)
    {
        if(friendlist.Count != 0)
        {
            friendListView.emptyFriendsLabel.gameObject.SetActive(false);
            List<string> playerIDList = new List<string>();
            for (int i = 0; i < friendlist.Count; i++)
            {
                playerIDList.Add(friendlist[i].playerGameSparkID);
            }
            GameSparksManager.Instance.GetFixedFriendData(playerIDList, (List<Dictionary<string, object>> result) =>
            {
                StartCoroutine(OnGetFriendData(friendlist, result, () =>
                {
                    GameSparksManager.Instance.ShowLoadingScreen(false);

                }));
            });
        }
        else
        {
            GameSparksManager.Instance.ShowLoadingScreen(false);
            friendListView.emptyFriendsLabel.gameObject.SetActive(true);
            friendListView.LabelPopout("Invite friends to play!");
        }
       

        // Runs at once, before the row data arrives, using the count just received.
        UpdateFriendListTextCount(friendlist.Count);
    }

    /// <summary>
    /// Walks data with a manual index so that a row waiting on a picture callback can pause the
    /// loop. While isLoading is true, each pass yields one frame without touching i. The callback
    /// then advances i and clears the flag, so rows are added in data order.
    /// </summary>
    IEnumerator OnGetFriendData(List<GameSparksController.PlayerData> friendList, List<Dictionary<string, object>> data, System.Action onComplete = null)
    {
        bool isLoading = false;
        if (data.Count > 0)
        {
            int i = 0;
            while (i < data.Count)
            {
                if (isLoading)
                {
                    yield return null;
                    continue;
                }
                // A null field becomes null or -1, and records like that are skipped by the check
                // below; the numeric fields are stored as strings and parsed with int.Parse.
                var playerName = data[i]["PlayerName"] != null ? data[i]["PlayerName"] as string : null;
                var gender = data[i]["UserGender"] != null ? int.Parse(data[i]["UserGender"] as string) : -1;
                var userLevel = data[i]["UserLevel"] != null ? int.Parse(data[i]["UserLevel"] as string) : -1;
                var avatarID = data[i]["AvatarId"] != null ? data[i]["AvatarId"] as string : null;
                var foodCount = data[i]["UserFood"] != null ? int.Parse(data[i]["UserFood"] as string) : -1;
                var mainMonData = data[i]["CurrentMon"] != null ? data[i]["CurrentMon"] as string : null;
                // Matches the record to its PlayerData by comparing "_id" with playerGameSparkID;
                // the match supplies the external id and the display name for the row.
                var friend = friendList.Find(x => x.playerGameSparkID == data[i]["_id"].ToString());
                // Records without a name, gender, level or current monster are skipped by
                // advancing i without drawing. A food count of -1 is still accepted and shown as
                // "-1".
                if (playerName != null && gender != -1 && userLevel != -1 && mainMonData != null)
                {
                    Monster mainMon = MonsterFactory.CreateMonster(MonsterSerializer.Deserialize(mainMonData));

                    // For this avatar id value the picture comes from GetFBPicture, using the
                    // friend's external id, instead of from AvatarDatabase.
                    if (avatarID == "fb0000")
                    {
                        // Set before the request so the loop waits rather than reading the next
                        // record while the callback is outstanding.
                        isLoading = true;
                        GameSparksManager.Instance.GetFBPicture(friend.playerExternal_id, fbPic =>
                        {
                            friendListView.ShowFriends(friend,playerName, gender, userLevel,mainMon, fbPic, foodCount,i+1);
                            i++;
                            isLoading = false;
                        });
                        
                    }
                    else
                    {
                        //get database avatar path
                        var avatarPath = AvatarDatabase.Instance.GetAvatarData(avatarID).imagePath;

                        //get resources image
                        Sprite avatarSprite = Resources.Load<Sprite>(avatarPath);

                        // i + 1 is the 1-based position in data, so skipped records leave gaps: if
                        // record 0 is skipped, the first row drawn shows 2.
                        friendListView.ShowFriends(friend, playerName, gender, userLevel,mainMon, avatarSprite, foodCount, i +1);

                        i++;
                    }
                   
                }
                else
                {
                    i++;
                }
               
            }
        }
        // The callers pass a callback that closes the loading screen, which runs only after every
        // record has been handled.
        if (onComplete != null)
            onComplete();
      
    }

    /// <summary>
    /// Follows the same chain as ShowFriendsList, but it stores "pendingFriendRequest" into
    /// PendingFriendRequest, which the view uses to mark players already invited, and it draws
    /// through DisplayFBFriends.
    /// </summary>
    public void GetFBFriends()
    {
        friendListView.ClearList();
        GameSparksManager.Instance.ShowLoadingScreen(true);
        List<string> pathStringList = new List<string>() { "pendingFriendRequest"};
        GameSparksManager.Instance.LoadData(pathStringList, (Dictionary<string, object> result) =>
        {
            List<object> values = new List<object>();
            foreach (var p in result)
            {
                values = p.Value as List<object>;
            }
            GameSparksManager.Instance.PendingFriendRequest = values.Select(s => (string)s).ToList();


            GameSparksManager.Instance.GetFBFriendList(DisplayFBFriends);
        });


        
        
    }
    /// <summary>
    /// Has the same shape as GetFriends, but it does not refresh the count text, and its row
    /// builder runs synchronously because the picture comes from each PlayerData.
    /// </summary>
    void DisplayFBFriends(List<GameSparksController.PlayerData> fbFriendList)
    {
        if(fbFriendList.Count != 0)
        {
            friendListView.emptyFriendsLabel.gameObject.SetActive(false);
            
            List<string> playerIDList = new List<string>();
            for (int i = 0; i < fbFriendList.Count; i++)
            {
                playerIDList.Add(fbFriendList[i].playerGameSparkID);
            }
            GameSparksManager.Instance.GetFixedFriendData(playerIDList, (List<Dictionary<string, object>> result) =>
            {
                OnGetFBFriendData(fbFriendList, result, () =>
                {
                  GameSparksManager.Instance.ShowLoadingScreen(false);
                });
            });
        }
        else
        {
            GameSparksManager.Instance.ShowLoadingScreen(false);
            friendListView.emptyFriendsLabel.gameObject.SetActive(true);
            friendListView.LabelPopout("Invite friends to play!");
        }
        
    }


    /// <summary>
    /// Plain loop with no waiting; a row needs a name, gender and level, but no monster and no
    /// avatar lookup.
    /// </summary>
    void OnGetFBFriendData(List<GameSparksController.PlayerData> fbFriendList, List<Dictionary<string, object>> data, System.Action onComplete = null)
    {
        if (data.Count > 0)
        {            
            for (int i = 0; i < data.Count; i++)
            {
                var playerName = data[i]["PlayerName"] != null ? data[i]["PlayerName"] as string : null;
                var gender = data[i]["UserGender"] != null ? int.Parse(data[i]["UserGender"] as string) : -1;
                var userLevel = data[i]["UserLevel"] != null ? int.Parse(data[i]["UserLevel"] as string) : -1;
                var foodCount = data[i]["UserFood"] != null ? int.Parse(data[i]["UserFood"] as string) : -1;
                var friend = fbFriendList.Find(x => x.playerGameSparkID == data[i]["_id"].ToString());
                if (playerName != null && gender != -1 && userLevel != -1)
                {
                     // i + 1 is the position in data, so skipped records leave gaps in the
                     // numbering, as in OnGetFriendData.
                     friendListView.ShowFBFriends(friend, playerName, gender, userLevel,foodCount, i+1);                  

                }
            }
        }
        if (onComplete != null)
            onComplete();
    }

    /// <summary>
    /// Gathers the ids in the cached FriendsList and refreshes PendingFriendRequest. It then calls
    /// GameSparksManager.FindRandomPlayer with those ids, and GetRandomPlayersID receives the
    /// result.
    /// </summary>
    public void FindRandomPlayer()
    {
        friendListView.ClearList();
        GameSparksManager.Instance.ShowLoadingScreen(true);
        List<GameSparksController.PlayerData> friends = GameSparksManager.Instance.FriendsList;
        List<string> currentFriendListID = new List<string>();
        foreach (var friend in friends)
        {
            currentFriendListID.Add(friend.playerGameSparkID);
        }
        List<string> pathStringList = new List<string>() { "pendingFriendRequest" };
        GameSparksManager.Instance.LoadData(pathStringList, (Dictionary<string, object> result) =>
        {
            List<object> values = new List<object>();
            foreach (var p in result)
            {
                values = p.Value as List<object>;
            }
            GameSparksManager.Instance.PendingFriendRequest = values.Select(s => (string)s).ToList();

            GameSparksManager.Instance.FindRandomPlayer(currentFriendListID, GetRandomPlayersID);
            
        });

        
    }
    /// <summary>
    /// Has the same shape as GetFriends but works on plain id strings and shows its own empty-list
    /// message.
    /// </summary>
    void GetRandomPlayersFromGS(List<string> randomIDList)
    {
        if(randomIDList.Count != 0)
        {
            friendListView.emptyFriendsLabel.gameObject.SetActive(false);
            GameSparksManager.Instance.GetFixedFriendData(randomIDList, (List<Dictionary<string, object>> result) =>
            {
                StartCoroutine(OnGetRandomPlayer(randomIDList, result, () =>
                {
                    
                    GameSparksManager.Instance.ShowLoadingScreen(false);
                }));
            });
        }
        else
        {
            GameSparksManager.Instance.ShowLoadingScreen(false);
            friendListView.emptyFriendsLabel.gameObject.SetActive(true);
            friendListView.LabelPopout("Oops,nobody is here!");
        }       
        
    }
    // Get Random ID
    void GetRandomPlayersID(List<Dictionary<string,object>> data)
    {
        // Flattens every value of every result dictionary into the id list with ToString, so a
        // dictionary with two entries adds two ids.
        List<string> idList = new List<string>();
        for (int i = 0; i < data.Count; i++)
        {
            foreach (var p in data[i])
            {
                idList.Add(p.Value.ToString());
            }
        }

        GetRandomPlayersFromGS(idList);
    }
    /// <summary>
    /// Uses the same frame-by-frame pause as OnGetFriendData, but it needs no monster, and a remote
    /// picture takes two chained calls: GetFBIDFromServer, then GetFBPicture.
    /// </summary>
    IEnumerator OnGetRandomPlayer(List<string> randomPlayerIDList,List<Dictionary<string, object>> data, System.Action onComplete = null)
    {
        bool isLoading = false;
        if (data.Count > 0)
        {
            int i = 0;
            
            while (i < data.Count)
            {
                if (isLoading)
                {
                    yield return null;
                    continue;
                }
                var playerName = data[i]["PlayerName"] != null ? data[i]["PlayerName"] as string : null;
                var gender = data[i]["UserGender"] != null ? int.Parse(data[i]["UserGender"] as string) : -1;
                var userLevel = data[i]["UserLevel"] != null ? int.Parse(data[i]["UserLevel"] as string) : -1;
                var avatarID = data[i]["AvatarId"] != null ? data[i]["AvatarId"] as string : null;
                var foodCount = data[i]["UserFood"] != null ? int.Parse(data[i]["UserFood"] as string) : -1;
                // Find returns the id string itself when the list contains it, or null when it
                // does not.
                var randomPlayerID = randomPlayerIDList.Find(x => x == data[i]["_id"].ToString());
                
                if (playerName != null && gender != -1 && userLevel != -1)
                {

                    if (avatarID == "fb0000")
                    {
                        isLoading = true;
                        // isLoading stays true across both requests; the picture callback is the
                        // only place i advances for this record.
                        GameSparksManager.Instance.GetFBIDFromServer(randomPlayerID, fbIDResult => 
                        {
                            GameSparksManager.Instance.GetFBPicture(fbIDResult, fbPic =>
                            {
                                friendListView.ShowRandomPlayer(randomPlayerID, playerName, gender, userLevel,  fbPic, foodCount, i + 1);
                                i++;
                                isLoading = false;
                            });

                        });
                        
                        
                    }
                    else
                    {
                       
                        //get database avatar path
                        var avatarPath = AvatarDatabase.Instance.GetAvatarData(avatarID).imagePath;

                        //get resources image
                        Sprite avatarSprite = Resources.Load<Sprite>(avatarPath);

                        friendListView.ShowRandomPlayer(randomPlayerID, playerName, gender, userLevel, avatarSprite, foodCount, i + 1);

                        i++;
                    }                    
                }
                else
                {
                    i++;
                }
               
                
            }
        }
        if (onComplete != null)
            onComplete();

    }

    

}
