/*
 * Wraps the GameSparks backend and the Facebook SDK for a Unity game: device, username and
 * Facebook logins, progress reads and writes through server events, friend lists, friend requests,
 * gifts, messages and server time. Most public methods send one request and report back through a
 * callback that gets a success flag and, often, parsed data. Responses arrive asynchronously, so
 * callers must wait for the callback before reading any cached state. Each successful login chains
 * into GetCurrentPlayerDetails, which fills currentPlayerData, and GetGSFriendList depends on that
 * value. Friend and message lists are cached in fields that are cleared at the start of each fetch
 * and exposed through properties that return those same instances. The Facebook login flag is held
 * in memory, saved to PlayerPrefs and pushed to the server.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;

using GameSparks.Core;
using GameSparks.Api;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

using Facebook.Unity;

using System.Collections.Generic;
using Facebook.MiniJSON;

public class GameSparksController : MonoBehaviour
{
    /// <summary>
    /// Result object passed to login callbacks. isNewPlayer is copied from the server's NewPlayer
    /// value on success. JSON holds the trimmed server error text, or the raw Facebook error string
    /// after a failed Facebook login. Both keep their defaults, false and null, on paths that do
    /// not set them.
    /// </summary>
    public class CustomResponse
    {
        public bool isNewPlayer;
        public string JSON;
    }
    /// <summary>
    /// One player as built from server responses. playerExternal_id holds the Facebook id read from
    /// the "FB" external id. picture stays null until GetFBFriendsPicture downloads it.
    /// </summary>
    public class PlayerData
    {
        public Texture2D picture;
        public string playerExternal_id;
        public string playerGameSparkID;
        public string playerName;
        public string playerUsername;
    }
    public class MessageDetails
    {
        /// <summary>
        /// The server's messageType string is matched against these names with Enum.IsDefined,
        /// which compares exact, case-sensitive names. "gift" is accepted, while "Gift" or "3" is
        /// skipped.
        /// </summary>
        public enum MessageType
        {
        	message = 0, friendRequest = 1, acceptFriendRequest = 2, gift = 3
        }

        public MessageType messageType;
        public string message;
        public string messageID;
        public string friendRequestID;
        public string senderID;
        /// <summary>
        /// Only GetAllMessageRequest sets the two times. Both are converted from milliseconds since
        /// the Unix epoch and are in UTC.
        /// </summary>
        public DateTime mailCreatedTime;
        public DateTime mailExpiryTime;
    }

    /// <summary>
    /// Null until GetCurrentPlayerDetails succeeds. Each later success replaces it with a new
    /// PlayerData object.
    /// </summary>
    public PlayerData CurrentPlayerData
    {
        get { return currentPlayerData; }
    }
    /// <summary>
    /// Returns the live field, not a copy. GetGSFriendList clears and refills it, and RemoveFriend
    /// removes entries from it.
    /// </summary>
    public List<PlayerData> FriendsList
    {
        get { return friendsList; }
    }
    public List<PlayerData> Fb_friendsList
    {
        get { return fb_friendsList; }
    }
    public List<MessageDetails> MessageList
    {
        get { return messageList; }
    }
    /// <summary>
    /// The setter swaps in the caller's list. After that, InviteFriendToGSFriendList appends to
    /// that same object.
    /// </summary>
    public List<string> PendingFriendRequest
    {
        get { return pendingFriendRequest; }
        set { pendingFriendRequest = value; }
    }
    public List<string> GiftedList
    {
        get { return giftedList; }
        set { giftedList = value; }
    }
    /// <summary>
    /// Setting this changes only the in-memory flag. Login and logout paths save it separately with
    /// UpdateLocalBool under the key "FBLoggedIn".
    /// </summary>
    public bool FBLoggedIn
    {
        get { return fbLoggedIn; }
        set { fbLoggedIn = value; }
    }
    /// <summary>
    /// Pushes the flag to the server's "FBLoggedIn" progress path as the text "True" or "False". A
    /// failed send schedules another attempt 3 seconds later, and this repeats until a send
    /// succeeds. The retry coroutine runs on this component, so it stops if the component's
    /// GameObject is disabled or destroyed.
    /// </summary>
    public void FBLoggedInOnline(bool value)
    {
        ProgressPartialUpdate("FBLoggedIn", value.ToString(), (_success) => 
        {
            if(_success == false)
                StartCoroutine(RetryFBLoggedInOnline(3, value));
        });
    }
    private IEnumerator RetryFBLoggedInOnline(float delay, bool value)
    {
        yield return new WaitForSeconds(delay);
        FBLoggedInOnline(value);
    }
    public string FBid
    {
        get { return fbID; }
    }

    /// <summary>
    /// Set by the Facebook and device login paths and by FBLogout, each of which also saves the
    /// value to PlayerPrefs.
    /// </summary>
    private bool fbLoggedIn = false;
    private string userName = string.Empty;
    private string serverDateTime = string.Empty;
    /// <summary>
    /// userName, fbID, email and fbLoginToken are filled only by the Graph callback in CallFBLogin.
    /// They stay empty strings until that runs. GameSparksLoginAfterFB sends fbLoginToken, and
    /// GetMyPicture builds its URL from fbID.
    /// </summary>
    private string fbID = string.Empty;
    private string email = string.Empty;
    private string deviceID = string.Empty;
    private string fbLoginToken = string.Empty;
    private string googlePlusToken = string.Empty;
    /// <summary>
    /// Last downloaded picture of the logged-in Facebook user, stored by the parameterless
    /// GetMyPicture.
    /// </summary>
    private Texture2D fbMePicture;
    private List<PlayerData> friendsList = new List<PlayerData>();
    private List<PlayerData> fb_friendsList = new List<PlayerData>();
    private System.Action onCompleteAction;
    private List<string> pendingFriendRequest = new List<string>();
    private List<string> giftedList = new List<string>();
    private PlayerData currentPlayerData;
    private List<MessageDetails> messageList = new List<MessageDetails>();
    /// <summary>
    /// Filled by GetFriendRequests with only the friend-request messages. Kept apart from
    /// messageList so the two fetches do not clear each other's results.
    /// </summary>
    private List<MessageDetails> friendRequestMsgList = new List<MessageDetails>();
    /// <summary>
    /// location and birthday are written by GetLocation and GetBirthday from a Graph result.
    /// </summary>
    private string location = string.Empty;
    private string birthday = string.Empty;
    private string gender = string.Empty;
    private string mobileNumber = string.Empty;

    private delegate void OnCompleteDelegate();

    void Awake()
    {
    }

	void Start ()
    {
    }
    /// <summary>
    /// Writes the raw JSON of a GameSparks message to the log.
    /// </summary>
    private void HandleGameSparksMessageReceived(GSMessage e)
    {
        Debug.Log("MSG : " + e.JSONString);
    }
    public void UpdateLocalBool(string key, bool boolean)
    {
        PlayerPrefsX.SetBool(key, boolean);
    }
    /// <summary>
    /// Returns the same value PlayerPrefsX.GetBool gives. The if/else only repeats that value.
    /// </summary>
    public bool GetLocalBool(string key)
    {
        if (PlayerPrefsX.GetBool(key))
            return true;
        else
            return false;
    }
    /// <summary>
    /// Stores a snapshot taken with ToArray. Later changes to strList are not saved until this is
    /// called again.
    /// </summary>
    public void UpdateLocalStringArray(string key, List<string> strList)
    {
        PlayerPrefsX.SetStringArray(key, strList.ToArray());
    }
    /// <summary>
    /// Wraps the stored array in a new List. Editing the returned list does not change what is
    /// stored.
    /// </summary>
    public List<string> GetLocalStringArray(string key)
    {
        string[] array = PlayerPrefsX.GetStringArray(key);
        return new List<string>(array);
    }
    bool ValidateEmail(string emailaddress)
    {
        return System.Text.RegularExpressions.Regex.IsMatch(emailaddress, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
    }
    bool ValidateEmptyFields(string text)
    {
        if (string.IsNullOrEmpty(text))
            return false;
        return true;
    }
    /// <summary>
    /// The branches are checked in order, so a short password reports the length error even when
    /// the two entries differ. With "abc" and "abc", the first check fails on length and the
    /// minimum-length message is returned. With "abc123" and "abc124", the length is fine, so the
    /// mismatch message is returned. errorMsg is empty only on success.
    /// </summary>
    bool ValidatePassword(string pswd, string validatePswd, out string errorMsg)
    {
        errorMsg = string.Empty;
        if (pswd == validatePswd && pswd != string.Empty && pswd.Length >= 6)
        {
            errorMsg = string.Empty;
            return true;
        }
        else if (string.IsNullOrEmpty(pswd) || pswd.Length < 6)
        {
            errorMsg = "*Password require minimum 6 characters";
            return false;
        }
        else
        {
            errorMsg = "*Password doesn't match";
            return false;
        }
    }

    /// <summary>
    /// Reports only whether Unity sees a LAN or carrier network. It does not prove that the
    /// GameSparks or Facebook servers can be reached.
    /// </summary>
    public bool CheckOnlineStatus()
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
            Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            return true;
        }
        else
            return false;
    }
    public bool DebugOffline()
    {
        return false;
    }
    /// <summary>
    /// Sends the "GAME_VERSION" event and reads "currentGameVersion" from the script data. A
    /// successful response without that key still reports true, with a null version, so callers
    /// must check both values.
    /// </summary>
    public void GetGameVersion(System.Action<bool, string> onComplete)
    {
        new LogEventRequest().SetEventKey("GAME_VERSION").Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Get game version error!");
                onComplete(false, null);
            }
            else//success
            {
                string gameVersion = response.ScriptData.GetString("currentGameVersion");
                if(gameVersion != null)
                    onComplete(true, gameVersion);
                else
                    onComplete(true, null);
            }
        });
    }
    /// <summary>
    /// Builds a fresh PlayerData from the account response and sets currentPlayerData only on
    /// success. A failed request leaves the previous value in place. The Facebook id comes from the
    /// "FB" external id when ExternalIds is present. The picture is not loaded here.
    /// </summary>
    public void GetCurrentPlayerDetails(System.Action<bool> oncomplete)
    {
        new AccountDetailsRequest().Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Account Detail Request error");
                oncomplete(false);
            }
            else
            {
                PlayerData tempData = new PlayerData();
                tempData.playerGameSparkID = response.UserId;
                if(response.ExternalIds != null)
                {
                    tempData.playerExternal_id = response.ExternalIds.GetString("FB");
                }

                tempData.playerName = response.DisplayName;
                currentPlayerData = tempData;
                oncomplete(true);
            }
        });
    }
    /// <summary>
    /// Changes only the server-side display name. currentPlayerData.playerName keeps its old value
    /// until GetCurrentPlayerDetails runs again.
    /// </summary>
    public void ChangeDisplayName(string displayName, System.Action<bool> oncomplete = null)
    {
        new ChangeUserDetailsRequest().SetDisplayName(displayName).Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Change display name error");
                if(oncomplete != null)
                    oncomplete(false);
            }
            else
            {
                Debug.Log("Change display name success");
                if(oncomplete != null)
                    oncomplete(true);
            }
        });
    }
    /// <summary>
    /// Success is reported only after GetCurrentPlayerDetails also succeeds. The string argument is
    /// empty in both of those outcomes. It carries the server's error JSON only when authentication
    /// itself fails.
    /// </summary>
    private void GameSparksAuthLogin(string username, string password, System.Action<bool, string> onComplete)
    {
        new AuthenticationRequest().SetUserName(username).SetPassword(password).Send((response) => 
        {
            if(!response.HasErrors)
            {
                Debug.Log("Authentication Successful");
                GetCurrentPlayerDetails((result) =>
                {
                    if(result)
                        onComplete(true, string.Empty);
                    else
                        onComplete(false, string.Empty);
                });
            }
            else
            {
                Debug.Log("Authentication Fail : " + response.Errors);
                onComplete(false, response.Errors.JSON);
            }
        });
    }
    /// <summary>
    /// Does nothing, and never calls the callback, unless the Facebook SDK reports a logged-in
    /// user. It is meant to run after CallFBLogin has stored fbLoginToken. The request flags ask
    /// the server not to link the token to the currently authenticated player and to switch to the
    /// account the token belongs to where possible.
    /// </summary>
    public void GameSparksLoginAfterFB(System.Action<bool, CustomResponse> callback)
    {
        CustomResponse custom_response = new CustomResponse();
        if(FB.IsLoggedIn)
        {
            new FacebookConnectRequest().SetDoNotLinkToCurrentPlayer(true).SetAccessToken(fbLoginToken).SetSwitchIfPossible(true).Send((response) => 
            {
                if (response.HasErrors)
                {
                    Debug.Log("Something failed when connecting with Facebook " + response.Errors.JSON);
                    // Pulls the message text out of the error JSON. It keeps the part after the
                    // last colon, drops its final character and removes the quotes. For example,
                    // {"key":"VALUE"} splits into a last part of "VALUE"} with quotes, which
                    // becomes VALUE after the closing brace and the quotes are removed.
                    string[] temp = response.Errors.JSON.Split(':');
                    string result = temp[temp.Length - 1];
                    result = result.Remove(result.Length - 1);
                    result = result.Replace("\"", string.Empty);
                    custom_response.JSON = result;
                    // An error that contains "errorOnSwitch" is passed to the callback as true,
                    // together with the trimmed error text. Every other error is passed as false.
                    if (response.Errors.ContainsKey("errorOnSwitch"))
                    {
                        if(callback != null)
                            callback(true, custom_response);
                    }
                    else
                    {
                        if(callback != null)
                            callback(false, custom_response);
                    }
                }
                else
                {
                    Debug.Log("Gamesparks Facebook Login Successful");
                    // The flag is set and saved before the player details are fetched, so it stays
                    // true even if that follow-up request fails.
                    FBLoggedIn = true;
                    UpdateLocalBool("FBLoggedIn", FBLoggedIn);
                    GetCurrentPlayerDetails((result) => 
                    {
                        if(result)
                        {
                            // NewPlayer is nullable, and .Value is read here on the assumption
                            // that the server sets it for a successful connect.
                            custom_response.isNewPlayer = response.NewPlayer.Value;
                            if(callback != null)
                                callback(true, custom_response);
                        }
                        else
                        {
                            if(callback != null)
                                callback(false, custom_response);
                        }
                    });
                }
            });
        }
    }
    /// <summary>
    /// Device login that also asks the server to set a display name. Unlike the parameterless
    /// overload, it leaves FBLoggedIn and its saved value unchanged. On failure, the trimmed error
    /// text goes into custom_response.JSON, using the same colon-splitting as
    /// GameSparksLoginAfterFB.
    /// </summary>
    public void DeviceAuthenticationLogin(string displayName, System.Action<bool, CustomResponse> onComplete = null)
    {
        CustomResponse custom_response = new CustomResponse();
        new DeviceAuthenticationRequest().SetDisplayName(displayName).Send((response) => 
        {
            if(!response.HasErrors)
            {
                Debug.Log("Device Authentication Successful");
                GetCurrentPlayerDetails((result) => 
                {
                    if(result)
                    {
                        custom_response.isNewPlayer = response.NewPlayer.Value;
                        if(onComplete != null)
                            onComplete(true, custom_response);
                    }
                    else
                    {
                        if(onComplete != null)
                            onComplete(false, custom_response);
                    }
                });
                
            }
            else
            {
                Debug.Log("Device Authentication Fail : " + response.Errors);
                string[] temp = response.Errors.JSON.Split(':');
                string result = temp[temp.Length - 1];
                result = result.Remove(result.Length - 1);
                result = result.Replace("\"", string.Empty);
                custom_response.JSON = result;
                if(onComplete != null)
                    onComplete(false, custom_response);
            }
        });
    }
    /// <summary>
    /// Device login without a display name. On success it also marks the player as not logged in
    /// through Facebook and saves that flag before fetching the player details. If the details
    /// fetch fails, the callback gets false with JSON left null.
    /// </summary>
    public void DeviceAuthenticationLogin(System.Action<bool, CustomResponse> onComplete = null)
    {
        CustomResponse custom_response = new CustomResponse();
        new DeviceAuthenticationRequest().Send((response) => 
        {
            if(!response.HasErrors)
            {
                Debug.Log("Device Authentication Successful");
                FBLoggedIn = false;
                UpdateLocalBool("FBLoggedIn", FBLoggedIn);
                GetCurrentPlayerDetails((result) => 
                {
                    if(result)
                    {
                        custom_response.isNewPlayer = response.NewPlayer.Value;
                        if(onComplete != null)
                            onComplete(true, custom_response);
                    }
                    else
                    {
                        if(onComplete != null)
                            onComplete(false, custom_response);
                    }
                });
                
            }
            else
            {
                Debug.Log("Device Authentication Fail : " + response.Errors);
                string[] temp = response.Errors.JSON.Split(':');
                string result = temp[temp.Length - 1];
                result = result.Remove(result.Length - 1);
                result = result.Replace("\"", string.Empty);
                custom_response.JSON = result;
                if(onComplete != null)
                    onComplete(false, custom_response);
            }
        });
    }
    /// <summary>
    /// Resets the GameSparks SDK state. Cached fields here, such as currentPlayerData, the friend
    /// lists and the message lists, are left as they are.
    /// </summary>
    public void GSLogout()
    {
        GS.Reset();
    }
    /// <summary>
    /// Writes one value to the player's progress data through the "PROG_UPDATE" event, with PATH
    /// naming the location and VAL carrying the value as text. onComplete is called without a null
    /// check, so callers must always pass one.
    /// </summary>
    public void ProgressPartialUpdate(string pathString, string valueString, System.Action<bool>onComplete)
    {
        new LogEventRequest().SetEventKey("PROG_UPDATE").SetEventAttribute("PATH", pathString).SetEventAttribute("VAL", valueString).Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Error partial update");
                onComplete(false);
            }
            else
            {
                Debug.Log("Partial update success");
                onComplete(true);
            }
        });
    }
    /// <summary>
    /// Same event, but each pair of the dictionary is copied into a GSRequestData so VAL is sent as
    /// an object instead of a string. An empty dictionary sends an empty object.
    /// </summary>
    public void ProgressPartialUpdate(string pathString, Dictionary<string, string>data, System.Action<bool>onComplete)
    {
        GSRequestData gsData = new GSRequestData();
        foreach(KeyValuePair<string, string> temp in data)
        {
            gsData.Add(temp.Key, temp.Value);
        }
        new LogEventRequest().SetEventKey("PROG_UPDATE").SetEventAttribute("PATH", pathString).SetEventAttribute("VAL", gsData).Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Error partial update");
                onComplete(false);
            }
            else
            {
                Debug.Log("Partial update success");
                onComplete(true);
            }
        });
    }
    /// <summary>
    /// Sends the "PROG_QUERY" event with the list of paths to read. Unlike the friend queries, a
    /// failed request passes an empty dictionary instead of null. A response without "player_Data"
    /// also passes an empty dictionary, but with success set to true. If the JSON is not an object,
    /// the "as" cast yields null.
    /// </summary>
    public void GetSpecificDataQuery(List<string> pathStringList, System.Action<bool, Dictionary<string, object>> onComplete = null)
    {
        new LogEventRequest().SetEventKey("PROG_QUERY").SetEventAttribute("PATH", pathStringList).Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Error loading query");
                if(onComplete != null)
                    onComplete(false, new Dictionary<string, object>());
            }
            else
            {
                Debug.Log("Query data success");
                Dictionary<string, object> userProgressData = new Dictionary<string, object>();
                GSData gsData = response.ScriptData.GetGSData("player_Data");
                if(gsData != null)
                {
                    userProgressData = Json.Deserialize(gsData.JSON) as Dictionary<string, object>;
                    if(onComplete != null)
                        onComplete(true, userProgressData);
                }
                else
                {
                    if(onComplete != null)
                        onComplete(true, new Dictionary<string, object>());
                }
            }
        });
    }
    /// <summary>
    /// Sends "FRIEND_DATA_QUERY" for the player whose id is given. A failed request passes null,
    /// while a response without "player_Data" passes an empty dictionary with true. The callback
    /// receives the deserialized player data directly, not keyed by id.
    /// </summary>
    public void GetSpecificFriendDataQuery(string id, List<string> pathStringList, System.Action<bool, Dictionary<string, object>> onComplete = null)
    {
        new LogEventRequest().SetEventKey("FRIEND_DATA_QUERY").SetEventAttribute("ID", id).SetEventAttribute("PATH", pathStringList).Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Error loading query");
                if(onComplete != null)
                    onComplete(false, null);
            }
            else
            {
                Debug.Log("Query data success");
                Dictionary<string, object> userProgressData = new Dictionary<string, object>();
                GSData gsData = response.ScriptData.GetGSData("player_Data");
                if(gsData != null)
                {
                    userProgressData = Json.Deserialize(gsData.JSON) as Dictionary<string, object>;
                    Dictionary<string, object> temp = new Dictionary<string, object>();
                    temp.Add(id, userProgressData);
                    if(onComplete != null)
                        onComplete(true, userProgressData);
                }
                else
                {
                    if(onComplete != null)
                        onComplete(true, new Dictionary<string, object>());
                }
            }
        });
    }
    /// <summary>
    /// Sends "PROG_QUERY" with an empty PATH and returns only the object stored under the top-level
    /// "data" key. For example, a response of {"data":{"level":3}} returns {"level":3}. When that
    /// key is missing, or "player_Data" is absent, an empty dictionary is returned with true.
    /// </summary>
    public void GetAllData(System.Action<bool, Dictionary<string, object>> onComplete)
    {
        new LogEventRequest().SetEventKey("PROG_QUERY").SetEventAttribute("PATH", string.Empty).Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Error loading query");
                onComplete(false, null);
            }
            else
            {
                Debug.Log("Query data success");
                GSData gsData = response.ScriptData.GetGSData("player_Data");
                if(gsData != null)
                {
                    Dictionary<string, object> userProgressData = Json.Deserialize(gsData.JSON) as Dictionary<string, object>;

                    Dictionary<string, object> data = new Dictionary<string, object>();
                    if(userProgressData.ContainsKey("data"))
                    {
                        data = userProgressData["data"] as Dictionary<string, object>;
                    }
                    onComplete(true, data);
                }
                else
                {
                    onComplete(true, new Dictionary<string, object>());
                }
            }
        });
    }
    /// <summary>
    /// The friend version of GetAllData, using "FRIEND_DATA_QUERY" with the target id and an empty
    /// PATH. It passes along whatever is stored under the "data" key of the deserialized result.
    /// </summary>
    public void GetAllFriendsData(string id, System.Action<bool, Dictionary<string, object>> onComplete)
    {
        new LogEventRequest().SetEventKey("FRIEND_DATA_QUERY").SetEventAttribute("ID", id).SetEventAttribute("PATH", string.Empty).Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Error loading query");
                onComplete(false, null);
            }
            else
            {
                Debug.Log("Query data success");
                GSData gsData = response.ScriptData.GetGSData("player_Data");
                if(gsData != null)
                {
                    Dictionary<string, object> userProgressData = Json.Deserialize(gsData.JSON) as Dictionary<string, object>;

                    Dictionary<string, object> data = userProgressData["data"] as Dictionary<string, object>;

                    onComplete(true, data);
                }
                else
                {
                    onComplete(true, new Dictionary<string, object>());
                }
            }
        });
    }
    /// <summary>
    /// Sends "FRIEND_DATA_FIXEDQUERY" for one id and merges every entry of the "player_Data" list
    /// into a single dictionary. Dictionary.Add throws if two entries share a key, so each entry is
    /// expected to carry distinct keys. For example, entries {"a":1} and {"b":2} give
    /// {"a":1,"b":2}.
    /// </summary>
    public void GetFixedFriendDataQuery(string id, System.Action<bool, Dictionary<string,object>> onComplete = null)
    {
        new LogEventRequest().SetEventKey("FRIEND_DATA_FIXEDQUERY").SetEventAttribute("ID", id).Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Error loading fixedquery");
                if(onComplete != null)
                    onComplete(false, null);
            }
            else
            {
                Debug.Log("FixedQuery data success");
                Dictionary<string, object> userProgressData = new Dictionary<string, object>();
                List<GSData> gsDataList = response.ScriptData.GetGSDataList("player_Data");
                if(gsDataList != null)
                {
                    for(int i=0; i< gsDataList.Count; i++)
                    {
                        Dictionary<string, object> temp = Json.Deserialize(gsDataList[i].JSON) as Dictionary<string, object>;
                        foreach(KeyValuePair<string, object> tempData in temp)
                        {
                            userProgressData.Add(tempData.Key, tempData.Value);
                        }
                    }
                    Dictionary<string, object> finalResult = new Dictionary<string, object>();
                    finalResult.Add(id, userProgressData);
                    if(onComplete != null)
                        onComplete(true, userProgressData);
                }
                else
                {
                    if(onComplete != null)
                        onComplete(true, new Dictionary<string, object>());
                }
            }
        });
    }
    /// <summary>
    /// Overload for several ids in one request. Each "player_Data" entry becomes its own
    /// dictionary, in the order the server lists them. Nothing in this code links an entry back to
    /// its id, so any matching must rely on fields inside each entry.
    /// </summary>
    public void GetFixedFriendDataQuery(List<string> id, System.Action<bool, List<Dictionary<string,object>>> onComplete = null)
    {
        new LogEventRequest().SetEventKey("FRIEND_DATA_FIXEDQUERY").SetEventAttribute("ID", id).Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Error loading fixedquery");
                if(onComplete != null)
                    onComplete(false, null);
            }
            else
            {
                Debug.Log("FixedQuery data success");
                List<Dictionary<string, object>> allData = new List<Dictionary<string, object>>();
                List<GSData> gsDataList = response.ScriptData.GetGSDataList("player_Data");
                if(gsDataList != null)
                {
                    for(int i=0; i< gsDataList.Count; i++)
                    {
                        Dictionary<string, object> tempdata = Json.Deserialize(gsDataList[i].JSON) as Dictionary<string, object>;
                        allData.Add(tempdata);
                    }
                   
                    if(onComplete != null)
                        onComplete(true, allData);
                }
                else
                {
                    if(onComplete != null)
                        onComplete(true, new List<Dictionary<string, object>>());
                }
            }
        });
    }
    /// <summary>
    /// Requires currentPlayerData to be set by a successful GetCurrentPlayerDetails, because
    /// members are compared against its id to leave out the player. The cached list is emptied
    /// before the request is sent, so FriendsList reads as empty until the response arrives. When
    /// friends are found, the callback fires only after every picture download has been attempted.
    /// </summary>
    public void GetGSFriendList(System.Action<bool, List<PlayerData>> oncomplete = null)
    {
        friendsList.Clear();
        new GetTeamRequest().SetTeamType("friendsList").Send((response) =>
        {
            if (response.HasErrors)
            {
                Debug.Log("Get friend list error!");
                if(oncomplete != null)
                    oncomplete(false, null);
            }
            else
            {
                GSEnumerable<GetTeamResponse._Player> myMembers = response.Members;
                foreach (var item in myMembers)
                {
                    if (item.Id != currentPlayerData.playerGameSparkID)
                    {
                        PlayerData tempData = new PlayerData();
                        tempData.playerGameSparkID = item.Id;
                        if (item.ExternalIds != null && item.ExternalIds.GetString("FB") != null)
                        {
                            tempData.playerExternal_id = item.ExternalIds.GetString("FB");
                        }
                        tempData.playerName = item.DisplayName;
                        friendsList.Add(tempData);
                    }
                }
                if(friendsList.Count > 0)
                    StartCoroutine(GetFBFriendsPicture(friendsList, oncomplete));
                else if(oncomplete != null)
                    oncomplete(true, friendsList);
            }
        });
    }
    /// <summary>
    /// Counts the members of ownerID's "friendsList" team, leaving out the owner. Both the caller's
    /// cached lists and currentPlayerData are left unchanged. A failed request reports false with a
    /// count of 0.
    /// </summary>
    public void GetGSFriendListCount(string ownerID, System.Action<bool, int> oncomplete = null)
    {
        new GetTeamRequest().SetOwnerId(ownerID).SetTeamType("friendsList").Send((response) =>
        {
            if (response.HasErrors)
            {
                Debug.Log("Get friend list error!");
                if(oncomplete != null)
                    oncomplete(false, 0);
            }
            else
            {
                GSEnumerable<GetTeamResponse._Player> myMembers = response.Members;
                int counter = 0;

                foreach (var item in myMembers)
                {
                    if (item.Id != ownerID)
                    {
                        counter++;
                    }
                }
                Debug.Log("Current FriendList: " + counter);
                if(oncomplete != null)
                    oncomplete(true, counter);
            }
        });
    }
    /// <summary>
    /// Lists the player's friends who also play, using ListGameFriendsRequest, and fills
    /// fb_friendsList after clearing it. Each friend's ExternalIds is read without a null check, so
    /// every returned friend is expected to have a Facebook id. As in GetGSFriendList, an empty
    /// result calls back at once, and a non-empty one calls back after the picture coroutine.
    /// </summary>
    public void GetFBFriendsList(System.Action<bool, List<PlayerData>> onComplete = null)
    {
        fb_friendsList.Clear();
        new ListGameFriendsRequest().Send((response) => 
        {
            if (response.HasErrors)
            {
                Debug.Log("Get FB Friend list error!");
                if(onComplete != null)
                    onComplete(false, null);
            }
            else
            {
                GSEnumerable<ListGameFriendsResponse._Player> myMembers = response.Friends;
                foreach (var item in myMembers)
                {
                    PlayerData tempData = new PlayerData();
                    tempData.playerGameSparkID = item.Id;
                    tempData.playerExternal_id = item.ExternalIds.GetString("FB");
                    tempData.playerName = item.DisplayName;
                    fb_friendsList.Add(tempData);
                }
                if(fb_friendsList.Count > 0)
                    StartCoroutine(GetFBFriendsPicture(fb_friendsList, onComplete));
                else if(onComplete != null)
                    onComplete(true, fb_friendsList);
            }
        });
    }
    /// <summary>
    /// Downloads one 64x64 Facebook picture per player, one after another, waiting for each
    /// download before starting the next. A failed download is logged, and that player's picture
    /// stays as it was. onComplete always receives true and the same list object, whether or not
    /// any download succeeded.
    /// </summary>
    private IEnumerator GetFBFriendsPicture(List<PlayerData>list, Action<bool, List<PlayerData>> onComplete = null)
    {
        for(int i=0; i < list.Count; i++)
        {
            string url = "https://graph.facebook.com/" + list[i].playerExternal_id + "/picture?type=square&height=64&width=64";
            WWW w = new WWW(url);
            yield return w;
            if (!string.IsNullOrEmpty(w.error))
            {  
                Debug.Log("Display pic texture failed : " + w.error);
            }
            else
            {
                if (w.texture != null)
                {
                    list[i].picture = w.texture;                
                }
            }
        }
        if(onComplete != null)
            onComplete(true, list);
    }
    /// <summary>
    /// Sends a "friendRequest" challenge to the given players that ends 30 days after the current
    /// UTC time. Only after the server accepts it are the ids appended to pendingFriendRequest. No
    /// duplicate check is made, so inviting the same id twice adds it twice.
    /// </summary>
    public void InviteFriendToGSFriendList(List<string> gsID, System.Action<bool> onComplete = null)
    {
        new CreateChallengeRequest().SetEndTime(DateTime.UtcNow.AddDays(30.0)).SetChallengeShortCode("friendRequest").SetUsersToChallenge(gsID)
        .Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Error inviting friend to game");
                if(onComplete != null)
                    onComplete(false);
            }
            else
            {
                for(int i=0; i < gsID.Count; i++)
                {
                    pendingFriendRequest.Add(gsID[i]);
                }
                if(onComplete != null)
                    onComplete(true);
            }
        });
    }
    /// <summary>
    /// Accepts a request through the "ACCEPT_FRIEND_REQUEST" event, using the friendRequestId taken
    /// from a MessageDetails. The cached friend and message lists are not updated here, so callers
    /// refetch them.
    /// </summary>
    public void AcceptFriendRequest_GS(string requestID, System.Action<bool> onComplete = null)
    {
        new LogEventRequest().SetEventKey("ACCEPT_FRIEND_REQUEST").SetEventAttribute("friendRequestId", requestID)
        .Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Error accepting friend request!");
                if(onComplete != null)
                    onComplete(false);
            }
            else
            {
                Debug.Log("Friend accept success!");
                if(onComplete != null)
                    onComplete(true);
            }
        });
    }
    /// <summary>
    /// Denies a request through the "DENY_FRIEND_REQUEST" event. As with accepting, the local lists
    /// are left unchanged.
    /// </summary>
    public void DenyFriendRequest_GS(string requestID, System.Action<bool> onComplete = null)
    {
        new LogEventRequest().SetEventKey("DENY_FRIEND_REQUEST").SetEventAttribute("friendRequestId", requestID)
        .Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Error denying friend request!");
                if(onComplete != null)
                    onComplete(false);
            }
            else
            {
                Debug.Log("Friend denied success!");
                if(onComplete != null)
                    onComplete(true);
            }
        });
    }
    /// <summary>
    /// After the server confirms the removal, the matching entry is taken out of the cached
    /// friendsList. If that id is not cached, Find returns null and Remove changes nothing.
    /// </summary>
    public void RemoveFriend(string playerGSID, System.Action<bool> onComplete = null)
    {
        new LogEventRequest().SetEventKey("REMOVE_FRIEND").SetEventAttribute("friendPlayerID", playerGSID)
        .Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Error removing friend!");
                if(onComplete != null)
                    onComplete(false);
            }
            else
            {
                Debug.Log("Friend removal success!");

                PlayerData playerDataToRemove = friendsList.Find(x => x.playerGameSparkID == playerGSID);
                friendsList.Remove(playerDataToRemove);

                if(onComplete != null)
                    onComplete(true);
            }
        });
    }
    /// <summary>
    /// Asks the server for 7 random players and sends the current friend ids along with the
    /// request. Each "random_player" entry is deserialized into its own dictionary.
    /// </summary>
    public void FindRandomPlayers(List<string> currentFriendListID, System.Action<bool, List<Dictionary<string, object>>> onComplete = null)
    {
        int entryCount = 7;
        new LogEventRequest().SetEventKey("FIND_RANDOM_PLAYER")
        .SetEventAttribute("currentFriendList", currentFriendListID)
        .SetEventAttribute("entryCount", entryCount)
        .Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Error finding random players!");
                if(onComplete != null)
                    onComplete(false, null);
            }
            else
            {
                Debug.Log("Random friend find success!");

                List<Dictionary<string, object>> friendDataList = new List<Dictionary<string, object>>();

                List<GSData> randomgsDataList = response.ScriptData.GetGSDataList("random_player");
                for(int i=0; i< randomgsDataList.Count; i++)
                {
                    Dictionary<string, object> tempdata = Json.Deserialize(randomgsDataList[i].JSON) as Dictionary<string, object>;
                    friendDataList.Add(tempdata);
                }
                if(onComplete != null)
                    onComplete(true, friendDataList);
            }
        });
    }
    /// <summary>
    /// Sends a "gift" challenge to the given players that ends 30 days after the current UTC time.
    /// giftedList is not changed here. Use AddFriendIDToGiftedList to record the gift on the
    /// server.
    /// </summary>
    public void SendMessageToFriends(List<string> gsID, System.Action<bool> onComplete = null)
    {
        new CreateChallengeRequest().SetEndTime(DateTime.UtcNow.AddDays(30.0)).SetChallengeShortCode("gift").SetUsersToChallenge(gsID)
        .Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Message sent to friend error!");
                if(onComplete != null)
                    onComplete(false);
            }
            else
            {
            	Debug.Log("Message sent to friend success!");
                if(onComplete != null)
                    onComplete(true);
            }
        });
    }
    /// <summary>
    /// Records one gifted friend id on the server through the "GIFTED_FRIENDS" event. The local
    /// giftedList is not updated.
    /// </summary>
    public void AddFriendIDToGiftedList(string friendID, System.Action<bool> onComplete = null)
    {
        new LogEventRequest().SetEventKey("GIFTED_FRIENDS").SetEventAttribute("VAL", friendID)
        .Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Saving gifted friend error!");
                if(onComplete != null)
                    onComplete(false);
            }
            else
            {
                Debug.Log("Saving gifted friend success!");
                if(onComplete != null)
                    onComplete(true);
            }
        });
    }
    /// <summary>
    /// Clears messageList, then fetches up to 50 messages. Only messages whose type string exactly
    /// names a MessageType member are kept. The creation and expiry times are stored as
    /// milliseconds from the Unix epoch in UTC, so a value of 86,400,000 comes out as one day after
    /// the epoch. On error the callback gets null, and messageList stays empty.
    /// </summary>
    public void GetAllMessageRequest(System.Action<bool, List<MessageDetails>> onComplete)
    {
        messageList.Clear();
        new ListMessageRequest().SetEntryCount(50).Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Error getting Message Request!");
                onComplete(false, null);
            }
            else
            {
                Debug.Log("Get Message Request success!");
                List<GSData> messages = response.BaseData.GetGSDataList("messageList");
                if(messages.Count != 0)
                {
                    for(int i=0; i < messages.Count; i ++)
                    {
                        GSData messageData = messages[i].GetGSData("data");
                        if (Enum.IsDefined(typeof(MessageDetails.MessageType), messageData.GetString("messageType")))
                        {
                            MessageDetails msg = new MessageDetails();
                            msg.messageType = (MessageDetails.MessageType)Enum.Parse(typeof(MessageDetails.MessageType), messageData.GetString("messageType"));
                            msg.message = messageData.GetString("message");
                            msg.senderID = messageData.GetString("senderId");
                            msg.friendRequestID = messageData.GetString("friendRequestId");
                            msg.messageID = messages[i].GetString("messageId");

                            msg.mailCreatedTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddMilliseconds(messageData.GetLong("timeCreated").Value);
                            msg.mailExpiryTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddMilliseconds(messageData.GetLong("timeExpired").Value);
                            messageList.Add(msg);
                        }
                    }
                    onComplete(true, messageList);
                }
                else
                    onComplete(true, messageList);
            }
        });
    }
    /// <summary>
    /// Uses the same 50-message fetch as GetAllMessageRequest, but keeps only friend requests and
    /// fills friendRequestMsgList. The times are not set here. The two methods use separate lists,
    /// so running both does not mix their results.
    /// </summary>
    public void GetFriendRequests(System.Action<bool, List<MessageDetails>> onComplete)
    {
        friendRequestMsgList.Clear();
        new ListMessageRequest().SetEntryCount(50).Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Error getting Message Request!");
                onComplete(false, null);
            }
            else
            {
                Debug.Log("Get Message Request success!");
                List<GSData> messages = response.BaseData.GetGSDataList("messageList");
                if(messages.Count != 0)
                {
                    for(int i=0; i < messages.Count; i ++)
                    {
                        GSData messageData = messages[i].GetGSData("data");
                        if (Enum.IsDefined(typeof(MessageDetails.MessageType), messageData.GetString("messageType")))
                        {
                            MessageDetails msg = new MessageDetails();
                            msg.messageType = (MessageDetails.MessageType)Enum.Parse(typeof(MessageDetails.MessageType), messageData.GetString("messageType"));
                            msg.message = messageData.GetString("message");
                            msg.senderID = messageData.GetString("senderId");
                            msg.friendRequestID = messageData.GetString("friendRequestId");
                            msg.messageID = messages[i].GetString("messageId");
                            if(msg.messageType == MessageDetails.MessageType.friendRequest)
                            {
                                friendRequestMsgList.Add(msg);
                            }                            
                        }
                    }
                    onComplete(true, friendRequestMsgList);
                }    
                else
                    onComplete(true, friendRequestMsgList);        
            }
        });
    }
    /// <summary>
    /// Dismisses the message on the server using the messageID from MessageDetails. The cached
    /// message lists still hold it until they are fetched again.
    /// </summary>
    public void DismissMessageRequest(string messageID, System.Action<bool> onComplete = null)
    {
        new DismissMessageRequest().SetMessageId(messageID).Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Dissmiss Msg error!");
                if(onComplete != null)
                    onComplete(false);
            }
            else
            {
                Debug.Log("Dissmiss Msg success!");
                if(onComplete != null)
                    onComplete(true);
            }
        });
    }
    /// <summary>
    /// Reads "currentServerTime" as milliseconds since the Unix epoch and converts it to a UTC
    /// DateTime. On error the callback gets default(DateTime), which is DateTime.MinValue, together
    /// with false.
    /// </summary>
    public void GetCurrentServerTime(System.Action<bool,System.DateTime> onComplete)
    {
        new LogEventRequest().SetEventKey("GET_SERVER_TIME").Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Error getting server time");
                onComplete(false, new System.DateTime());
            }
            else
            {
                Debug.Log("Get servertime success");
                long serverTimeLong = response.ScriptData.GetLong("currentServerTime").Value;
                System.DateTime serverTime = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(serverTimeLong);
                onComplete(true, serverTime);
            }
        });
    }
    /// <summary>
    /// Looks up a player's Facebook id through the "GET_FB_ID" event. A missing or empty "FbID" is
    /// still reported as success with an empty string, so callers must check the string itself.
    /// </summary>
    public void GetFBIdFromGS(string playerGSID, System.Action<bool, string> onComplete = null)
    {
        new LogEventRequest().SetEventKey("GET_FB_ID").SetEventAttribute("GSID", playerGSID)
        .Send((response) => 
        {
            if(response.HasErrors)
            {
                Debug.Log("Error getting FB ID");
                if(onComplete != null)
                    onComplete(false, string.Empty);
            }
            else
            {
                Debug.Log("Get FB ID success");
                GSData data = response.ScriptData;
                string fbPlayerID = data.GetString("FbID");
                if(!string.IsNullOrEmpty(fbPlayerID))
                {
                    if(onComplete != null)
                        onComplete(true, fbPlayerID);
                }
                else
                {
                    if(onComplete != null)
                        onComplete(true, string.Empty);
                }
            }
        });
    }
    #region Facebook
    /// <summary>
    /// The init call is skipped once the SDK reports it is initialized, so repeated calls are
    /// harmless. The callbacks only log.
    /// </summary>
    public void CallFBInit()
    {
		if (!FB.IsInitialized) 
			FB.Init(OnInitComplete, OnHideUnity, null);
    }
    /// <summary>
    /// The flag is cleared and saved before the SDK logout. The GameSparks session is not reset
    /// here. GSLogout does that.
    /// </summary>
    public void FBLogout()
    {
        FBLoggedIn = false;
        UpdateLocalBool("FBLoggedIn", FBLoggedIn);
        FB.LogOut();
    }
	private void OnInitComplete () 
    {
		Debug.Log ("FB.Init completed: " + FB.IsInitialized);
	}
    /// <summary>
    /// Logs the result of a login flow. The response must not be null, because its fields are read
    /// directly.
    /// </summary>
    private void OnLoginFlow(bool success, CustomResponse response)
    {
        Debug.Log("login flow complete: " +
        "result=" + success + 
        ", isNewPlayer=" + response.isNewPlayer + 
        ", JSON=" + response.JSON);
    }
    private void OnHideUnity (bool isGameShown) 
    {
        Debug.Log("Is game showing? " + isGameShown);
    }
    /// <summary>
    /// Requests profile, email and friends permissions. If the login is cancelled or fails, the
    /// Facebook session is logged out and the SDK error text is passed on; it may be null or empty
    /// for a cancel. On success, the /me Graph call stores the name, id, email and access token,
    /// then GameSparksLoginAfterFB finishes the login and calls the same callback.
    /// </summary>
    public void CallFBLogin(System.Action<bool, CustomResponse> callback)
    {
        CustomResponse custom_response = new CustomResponse();
        List<string> permissions = new List<string>();     
        permissions = new List<string>() {"public_profile", "email", "user_friends"};
        FB.LogInWithReadPermissions(permissions, delegate(ILoginResult loginResult) 
        {
            if(loginResult.Cancelled || !string.IsNullOrEmpty(loginResult.Error))
            {
                FB.LogOut();
                custom_response.JSON = loginResult.Error;
                if(callback != null)
                    callback(false, custom_response);
            }
            else
            {
                FB.API("/me?fields=name,friends,id,email", HttpMethod.GET,
                (graphResult) =>
                {
                    userName = GetStringFromDict(graphResult, "name");
                    fbID = GetStringFromDict(graphResult, "id");
                    email = GetStringFromDict(graphResult, "email");
                    // The token must be stored before GameSparksLoginAfterFB runs, because that
                    // method sends fbLoginToken to the server.
                    fbLoginToken = AccessToken.CurrentAccessToken.TokenString;

                    GameSparksLoginAfterFB(callback);
                });
            }
        });
    }
    /// <summary>
    /// A coroutine, so it must be started with StartCoroutine. It uses the fbID stored by
    /// CallFBLogin. The callback runs only when a texture is received, so on a failed download the
    /// caller is never called back. The texture is also cached in fbMePicture.
    /// </summary>
    public IEnumerator GetMyPicture(System.Action<Texture2D> callback)
    {
        string url = "https://graph.facebook.com/" + fbID + "/picture?type=square&height=64&width=64";
        WWW w = new WWW(url);

        yield return w;
        if (!string.IsNullOrEmpty(w.error))
        {  
            Debug.Log("Display pic texture failed : " + w.error);
        }
        else
        {
            if (w.texture != null)
            {
                fbMePicture = w.texture;
                callback(fbMePicture);
            }
        }
    }
    /// <summary>
    /// Same download for any Facebook id. Nothing is cached, and again the callback runs only on
    /// success.
    /// </summary>
    public IEnumerator GetMyPicture(string playerFbID, System.Action<Texture2D> callback)
    {
        string url = "https://graph.facebook.com/" + playerFbID + "/picture?type=square&height=64&width=64";
        WWW w = new WWW(url);

        yield return w;
        if (!string.IsNullOrEmpty(w.error))
        {  
            Debug.Log("Display pic texture failed : " + w.error);
        }
        else
        {
            if (w.texture != null)
            {
                callback(w.texture);
            }
        }
    }
    /// <summary>
    /// Returns an empty string when the key is missing. A present value that is not a string
    /// becomes null through the "as" cast.
    /// </summary>
    private string GetStringFromDict(IGraphResult result, string parameter)
    {
        string temp = string.Empty;
        if(result.ResultDictionary.ContainsKey(parameter))
        {
            temp = result.ResultDictionary[parameter] as string;
        }
        else    
        {
            temp = string.Empty;
        }
            

        return temp;
    }
    /// <summary>
    /// Reads the nested "name" field of the Graph "location" object into the location field. A
    /// missing "location" key clears the field.
    /// </summary>
    private void GetLocation(IGraphResult result)
    {
        if (result.ResultDictionary.ContainsKey("location"))
        {
            var locations = result.ResultDictionary["location"] as Dictionary<string, object>;
            location = locations["name"] as string;
        }
        else    
        {
            location = string.Empty;
        }
    }
    /// <summary>
    /// Parses the Graph birthday with Convert.ToDateTime, which uses the current culture's date
    /// format. It then stores it as year/month/day without zero padding, so month 7 is written as
    /// "7", not "07". A missing key clears the field.
    /// </summary>
    private void GetBirthday(IGraphResult result)
    {
        if (result.ResultDictionary.ContainsKey("birthday"))
        {
            string bd = result.ResultDictionary["birthday"] as string;
            DateTime time = Convert.ToDateTime(bd);
            string year = time.Year.ToString();
            string month = time.Month.ToString();
            string days = time.Day.ToString();

            if(string.IsNullOrEmpty(year))
            {
                birthday = string.Empty;
            }
            else
            {
                birthday = year + "/" + month + "/" + days;
            }
        }
        else    
        {
            birthday = string.Empty;
        }
    }
    #endregion
}
