/*
 * Controls the main monster scene. Start wires the active monster slots and the open and close
 * events of every dialog; Update, once server time is cached or while the tutorial is unfinished,
 * refreshes the player and monster UI, saves pending feeding and routes the back key. Tapping a
 * monster opens the evolve dialog when it can evolve, and otherwise spends one food on it. Feeding
 * only sets isMonFed and lastFedTime; the save runs half a second after the last feed, or earlier
 * when the store opens or the quit prompt appears.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

public class MainMonScene : MonoBehaviour
{
    public ActiveMonPanel activeMonPanel;
    public Text textPlayerName;
    public Text textLevel;
    public Text textExp;
    public ProgressBar barExp;
    public Image imgAvatar;
    public Text textAtk;
    public Text textDef;
    public Text textHp;
    public Text textElement;

    public FloatingText floatingText;

    public GameObject screenBlocker;

    public EvolveDialog evolveDialog;
    public IAPStoreDialog storeDialog;
    public EditInfo editInfo;

    public PlayerProfile playerProfile;

    public SettingDialog settingDialog;

    public Transform FeedEffectContainer;
    public GameObject foodIconTemplate;

    public SelectAvatarDialog selectAvatarDialog;
    public ElementChartDialog elementChartDialog;
    public GenericDialog characterEvolveDialog;
	public GenericDialog creditsPageDialog;
	
    public GameObject mailboxObject;
    public Button mailboxCloseButton;
    public GameObject friendListObject;
    public Button friendListCloseButton;

    /// <summary>
    /// Recomputed after each feed: false when any active monster is still below 9.8 hunger and can
    /// neither evolve nor is at max evolution, true otherwise.
    /// </summary>
    public static bool energyFull = false;

    Monster[] activeMons;
    GameObject[] monObjs;

    /** mon food effect **/

    bool isMonFed = false;
    /// <summary>
    /// Time.time of the most recent feed; each new feed pushes the delayed save back.
    /// </summary>
    float lastFedTime;

    /// <summary>
    /// Set when the app resumes and reset when the store opens, so on close it tells whether a
    /// resume happened during the store visit.
    /// </summary>
    bool didStoreResume = false;

    public static bool hasFeedMon;

    /// <summary>
    /// Multiplies the exp from each food: with expPerFood 10 and a multiplier of 2, one feed gives
    /// 20.
    /// </summary>
    public int foodExpMultiplier = 1;

    /** mon food effect end **/

    void Start()
    {
        // Slots are bound before the panel's click handler is attached, so OnMonClick has
        // activeMons and monObjs to index.
        GooglePlayServiceController.Instance.StartSession();
        SetFirstPlayTime();
        SetupActiveMon();
        activeMonPanel.OnClick += OnMonClick;

        ShowScreenBlocker(false);
        ShowEvolveDialog(false);
        evolveDialog.OnCloseButtonClick += CloseEvolveDialog;
        evolveDialog.OnEvolveMonster += EvolveMonster;


        playerProfile.OnClose += ClosePlayerProfile;
        playerProfile.OnAvatarClick += OpenAvatarDialog;
        playerProfile.OnEditClick += OpenEditInfo;
        editInfo.OnClose += CloseEditInfo;
        SetPlayerProfileVisible(false);

        settingDialog.OnClose += CloseSettingDialog;
        settingDialog.OnElementChartClick += ShowElementChartDialog;
        settingDialog.OnCharacterEvolveChartClick += ShowCharacterEvolveDialog;
		settingDialog.OnCreditsClick += ShowCreditsPageDialog;
        SetSettingDialogVisible(false);

        selectAvatarDialog.OnClose += CloseAvatarDialog;
        selectAvatarDialog.OnAvatarChange += InvalidateAvatar;
        // Activating and then deactivating the avatar dialog lets Unity run its Awake now while it
        // stays hidden.
        selectAvatarDialog.gameObject.SetActive(true);
        selectAvatarDialog.gameObject.SetActive(false);

        if (elementChartDialog != null)
        {
            elementChartDialog.OnClose += CloseElementChartDialog;
            elementChartDialog.Show(false);
        }

        if (characterEvolveDialog != null)
        {
            characterEvolveDialog.OnClose += CloseCharacterEvolveDialog;
            characterEvolveDialog.Show(false);
        }

		if (creditsPageDialog != null)
		{
			creditsPageDialog.OnClose += CloseCreditsPageDialog;
			creditsPageDialog.Show(false);
		}

		storeDialog.Show(false);
		storeDialog.OnClose += OnClose_StoreDialog;
		storeDialog.Init();

        InitFeedEffect();

        InitAudio();
    }

    void OnApplicationPause(bool value)
    {
        Debug.Log("OnApplicationPause::" + value);

        // A false value means the app has resumed: the pending feed flag is dropped and
        // didStoreResume records the resume for the store close logic.
        if (!value)
        {
            isMonFed = false;
            didStoreResume = true;
        }
    }

    void SaveMonFeedInterval()
    {
        if (isMonFed)
        {
            // Example: a feed at Time.time 10.0 is saved on the first frame at or after 10.5;
            // another feed at 10.3 moves that to 10.8.
            if (Time.time - lastFedTime >= 0.5f)
            {
                SaveMonFeedData();
                Debug.Log("SaveMonFeedInterval");
            }
        }
    }

    void SaveMonFeedData()
    {
        PlayerPrefsManager.SaveModifiedData(null, false);

        // Clearing the flag stops SaveMonFeedInterval from saving the same changes again.
        isMonFed = false;
    }

    void InitAudio()
    {
        LoadSceneSounds();

		SoundManager.Instance.PlayMainMusic();
    }

    // Update is called once per frame
    void Update()
    {
        // UI refresh, feed saving and the back key wait for the cached server time, except while
        // the tutorial is unfinished.
        if (ServerTimeCache.HasInited || !TutorialManager.TutorialDone())
        {
            InvalidateUI();

            SaveMonFeedInterval();

            HandleBackButton();
        }
    }

    void ClosePlayerProfile()
    {
        SetPlayerProfileVisible(false);
    }

    void ShowPlayerProfile()
    {
        SetPlayerProfileVisible(true);
    }

    void SetPlayerProfileVisible(bool value)
    {
        playerProfile.gameObject.SetActive(value);
        ShowScreenBlocker(value);
    }


    void SetSettingDialogVisible(bool value)
    {
        settingDialog.gameObject.SetActive(value);
        ShowScreenBlocker(value);
    }

    void CloseSettingDialog()
    {
        SetSettingDialogVisible(false);
    }

    void SetAvatarDialogVisible(bool value)
    {
        selectAvatarDialog.Show(value);
    }

    void OpenAvatarDialog()
    {
        SetAvatarDialogVisible(true);
        playerProfile.gameObject.SetActive(false);
    }

    void CloseAvatarDialog()
    {
        SetAvatarDialogVisible(false);
        playerProfile.gameObject.SetActive(true);
    }

    void OpenEditInfo()
    {
        editInfo.gameObject.SetActive(true);
    }

    void CloseEditInfo()
    {
        editInfo.gameObject.SetActive(false);
    }

    void InvalidateAvatar()
    {
        playerProfile.InvalidateAvatar();
    }

    void CloseElementChartDialog()
    {
        elementChartDialog.Show(false);
    }

    void ShowElementChartDialog()
    {
        elementChartDialog.Show(true);
    }

    void CloseCharacterEvolveDialog()
    {
        characterEvolveDialog.Show(false);
    }

    void ShowCharacterEvolveDialog()
    {
        characterEvolveDialog.Show(true);
    }
    
	void CloseCreditsPageDialog()
	{
		creditsPageDialog.Show(false);
	}
	
	void ShowCreditsPageDialog()
	{
		creditsPageDialog.Show(true);
	}

    void SetupActiveMon()
    {
        activeMons = MonsterManager.Instance.GetActiveMonsters();

        monObjs = new GameObject[MonsterManager.ACTIVE_MONSTER_COUNT];

        // bind monster to slot
        for (int i = 0; i < MonsterManager.ACTIVE_MONSTER_COUNT; i++)
        {
            // Requires GetActiveMonsters to return at least ACTIVE_MONSTER_COUNT entries; the
            // model object each AddToSlot call returns is kept so feeding and evolving can reach
            // it by slot index.
            monObjs[i] = activeMonPanel.AddToSlot(activeMons[i], i);
        }
    }

    public void ButtonClick_Friend()
    {
	    Debug.Log("ButtonClick_Friend");
    }

    public void ButtonClick_Store()
    {
		GooglePlayServiceController.Instance.GATrackScreen("Diamond Store");

        SoundManager.Instance.PlaySideButtonSound();

        // Pending feed changes are saved before the store opens.
        SaveMonFeedData();

        storeDialog.Show(true);

        // While the store is open, ReloadData is told not to reload, and didStoreResume restarts
        // at false so only a resume during this store visit counts.
        ReloadData rData = GetComponent<ReloadData>();
        if (rData != null)
        {
            rData.dontReload = true;
            didStoreResume = false;
        }
    }

    void OnClose_StoreDialog()
    {
        ReloadData rData = GetComponent<ReloadData>();
        if (rData != null)
        {
            rData.dontReload = false;

            // Reloads on close only if the app was resumed while the store was open.
            if (didStoreResume)
            {
                rData.ReloadAndRefresh();
            }
        }
    }

    public void ButtonClick_Merchant()
    {
	    Debug.Log("ButtonClick_Merchant");
    }

    public void ButtonClick_Setting()
    {
        SoundManager.Instance.PlaySideButtonSound();

        SetSettingDialogVisible(true);
    }

    public void ButtonClick_PlayerProfile()
    {
        SoundManager.Instance.PlaySideButtonSound();

        ShowPlayerProfile();
    }
    
    public void PlayButtonSound()
    {
        SoundManager.Instance.PlaySideButtonSound();
    }

    void InvalidateUI()
    {
        textLevel.text = UserData.Instance.Level.ToString();
        textPlayerName.text = UserData.Instance.PlayerName;
        textExp.text = UserData.Instance.Exp.ToString();
        // Exp bar fill as a fraction: 30 exp out of 120 max gives 0.25.
        barExp.Value = UserData.Instance.Exp / (float)UserData.Instance.MaxExp;



        // The id fb0000 takes its picture from GameSparksManager.GetMyFBPicture; any other id
        // loads the sprite at its avatar database image path.
        if (UserData.Instance.AvatarId != "fb0000")
        {
            imgAvatar.sprite =
            Resources.Load<Sprite>(
             AvatarDatabase.Instance.GetAvatarData(UserData.Instance.AvatarId).imagePath);
        }
        else
        {
            imgAvatar.sprite = GameSparksManager.Instance.GetMyFBPicture();
        }

        activeMonPanel.InvalidateMons();
    }

    void OnMonClick()
    {
        // A monster that can evolve opens the evolve dialog unless it is already at max evolution,
        // in which case the tap does nothing; only monsters that cannot evolve are fed.
        if (activeMons[activeMonPanel.currentIndex].CanEvolve())
        {
            if (!activeMons[activeMonPanel.currentIndex].IsEvolveMax())
            {
                ShowScreenBlocker(true);
                ShowEvolveDialog(true);
            }
        }
        else // Feed Monster
        { FeedMon(activeMonPanel.currentIndex); }


    }

    void FeedMon(int monIndex)
    {
        Monster mon = activeMons[monIndex];
        GameObject monObj = monObjs[monIndex];

        if (mon != null && monObj != null)
        {
            // Each feed costs one food, even when hunger is already at max and exp is full.
            if (UserData.Instance.Food > 0)
            {
                UserData.Instance.Food -= 1;

                int hunger = GameConfig.instance.hungerPerFood;
                if (mon.Hunger < mon.MaxHunger)
                {
                    mon.IncreaseHunger(hunger);
                }

                // level stuff
                if (mon.Exp < mon.MaxExp)
                {
                    int exp = GameConfig.instance.expPerFood;

                    exp *= foodExpMultiplier;

                    mon.IncreaseExp(exp);
                }

                // fed anim
                monObj.GetComponent<MonAnim>().PlayHappy();

                // commit save
                MonsterManager.Instance.CommitMonster(mon);
                PlayFeedFoodEffect();

                isMonFed = true;
                lastFedTime = Time.time;

				SoundManager.Instance.PlayFeedSound();

                hasFeedMon = true;

                // The loop stops at the first monster that still wants food (hunger below 9.8, no
                // evolution pending, not at max), leaving energyFull false; if none qualifies,
                // every pass sets it true.
                for (int i = 0; i < activeMons.Length; i++)
                {
                    if (activeMons[i].Hunger < 9.8F && !activeMons[i].CanEvolve() && !activeMons[i].IsEvolveMax())
                    {
                        energyFull = false;
                        break;
                    }
                    else { energyFull = true; }
                }
            }
            else // Insufficient Food
            {
                // Insufficient food
                SoundManager.Instance.PlayInsufficientFoodSound();
				// Shown in red at a fixed anchored position when no food is left; the monster is
				// left unchanged.
				floatingText.ShowText("Insufficient food", new Vector2(244F, 40F), Color.red, false, 30, 1.5F, 40F);
            }
        }
    }

    void ShowScreenBlocker(bool value)
    {
        screenBlocker.SetActive(value);
    }

    void ShowEvolveDialog(bool value)
    {
        evolveDialog.gameObject.SetActive(value);

        if (value)
        {
            int monIndex = activeMonPanel.currentIndex;
            // The dialog is given the monster and model at the panel's current index; its own
            // isInited guard ignores a second Init before it is closed.
            evolveDialog.Init(activeMons[monIndex], monObjs[monIndex]);
        }
    }

    void CloseEvolveDialog()
    {
        ShowEvolveDialog(false);
        ShowScreenBlocker(false);
    }

    void EvolveMonster()
    {
        int monIndex = activeMonPanel.currentIndex;

        // destroy and instantiate new mon
        Destroy(monObjs[monIndex]);

        // Rebuilds the slot from the evolved monster data so the scene shows its new form.
        monObjs[monIndex] = activeMonPanel.AddToSlot(activeMons[monIndex], monIndex);
    }

    void LoadSceneSounds()
    {
        SoundManager.Instance.LoadAudioClipByName("Main BGM");
        SoundManager.Instance.LoadAudioClipByName("Feed");
        SoundManager.Instance.LoadAudioClipByName("Insufficient Food");
        SoundManager.Instance.LoadAudioClipByName("Character Level Up & Evolution");
        SoundManager.Instance.LoadAudioClipByName("General Button");
        SoundManager.Instance.LoadAudioClipByName("General Button");
    }

    void SetFirstPlayTime()
    {
        // MinValue means no first play time has been stored, so it is written only once.
        if (PlayerPrefsManager.GetFirstPlayTime() == DateTime.MinValue)
        {
            PlayerPrefsManager.SaveFirstPlayTime();
        }
    }

    void InitFeedEffect()
    {
        // Detached so only clones appear in FeedEffectContainer, and activated so each clone
        // starts visible.
        foodIconTemplate.transform.SetParent(null, false);
        foodIconTemplate.SetActive(true);
    }

    void PlayFeedFoodEffect()
    {
        GameObject currFood = GameObject.Instantiate(foodIconTemplate);
        currFood.transform.SetParent(FeedEffectContainer, false);

        PlayFloatImage(currFood);
    }

    void PlayFloatImage(GameObject imgObj, float time = 0.5f, float distance = 100)
    {
        Vector2 start;
        start = new Vector2();

        RectTransform rectTrans = imgObj.GetComponent<RectTransform>();
        // Each icon starts at anchored (0, 0), rises distance units over time seconds with an
        // ease-out and is then destroyed; the defaults give 100 units in 0.5 seconds.
        rectTrans.anchoredPosition = start;

        LeanTween.move(rectTrans, start + new Vector2(0.0F, distance), time)
            .setEase(LeanTweenType.easeOutQuad)
            .setOnComplete(()=>
                 {
                    Destroy(imgObj);
                 }) ;
    }

    public Monster[] GetActiveMons()
    {
        return activeMons;
    }

    void HandleBackButton()
    {
        // The back key is ignored until the tutorial is done.
        if (TutorialManager.TutorialProgress != (int)TutorialState.TUTORIAL_DONE)
        {
            return;
        }

        // Quit application
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // One press closes only the first open item in this order: all message dialogs, then
            // the first open dialog or panel in the chain; if none is open, it asks whether to
            // quit.
            SoundManager.Instance.PlayCloseButtonSound();

            if (MessageDialog.GetInstanceList().Count > 0)
            {
                // just in case if multiple message dialogs are shown
                while (MessageDialog.GetInstanceList().Count > 0)
                {
                    // The loop relies on NoButtonClick removing that dialog from the instance
                    // list.
                    MessageDialog.GetInstanceList()[0].NoButtonClick();
                }
            }
            else if (selectAvatarDialog.gameObject.activeSelf)
            {
                CloseAvatarDialog();
            }
            else if (editInfo.gameObject.activeSelf)
            {
                CloseEditInfo();
            }
            else if (playerProfile.gameObject.activeSelf)
            {
                ClosePlayerProfile();
            }
            else if (storeDialog.gameObject.activeSelf)
            {
                storeDialog.Close();
            }
            else if (elementChartDialog != null && elementChartDialog.gameObject.activeSelf)
            {
                CloseElementChartDialog();
            }
            else if (characterEvolveDialog != null && characterEvolveDialog.gameObject.activeSelf)
            {
                CloseCharacterEvolveDialog();
            }
			else if (creditsPageDialog != null && creditsPageDialog.gameObject.activeSelf)
			{
				CloseCreditsPageDialog();
			}
            else if (settingDialog.gameObject.activeSelf)
            {
                CloseSettingDialog();
            }
            else if (evolveDialog.gameObject.activeSelf)
            {
                evolveDialog.ButtonClick_Close();
            }
            else if (mailboxObject.activeSelf)
            {
                mailboxCloseButton.onClick.Invoke();
            }
            else if (friendListObject.activeSelf)
            {
                friendListCloseButton.onClick.Invoke();
            }
            else
            {
                // Choosing no does nothing; only yes quits.
                MessageDialog.ShowOption("Are you sure you want to quit game?",
                // yes
                () =>
                {
                    QuitGame();
                },
                // no
                null,
                null);
                
                // Pending feed changes are saved as soon as the prompt appears, before any answer.
                SaveMonFeedData();
            }
        }
    }

    void QuitGame()
    {
        Application.Quit();
    }
}
