/*
 * A lazily created singleton that persists across scenes and fronts the GameSparks backend and
 * Facebook login for the rest of the game. Instance builds the prefab and pairs it with a
 * GameSparksController for server and Facebook calls and a GameSparksView for dialogs and the
 * loading screen, then wires the login buttons. Login and account-linking paths chain asynchronous
 * callbacks: authenticate, preload saved data, fetch server time, refresh the game managers, save,
 * then open either the tutorial or the main scene. Server read and write wrappers turn failures
 * into popups, and some offer a Retry button that reissues the same call.
 */
using GameSparks.Api.Responses;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameSparks.Api.Requests;
using GameSparks.Api;

public class GameSparksManager : MonoBehaviour {
    /// <summary>
    /// Set only by Instance, together with the static controller and view fields below, so every
    /// instance member assumes Instance has been read at least once.
    /// </summary>
    private static GameSparksManager instance;

    private static GameSparksController gameSparksController;
    private static GameSparksView gameSparksView;

    /// <summary>
    /// Resources path of the prefab that Instance instantiates; the prefab must already carry a
    /// GameSparksManager component, because Instance fetches it with GetComponent and never adds
    /// one.
    /// </summary>
    public static string gameSparksPath = "GameSparks/Prefabs/GamesparksObj";

    public static GameSparksManager Instance {
        get {
            // The first access builds everything and later accesses return the cached component.
            // instance is assigned before Init runs because InitButton binds its listeners through
            // instance.
            if (instance == null) {
                GameObject t_obj = Instantiate(Resources.Load<GameObject>(gameSparksPath));
                t_obj.name = "~GameSparksObj";
                instance = t_obj.GetComponent<GameSparksManager>();
                // Reuses a controller or view already present on the prefab and adds one only when
                // the prefab has none.
                if (t_obj.GetComponent<GameSparksController>()) {
                    gameSparksController =t_obj.GetComponent<GameSparksController>();
                }
                else {
                    gameSparksController = t_obj.AddComponent<GameSparksController>();
                }
                if (t_obj.GetComponent<GameSparksView>()) {
                    gameSparksView =t_obj.GetComponent<GameSparksView>();
                }
                else {
                    gameSparksView = t_obj.AddComponent<GameSparksView>();
                }

                Init();
                // Keeps the object, its running coroutines and the button bindings alive across
                // scene loads, so Instance does not rebuild it after LoadScene.
                DontDestroyOnLoad(instance.gameObject);
            }

            return instance;
        }
    }
    /// <summary>
    /// These properties read straight from the static controller; the list setters below hand over
    /// a new list reference rather than copying items.
    /// </summary>
    public GameSparksController.PlayerData currentPlayerData {
        get { return gameSparksController.CurrentPlayerData; }
    }
    /// <summary>
    /// Fixed at 30 with no setter; CheckGSFriendListFull returns the raw count and does not compare
    /// it with this limit.
    /// </summary>
    private int maxFriendListCount = 30;
    public int MaxFriendListCount {
        get {
            return maxFriendListCount;
        }
    }
    public List<GameSparksController.PlayerData> FriendsList {
        get { return gameSparksController.FriendsList; }
    }
    public List<GameSparksController.PlayerData> Fb_friendsList {
        get { return gameSparksController.Fb_friendsList; }
    }
    public List<GameSparksController.MessageDetails> MessageList {
        get { return gameSparksController.MessageList; }
    }
    public List<string> PendingFriendRequest {
        get {
            return gameSparksController.PendingFriendRequest;
        }
        set {
            gameSparksController.PendingFriendRequest = value;
        }
    }
    public List<string> GiftedList {
        get {
            return gameSparksController.GiftedList;
        }
        set {
            gameSparksController.GiftedList = value;
        }
    }

    /// <summary>
    /// Stays null until the coroutine started by LoadMyFBPicture delivers its texture, so
    /// GetMyFBPicture can return null right after a login.
    /// </summary>
    private Sprite myFBPic = null;

    private void LoadMyFBPicture() {
        // The sprite covers the whole texture with a bottom-left pivot (0,0) at 1 pixel per unit,
        // so a 100x100 picture is 100 world units wide.
        StartCoroutine(gameSparksController.GetMyPicture((_myPic) => {
            Rect textureRect = new Rect(0, 0, _myPic.width, _myPic.height);
            myFBPic = Sprite.Create(_myPic, textureRect, new Vector2(0, 0), 1f);
        }));
    }

    public bool IsFBLoggedIn() {
        return gameSparksController.FBLoggedIn;
    }

    public Sprite GetMyFBPicture() {
        return myFBPic;
    }

    /// <summary>
    /// Unlike LoadMyFBPicture, this sprite uses a centred pivot (0.5, 0.5) and Unity's default
    /// pixels per unit; nothing is cached, and each call starts a new coroutine and hands the
    /// result to callback.
    /// </summary>
    public void GetFBPicture(string fbID, Action<Sprite> callback) {
        StartCoroutine(gameSparksController.GetMyPicture(fbID, (_FBPic) => {
            Sprite FBSprite = Sprite.Create(_FBPic, new Rect(0, 0, _FBPic.width, _FBPic.height), new Vector2(0.5f, 0.5f));
            callback(FBSprite);
        }));
    }

    /// <summary>
    /// On failure only a generic popup appears and onComplete is never invoked, so callers must not
    /// wait on it.
    /// </summary>
    public void GetFBIDFromServer(string gsID, Action<string> onComplete = null) {
        gameSparksController.GetFBIdFromGS(gsID, (_success, _FBIDresult) => {
            if (_success) {
                if (onComplete != null) {
                    onComplete(_FBIDresult);
                }
            }
            else {
                PopOutHandler("An error occured", "Ok", null);
            }
        });
    }

    #region Init

    /// <summary>
    /// Facebook initialisation is requested before the buttons are bound; both happen once, on the
    /// first Instance access.
    /// </summary>
    private static void Init() {
        InitFB();
        InitButton();
    }

    private static void InitFB() {
        gameSparksController.CallFBInit();
    }

    private static void InitButton() {
        // StartBtn lets GSLogin choose guest or Facebook login from the stored flag, while the two
        // explicit buttons each get a second listener that records an analytics event (0 = guest,
        // 1 = Facebook).
        gameSparksView.UI_Interface.StartBtn.onClick.AddListener(instance.GSLogin);

        gameSparksView.UI_Interface.GuestLogin.onClick.AddListener(instance.GuestLogin);
        gameSparksView.UI_Interface.GuestLogin.onClick.AddListener(() => {
            instance.AnalyticLoginFirstTime(0);
        });

        gameSparksView.UI_Interface.FBLogin.onClick.AddListener(instance.FBLogin);
        gameSparksView.UI_Interface.FBLogin.onClick.AddListener(() => {
            instance.AnalyticLoginFirstTime(1);
        });
    }


    #endregion

    #region UI

    /// <summary>
    /// These UI wrappers delegate to the view, so callers never touch GS_UIInterface directly.
    /// </summary>
    public void ShowLoadingScreen(bool isActive) {
        gameSparksView.ShowLoadingScreen(isActive);
    }

    public void ShowGameSparksCanvas(bool isActive) {
        gameSparksView.UI_Interface.GameSparksMainUI.SetActive(isActive);
    }

    public void ShowLoginPanelNew(bool isActive) {
        gameSparksView.UI_Interface.LoginPanelNew.SetActive(isActive);
    }

    public void ShowLoginPanel(bool isActive) {
        gameSparksView.UI_Interface.LoginPanel.SetActive(isActive);
    }

    public void PopOutHandler(string msg, string txt, Action callback = null) {
        gameSparksView.PopOutHandler(msg, txt, callback);
    }

    /// <summary>
    /// Either callback may be null; both are forwarded to the view's two-option dialog.
    /// </summary>
    public void WarningHandler(string msg, Action yesCallback = null, Action noCallback = null) {
        gameSparksView.WarningHandler(msg, yesCallback, noCallback);
    }

    /// <summary>
    /// Asks the controller on every call; this wrapper keeps no cached result.
    /// </summary>
    public bool CheckOnlineStatus() {
        return gameSparksController.CheckOnlineStatus();
    }

    #endregion

    #region Local Data
    /// <summary>
    /// Local key-value storage is delegated to the controller, and keys pass through unchanged.
    /// </summary>
    public void UpdateLocalBool(string key, bool boolean) {
        gameSparksController.UpdateLocalBool(key, boolean);
    }

    public bool GetLocalBool(string key) {
        return gameSparksController.GetLocalBool(key);
    }

    public void UpdateLocalStringArray(string key, List<string> strList) {
        gameSparksController.UpdateLocalStringArray(key, strList);
    }

    public List<string> GetLocalStringArray(string key) {
        return gameSparksController.GetLocalStringArray(key);
    }
    #endregion

    /// <summary>
    /// Forwards the record count reported by PlayerPrefsManager; FBLogin and FBLink treat a count
    /// of zero or less as an account with no saved data.
    /// </summary>
    private void PreloadGameData(Action<int> onComplete = null) {
        PlayerPrefsManager.PreloadGameData((_dataCount) => {
            if (onComplete != null) {
                onComplete(_dataCount);
            }
        });
    }

    /// <summary>
    /// Calls the refresh entry points of UserData, MonsterManager, DungeonManager and ItemManager
    /// in that order; the login paths call it after authentication and before switching scene.
    /// </summary>
    public void RefreshData() {
        UserData.Instance.UserDataRefresh();
        MonsterManager.Instance.MonsterManagerRefresh();
        DungeonManager.DungeonManagerRefresh();
        ItemManager.ItemManagerRefresh();
    }

    #region Change Scene
    /// <summary>
    /// Marks the player as logged in and completes the tutorial, then hides the GameSparks canvas
    /// and opens MainMonScene. The logged-in flag set here is the one GuestLogin checks to tell a
    /// new guest from a returning one.
    /// </summary>
    private void LoadScene() {
        PlayerPrefsManager.SetIsLoggedIn(true);
        TutorialManager.CompleteTutorial();

        ShowGameSparksCanvas(false);

        LoadSceneManager.LoadScene("MainMonScene");
    }

    /// <summary>
    /// Resets tutorial progress and opens FirstTime asynchronously; unlike LoadScene, it does not
    /// set the logged-in flag that GuestLogin checks.
    /// </summary>
    private void LoadSceneTutorial() {
        TutorialManager.ResetTutorial();

        ShowGameSparksCanvas(false);
        SceneManager.LoadSceneAsync("FirstTime");
    }
    #endregion

    #region Send To Server
    /// <summary>
    /// Saved data older than 0.9.0 is converted to online storage before the stored version is
    /// updated. For example, stored 0.8.5 with app 1.0.0 shows the notice, runs ConvertToOnline,
    /// then stores 1.0.0 and calls _onComplete, while stored 0.9.0 goes straight to the version
    /// update.
    /// </summary>
    public void CheckVersion(Action _onComplete = null) {
        GameVersion dataVersion = PlayerPrefsManager.GetVersion();
        GameVersion appVersion = CurrentVersion.GetVersion();

        if (dataVersion < new GameVersion(0, 9, 0)) {
            // Conversion starts only after the player dismisses the notice, and _onComplete waits
            // for a conversion that retries until it succeeds.
            PopOutHandler("Tappymon is now going online.", "Ok", () => {
                ConvertToOnline(() => {
                    if (dataVersion != appVersion) {
                        PlayerPrefsManager.SetVersion(appVersion);
                    }

                    if (_onComplete != null) {
                        _onComplete();
                    }
                });
            });
        }
        else {
            if (dataVersion != appVersion) {
                PlayerPrefsManager.SetVersion(appVersion);
            }
            if (_onComplete != null) {
                _onComplete();
            }
        }
    }

    private void ConvertToOnline(Action _onComplete) {
        ShowLoadingScreen(true);
        // Authenticates with the device identity; on failure it hides the loading screen and tries
        // again every 3 seconds, with no limit and no message to the player.
        gameSparksController.DeviceAuthenticationLogin((_success, _response) => {
            if (_success) {
                // The server-time request is not awaited (its callback is null) while the flags
                // are set and local data is converted.
                ServerTimeCache.LoadServerTime(null);
                PlayerPrefsManager.SetIsLoggedIn(true);
                PlayerPrefsManager.SetIsActive(true);
                PlayerPrefsManager.SetLastLogin();
                PlayerPrefsManager.ConvertDataToGSOnline(() => {
                    ShowLoadingScreen(false);
                    // _onComplete runs before the success popup is shown, so whatever it starts
                    // overlaps the popup.
                    if (_onComplete != null) {
                        _onComplete();
                    }
                    PopOutHandler("Convert Successful", "Ok");
                });
            }
            else {
                ShowLoadingScreen(false);
                StartCoroutine(RetryAfter(3, () => ConvertToOnline(_onComplete)));
            }
        });
    }

    /// <summary>
    /// A failed version request is retried every 3 seconds with no limit, so onComplete fires only
    /// once a request succeeds.
    /// </summary>
    public void GetGameVersion(Action<string> onComplete = null) {
        gameSparksController.GetGameVersion(delegate (bool _success, string _versionString) {
            if (_success) {
                if (onComplete != null) {
                    onComplete(_versionString);
                }
            }
            else {
                StartCoroutine(RetryGetGameVersion(3, onComplete));
            }
        });
    }

    /// <summary>
    /// Both retry helpers run as coroutines on this persistent object, so a pending delay survives
    /// scene changes.
    /// </summary>
    IEnumerator RetryGetGameVersion(float delay, Action<string> onComplete) {
        yield return new WaitForSeconds(delay);
        GetGameVersion(onComplete);
    }

    IEnumerator RetryAfter(float delay, Action retry) {
        yield return new WaitForSeconds(delay);
        retry();
    }
    #endregion

    private void Update() {

    }

    #region On Button Click
    /// <summary>
    /// Maps the login type to an analytics label: 0 sends Guest, 1 sends FB, and any other value
    /// sends nothing.
    /// </summary>
    private void AnalyticLoginFirstTime(int _loginType) {
        if (_loginType == 0) {
            GooglePlayServiceController.Instance.GATrackEvent("Login", "Login method", "Guest", 1);
        }
        else if (_loginType == 1) {
            GooglePlayServiceController.Instance.GATrackEvent("Login", "Login method", "FB", 1);
        }
    }

    /// <summary>
    /// Uses guest login when the stored Facebook flag is false and Facebook login otherwise.
    /// </summary>
    private void GSLogin() {
        if (!PlayerPrefsManager.GetFacebookLogin()) {
            GuestLogin();
        }
        else {
            FBLogin();
        }
    }

    private void GuestLogin() {
        ShowLoadingScreen(true);
        gameSparksController.DeviceAuthenticationLogin((_success, _response) => {
            if (_success) {
                // A successful device login clears the Facebook state on both the controller and
                // the stored prefs before deciding between a new and a returning guest.
                gameSparksController.FBLoggedInOnline(false);
                PlayerPrefsManager.SetFacebookLogin(false);

                // A new guest (flag not set) gets a data refresh without preloading and is sent to
                // the tutorial after the popup. A returning guest goes through preload, server
                // time, refresh, active flag and last-login stamp, and a save before the main
                // scene opens.
                if (!PlayerPrefsManager.GetIsLoggedIn()) {
                    ShowLoadingScreen(false);
                    RefreshData();
                    PopOutHandler("New Player Login", "Ok", () => {
                        LoadSceneTutorial();
                    });
                }
                else {
                    PreloadGameData((_dataCount) => {
                        ServerTimeCache.LoadServerTime((_serverTime) => {
                            RefreshData();
                            PlayerPrefsManager.SetIsActive(true);
                            PlayerPrefsManager.SetLastLogin();
                            // LoadScene runs inside the save callback, so the scene changes only
                            // after the save has reported back.
                            PlayerPrefsManager.SaveModifiedData(() => {
                                LoadScene();
                            }, true);
                        });
                    });
                }
            }
            else {
                ShowLoadingScreen(false);
                // On failure, the raw response JSON becomes the popup text.
                PopOutHandler(_response.JSON, "Ok", null);
            }
        });
    }

    private void FBLogin() {
        ShowLoadingScreen(true);
        gameSparksController.CallFBLogin((_success, _response) => {
            if (_success) {
                gameSparksController.FBLoggedInOnline(true);

                // Facebook login decides between new and returning by whether preloading found any
                // data, not by the logged-in flag used for guests.
                PreloadGameData((_dataCount) => {
                    // The Facebook flag is stored before the branch, so even a new Facebook player
                    // sent to the tutorial will go through FBLogin from StartBtn next time.
                    PlayerPrefsManager.SetFacebookLogin(true);
                    if (_dataCount <= 0) {
                        ShowLoadingScreen(false);
                        RefreshData();

                        PopOutHandler("New Player Login", "Ok", () => {
                            LoadSceneTutorial();
                        });
                    }
                    else {
                        ServerTimeCache.LoadServerTime((_serverTime) => {
                            RefreshData();
                            PlayerPrefsManager.SetIsActive(true);
                            PlayerPrefsManager.SetLastLogin();
                            PlayerPrefsManager.SaveModifiedData(() => {
                                // An empty stored ID is filled first, so the comparison below
                                // matches and no warning appears. For example, stored "" becomes
                                // the current ID and LoadScene runs directly, whereas a different
                                // stored ID is overwritten and the warning must be dismissed
                                // before LoadScene.
                                if (string.IsNullOrEmpty(PlayerPrefsManager.GetFacebookId())) {
                                    PlayerPrefsManager.SetFacebookId(gameSparksController.FBid);
                                }
                                if (PlayerPrefsManager.GetFacebookId() != gameSparksController.FBid) {
                                    PlayerPrefsManager.SetFacebookId(gameSparksController.FBid);

                                    PopOutHandler("Login Sccessful\n<color=red>(Warning! A different Facebook account is detected)</color>", "Ok", () => {
                                        LoadScene();
                                    });
                                }
                                else {
                                    LoadScene();
                                }
                            }, true);
                        });
                    }
                });

                // The profile picture load starts immediately, alongside the preload chain, and
                // nothing waits for it.
                LoadMyFBPicture();

            }
            else {
                ShowLoadingScreen(false);
                // When the response JSON is empty, no popup is shown and the loading screen is
                // simply hidden.
                if (!string.IsNullOrEmpty(_response.JSON)) {
                    PopOutHandler(_response.JSON, "Ok", null);
                }
            }
        });
    }

    /// <summary>
    /// Waits for server time before marking the player active. A Facebook-logged-in player gets 5
    /// diamonds before local data is converted with ConvertDataToGS and the main scene opens.
    /// </summary>
    public void LinkAccount() {
        ShowLoadingScreen(true);

        ServerTimeCache.LoadServerTime((_serverTime) => {
            PlayerPrefsManager.SetIsActive(true);
            PlayerPrefsManager.SetLastLogin();

            if (IsFBLoggedIn()) {
                UserData.Instance.Diamond += 5;
            }

            PlayerPrefsManager.ConvertDataToGS(() => {
                ShowLoadingScreen(false);
                LoadScene();
            });
        });
    }

    /// <summary>
    /// Marks the current guest session inactive and saves it, so FBLink starts from saved guest
    /// data.
    /// </summary>
    public void CheckSwitchFromGSToFB(Action onComplete = null) {
        PlayerPrefsManager.SetIsActive(false);
        PlayerPrefsManager.SetLastLogin();
        PlayerPrefsManager.SaveModifiedData(() => {
            FBLink(onComplete);
        }, true);
    }

    private void FBLink(Action onComplete = null) {
        ShowLoadingScreen(true);

        // FBLink sets and saves the inactive flag again, and the Facebook login starts only inside
        // that save callback.
        PlayerPrefsManager.SetIsActive(false);
        PlayerPrefsManager.SaveModifiedData(() => {
            ShowLoadingScreen(true);
            gameSparksController.CallFBLogin((_success, _response) => {
                if (_success) {
                    gameSparksController.FBLoggedInOnline(true);
                    ServerTimeCache.LoadServerTime(null);
                    PreloadGameData((_dataCount) => {
                        // With no saved data on the Facebook account, the guest data is carried
                        // over: 5 diamonds are added and ConvertDataToGS runs. After the popup the
                        // Facebook flag is set, onComplete runs and the main scene loads. This is
                        // the only branch that invokes onComplete.
                        if (_dataCount <= 0) {
                            UserData.Instance.Diamond += 5;

                            PlayerPrefsManager.SetIsActive(true);
                            PlayerPrefsManager.SetLastLogin();
                            PlayerPrefsManager.ConvertDataToGS(() => {
                                ShowLoadingScreen(false);
                                PopOutHandler("Link successful", "Ok", () => {
                                    PlayerPrefsManager.SetFacebookLogin(true);
                                    if (onComplete != null) {
                                        onComplete();
                                    }
                                    LoadScene();
                                });
                            });
                        }
                        else {
                            // The Facebook account already holds data, so the player chooses. Yes
                            // logs into that account and clears the backup, while no returns to
                            // the guest account through RevertBackToGuestLogin.
                            ShowLoadingScreen(false);
                            WarningHandler("This account already link to other account. \nAre you sure you want to login to this account?", () => {
                                ShowLoadingScreen(true);
                                // On success, RefreshData pulls in the server-side state, and the
                                // backup is cleared only after the save reports back.
                                gameSparksController.GameSparksLoginAfterFB((__success, __response) => {
                                    if (__success) {
                                        RefreshData();
                                        PlayerPrefsManager.SetIsActive(true);
                                        PlayerPrefsManager.SetLastLogin();
                                        PlayerPrefsManager.SaveModifiedData(() => {
                                            PlayerPrefsManager.SetFacebookLogin(true);
                                            PlayerPrefsManager.ClearBackupData();
                                            LoadScene();
                                        }, true);
                                    }
                                    else {
                                        // If the server login after Facebook fails, the session is
                                        // saved as active again. Once the error popup is
                                        // dismissed, Facebook is logged out and the backup data is
                                        // restored.
                                        ShowLoadingScreen(false);
                                        PlayerPrefsManager.SetIsActive(true);
                                        PlayerPrefsManager.SetLastLogin();
                                        PlayerPrefsManager.SaveModifiedData(() => {
                                            PopOutHandler(__response.JSON, "Ok", () => {
                                                FBLogout();
                                                PlayerPrefsManager.SetFacebookLogin(false);
                                                PlayerPrefsManager.ResetToBackupData();
                                            });
                                        }, true);
                                    }
                                });
                            }, () => {
                                RevertBackToGuestLogin();
                            });
                        }
                    });

                    // As in FBLogin, the picture load runs alongside the preload chain.
                    LoadMyFBPicture();

                }
                else {
                    ShowLoadingScreen(false);
                    if (!string.IsNullOrEmpty(_response.JSON)) {
                        PopOutHandler(_response.JSON, "Ok", null);
                    }
                }
            });
        }, true);
    }

    /// <summary>
    /// Retries the device login every 3 seconds until it succeeds, then restores the backup, logs
    /// out of Facebook and saves the restored state as active. The save has no callback, so no
    /// scene change follows, and this method never hides the loading screen it shows.
    /// </summary>
    private void RevertBackToGuestLogin() {
        ShowLoadingScreen(true);
        gameSparksController.DeviceAuthenticationLogin((__success, __response) => {
            if (__success) {
                PlayerPrefsManager.ResetToBackupData();
                FBLogout();
                PlayerPrefsManager.SetFacebookLogin(false);

                PlayerPrefsManager.SetIsActive(true);
                PlayerPrefsManager.SetLastLogin();
                PlayerPrefsManager.SaveModifiedData(null, true);
            }
            else {
                StartCoroutine(RetryAfter(3, RevertBackToGuestLogin));
            }
        });
    }

    public void GSLogout() {
        gameSparksController.GSLogout();
    }

    /// <summary>
    /// Only forwards to the controller; callers in this class set the stored Facebook flag
    /// themselves.
    /// </summary>
    public void FBLogout() {
        gameSparksController.FBLogout();
    }
    #endregion

    #region Read-Write
    /// <summary>
    /// Always shows the loading screen. On failure the Retry button calls SaveData again with the
    /// same arguments, as many times as the player presses it.
    /// </summary>
    public void SaveData(string pathString, string valueString, Action onComplete = null) {
        ShowLoadingScreen(true);
        gameSparksController.ProgressPartialUpdate(pathString, valueString, (_success) => {
            ShowLoadingScreen(false);
            if (_success) {
                if (onComplete != null) {
                    onComplete();
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Retry", () => {
                    SaveData(pathString, valueString, onComplete);
                });
            }
        });
    }

    /// <summary>
    /// isBlocking only decides whether the loading screen is shown. The callback hides it either
    /// way, and a retry keeps the same isBlocking value.
    /// </summary>
    public void SaveData(string pathString, Dictionary<string, string> data, Action onComplete = null, bool isBlocking = true) {
        if (isBlocking) {
            ShowLoadingScreen(true);
        }
        gameSparksController.ProgressPartialUpdate(pathString, data, (_success) => {
            ShowLoadingScreen(false);
            if (_success) {
                if (onComplete != null) {
                    onComplete();
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Retry", () => {
                    SaveData(pathString, data, onComplete, isBlocking);
                });
            }
        });
    }

    /// <summary>
    /// The loading screen is shown on entry and nothing in this method hides it, on success or on
    /// failure; Retry reissues the same query.
    /// </summary>
    public void LoadData(List<string> pathStingList, Action<Dictionary<string, object>> onComplete = null) {
        ShowLoadingScreen(true);
        gameSparksController.GetSpecificDataQuery(pathStingList, (_success, _data) => {
            if (_success) {
                if (onComplete != null) {
                    onComplete(_data);
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Retry", () => {
                    LoadData(pathStingList, onComplete);
                });
            }
        });
    }

    /// <summary>
    /// Follows the same pattern as LoadData but fetches all of the player's data; the loading
    /// screen likewise stays shown.
    /// </summary>
    public void LoadAllData(Action<Dictionary<string, object>> onComplete = null) {
        ShowLoadingScreen(true);
        gameSparksController.GetAllData((_success, _data) => {
            if (_success) {
                if (onComplete != null) {
                    onComplete(_data);
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Retry", () => {
                    LoadAllData(onComplete);
                });
            }
        });
    }

    /// <summary>
    /// The friend and message wrappers from here on share one pattern. Success forwards the result
    /// to onComplete if one is given, and failure shows an Ok popup with no retry and never calls
    /// onComplete.
    /// </summary>
    public void GetSpecificFriendData(string id, List<string> pathStringList, Action<Dictionary<string, object>> onComplete = null) {
        gameSparksController.GetSpecificFriendDataQuery(id, pathStringList, (_success, _data) => {
            if (_success) {
                if (onComplete != null) {
                    onComplete(_data);
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Ok", null);
            }
        });
    }

    public void GetFixedFriendData(string id, Action<Dictionary<string, object>> onComplete = null) {
        gameSparksController.GetFixedFriendDataQuery(id, (_success, _data) => {
            if (_success) {
                if (onComplete != null) {
                    onComplete(_data);
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Ok", null);
            }
        });
    }

    public void GetFixedFriendData(List<string> id, Action<List<Dictionary<string, object>>> onComplete = null) {
        gameSparksController.GetFixedFriendDataQuery(id, (_success, _data) => {
            if (_success) {
                if (onComplete != null) {
                    onComplete(_data);
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Ok", null);
            }
        });
    }

    public void GetAllFriendData(string id, Action<Dictionary<string, object>> onComplete = null) {
        gameSparksController.GetAllFriendsData(id, (_success, _data) => {
            if (_success) {
                if (onComplete != null) {
                    onComplete(_data);
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Ok", null);
            }
        });
    }

    public void GetGSFriendList(Action<List<GameSparksController.PlayerData>> onComplete = null) {
        gameSparksController.GetGSFriendList((_success, _data) => {
            if (_success) {
                if (onComplete != null) {
                    onComplete(_data);
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Ok", null);
            }
        });
    }

    /// <summary>
    /// Unlike the other friend queries, this one shows the loading screen and hides it when the
    /// reply arrives, whether or not the request succeeded.
    /// </summary>
    public void CheckGSFriendListFull(string ownerID, Action<int> onComplete = null) {
        ShowLoadingScreen(true);
        gameSparksController.GetGSFriendListCount(ownerID, (_success, _count) => {
            ShowLoadingScreen(false);
            if (_success) {
                if (onComplete != null) {
                    onComplete(_count);
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Ok", null);
            }
        });
    }

    public void GetFBFriendList(Action<List<GameSparksController.PlayerData>> onComplete = null) {
        gameSparksController.GetFBFriendsList((_success, _data) => {
            if (_success) {
                if (onComplete != null) {
                    onComplete(_data);
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Ok", null);
            }
        });
    }

    public void InviteFriend(List<string> gsID, Action onComplete = null) {
        gameSparksController.InviteFriendToGSFriendList(gsID, _success => {
            if (_success) {
                if (onComplete != null) {
                    onComplete();
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Ok", null);
            }
        });
    }

    public void AcceptFriendRequest(string requestID, Action onComplete = null) {
        gameSparksController.AcceptFriendRequest_GS(requestID, _success => {
            if (_success) {
                if (onComplete != null) {
                    onComplete();
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Ok", null);
            }
        });
    }

    public void DenyFriendRequest(string requestID, Action onComplete = null) {
        gameSparksController.DenyFriendRequest_GS(requestID, _success => {
            if (_success) {
                if (onComplete != null) {
                    onComplete();
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Ok", null);
            }
        });
    }

    public void RemoveFriend(string playerGSID, Action onComplete = null) {
        gameSparksController.RemoveFriend(playerGSID, _success => {
            if (_success) {
                if (onComplete != null) {
                    onComplete();
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Ok", null);
            }
        });
    }

    public void FindRandomPlayer(List<string> currentFriendListID, Action<List<Dictionary<string, object>>> onComplete = null) {
        gameSparksController.FindRandomPlayers(currentFriendListID, (_success, _data) => {
            if (_success) {
                if (onComplete != null) {
                    onComplete(_data);
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Ok", null);
            }
        });
    }

    public void SendMessageToFriends(List<string> gsID, Action onComplete = null) {
        gameSparksController.SendMessageToFriends(gsID, _success => {
            if (_success) {
                if (onComplete != null) {
                    onComplete();
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Ok", null);
            }
        });
    }

    public void AddFriendIDToGiftedList(string friendID, Action onComplete = null) {
        gameSparksController.AddFriendIDToGiftedList(friendID, _success => {
            if (_success) {
                if (onComplete != null) {
                    onComplete();
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Ok", null);
            }
        });
    }

    public void GetMessageRequest(Action<List<GameSparksController.MessageDetails>> onComplete = null) {
        gameSparksController.GetAllMessageRequest((_success, _message) => {
            if (_success) {
                if (onComplete != null) {
                    onComplete(_message);
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Ok", null);
            }
        });
    }

    /// <summary>
    /// onComplete has no default here, but it is still null-checked before use.
    /// </summary>
    public void GetFriendRequests(Action<List<GameSparksController.MessageDetails>> onComplete) {
        gameSparksController.GetFriendRequests((_success, _message) => {
            if (_success) {
                if (onComplete != null) {
                    onComplete(_message);
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Ok", null);
            }
        });

    }

    /// <summary>
    /// Shows the loading screen while the dismissal is sent and hides it when the reply arrives.
    /// </summary>
    public void DismissMessageRequest(string messageID, Action onComplete = null) {
        ShowLoadingScreen(true);
        gameSparksController.DismissMessageRequest(messageID, _success => {
            ShowLoadingScreen(false);
            if (_success) {
                if (onComplete != null) {
                    onComplete();
                }
            }
            else {
                PopOutHandler("Failed to connect to server.", "Ok", null);
            }
        });
    }

    /// <summary>
    /// onComplete is called without a null check, so it must not be null. When retry is false, the
    /// failure popup still reads Retry but passes no callback, so pressing it does not request the
    /// time again.
    /// </summary>
    public void GetServerTime(Action<DateTime> onComplete, bool retry = false) {
        ShowLoadingScreen(true);

        gameSparksController.GetCurrentServerTime((_success, _time) => {
            ShowLoadingScreen(false);
            if (_success) {
                onComplete(_time);
            }
            else {
                Action onCompleteCallback = null;

                if (retry) {
                    onCompleteCallback = () => {
                        GetServerTime(onComplete, retry);
                    };
                }
                PopOutHandler("Failed to connect to server.", "Retry", onCompleteCallback);
            }
        });
    }
    #endregion
}
