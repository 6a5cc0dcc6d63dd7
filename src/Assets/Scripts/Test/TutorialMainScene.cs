/*
 * Runs the main-scene part of the tutorial with the same pattern as the battle tutorial. The
 * shared TutorialManager.TutorialProgress selects a stage in ShowProgress, each stage hides all
 * overlays through HideAll and shows only its own message or pointer, and NextProgress advances
 * one state and redraws. Stages move on from the Next button, from the 0.8-second Invoke in
 * ShowAnimation, or from Update polling the monsters' level and hunger, the panel's swipe index or
 * the evolve dialog's visibility. Stages also toggle ActiveMonPanel's click and swipe flags so
 * only the gesture being taught works.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialMainScene : MonoBehaviour
{
    public GameObject goMessage;
    public Text txtMessage;
    public GameObject goScreenBlocker;
    public GameObject goScreenBlockerAlpha;
    public GameObject goSwipeTutorial;
    public ActiveMonPanel activeMonPanel;
    public GameObject goFeedTutorial;
    public GameObject goFoodTutorial;
    public GameObject goWaitingTutorial;
    public GameObject goWaitingExpTutorial;
    public GameObject goWorldMap1;
    public GameObject goEvolveTutorial1;
    public GameObject goEvolveDialog;
    public GameObject goEvolveTutorial2;
    public GameObject goEvolveTutorial3;
    public GameObject goEvolveTutorial4;
    public GameObject goGachapon1;
    public GameObject goNextButton;
    public GameObject goEvolveArrow;
    public GameObject goEvolveTutorial5;
    public GameObject goEvolveTutorial6;
    public GameObject goEvolveElementGroup;
    public GameObject goMonInventory1;
    public GameObject goTutorialReward;

    private MainMonScene mainMonScene;

    #region Function (Button)
    public void ButtonClick_PlaySound()
    {
        SoundManager.Instance.PlayDialogueButtonSound();
    }

    public void ButtonClick_Next()
    {
        NextProgress();
    }

    /// <summary>
    /// Selects the evolve toggle that matches the favourite element by its child position: Fire 0,
    /// Air 1, Earth 2, Water 3. Any other element keeps index 0, so the element group's children
    /// must follow that order.
    /// </summary>
    public void ButtonClick_EvolveElement()
    {
        int elementIndex = 0;
        switch (TutorialManager.favouriteElement)
        {
            case Element.Fire: elementIndex = 0; break;
            case Element.Air: elementIndex = 1; break;
            case Element.Earth: elementIndex = 2; break;
            case Element.Water: elementIndex = 3; break;
        }
        Transform elementToggle = goEvolveElementGroup.transform.GetChild(elementIndex);
        elementToggle.GetComponent<Toggle>().isOn = true;
    }
    #endregion

    #region Function (Main)
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Any unfinished progress below the first feed message is lifted up to it, so this scene
        // always starts at its own first stage. A finished tutorial stays finished.
        if (TutorialManager.TutorialProgress != (int)TutorialState.TUTORIAL_DONE &&
            TutorialManager.TutorialProgress < (int)TutorialState.TUTORIAL_SHOW_FEED_MESSAGE1)
        {
            TutorialManager.TutorialProgress = (int)TutorialState.TUTORIAL_SHOW_FEED_MESSAGE1;
        }
        LoadSceneSounds();
        // MainMonScene must be on the same GameObject, and it has to be fetched before
        // ShowProgress because stages and Update read it.
        mainMonScene = this.GetComponent<MainMonScene>();
        ShowProgress();
    }

    // Update is called once per frame
    void Update()
    {
        // Only these states advance by themselves; all others wait for Next or an Invoke.
        switch (TutorialManager.TutorialProgress)
        {
            case (int)TutorialState.TUTORIAL_SHOW_FEED_MESSAGE4: UpdateFeedTutorial(); break;
            case (int)TutorialState.TUTORIAL_SWIPE: UpdateSwipeTutorial(); break;
            case (int)TutorialState.TUTORIAL_WAITING1: UpdateWaitingTutorial1(); break;
            case (int)TutorialState.TUTORIAL_WAITING2: UpdateWaitingTutorial2(); break;
            case (int)TutorialState.TUTORIAL_EVOLVE3: UpdateEvolveTutorial1(); break;
        }
    }
    #endregion

    #region Function (Update)
    void UpdateFeedTutorial()
    {
        // Feeding is complete once the first active monster reaches level 2.
        if (mainMonScene.GetActiveMons()[0].Level >= 2)
        {
            NextProgress();
        }
    }

    void UpdateSwipeTutorial()
    {
        // Swiping is complete once the panel has moved to the second monster.
        if (activeMonPanel.currentIndex == 1)
        {
            NextProgress();
        }
    }

    void UpdateWaitingTutorial1()
    {
        // CeilToInt turns any positive hunger into at least 1, so a value of 0.3 already counts.
        // It then grants 10 EXP and advances in the same frame, which leaves this state before the
        // check can repeat.
        if (Mathf.CeilToInt(mainMonScene.GetActiveMons()[1].Hunger) >= 1)
        {
            mainMonScene.GetActiveMons()[1].IncreaseExp(10);
            NextProgress();
        }
    }

    void UpdateWaitingTutorial2()
    {
        if (mainMonScene.GetActiveMons()[1].Level >= 2)
        {
            NextProgress();
        }
    }

    void UpdateEvolveTutorial1()
    {
        // The evolve dialog opening is the signal that the player tapped to evolve.
        if (goEvolveDialog.activeSelf)
        {
            NextProgress();
        }
    }

    void UpdateEvolveTutorial2()
    {
        if (!goEvolveDialog.activeSelf)
        {
            NextProgress();
        }
    }
    #endregion

    #region Function (Tutorial state)
    /// <summary>
    /// Maps each progress value to its stage; several states reuse ShowAnimation as a timed pause
    /// between messages.
    /// </summary>
    void ShowProgress()
    {
        Debug.Log((TutorialState)TutorialManager.TutorialProgress);
        switch (TutorialManager.TutorialProgress)
        {
            case (int)TutorialState.TUTORIAL_SHOW_FEED_MESSAGE1: ShowWelcomMessage1(); break;
            case (int)TutorialState.TUTORIAL_SHOW_FEED_MESSAGE2: ShowWelcomMessage2(); break;
            case (int)TutorialState.TUTORIAL_SHOW_FEED_MESSAGE3: ShowFeedMessage1(); break;
            case (int)TutorialState.TUTORIAL_SHOW_FEED_MESSAGE4: FeedTutorial(); break;
            case (int)TutorialState.TUTORIAL_FEED2: ShowAnimation(); break;
            case (int)TutorialState.TUTORIAL_SHOW_FEED_MESSAGE5: ShowFeedMessage2(); break;
            case (int)TutorialState.TUTORIAL_SHOW_FEED_MESSAGE6: ShowFeedMessage3(); break;
            case (int)TutorialState.TUTORIAL_SHOW_SWIPE_MESSAGE: ShowSwipeMessage(); break;
            case (int)TutorialState.TUTORIAL_SWIPE: SwipeTutorial(); break;
            case (int)TutorialState.TUTORIAL_SHOW_WAITING_MESSAGE1: ShowWaitingMessage1(); break;
            case (int)TutorialState.TUTORIAL_WAITING1: WaitingTutorial1(); break;
            case (int)TutorialState.TUTORIAL_WAITING2: WaitingTutorial2(); break;
            // MaskMonster has to run after ShowAnimation, because ShowAnimation's HideAll would
            // switch the mask off again.
            case (int)TutorialState.TUTORIAL_WAITING3: ShowAnimation(); MaskMonster(); break;
            case (int)TutorialState.TUTORIAL_SHOW_WAITING_MESSAGE2: ShowWaitingMessage2(); break;
            case (int)TutorialState.TUTORIAL_SHOW_WORLDMAP_MESSAGE: ShowWorldMapMessage(); break;
            case (int)TutorialState.TUTORIAL_SHOW_WORLDMAP1: ShowWorldMap1(); break;
            // InitEvolveMonster grants the EXP before ShowAnimation starts the timed advance to
            // the evolve message.
            case (int)TutorialState.TUTORIAL_MONSTER_EVOLVE: InitEvolveMonster(); ShowAnimation(); break;
            case (int)TutorialState.TUTORIAL_EVOLVE1: ShowEvolve1(); break;
            case (int)TutorialState.TUTORIAL_EVOLVE1_1: EvolveTutorial1(); break;
            case (int)TutorialState.TUTORIAL_EVOLVE4: ShowEvolve4(); break;
            case (int)TutorialState.TUTORIAL_EVOLVE5: ShowGachapon(); break;
            case (int)TutorialState.TUTORIAL_EVOLVE6: ShowEvolve5(); break;
            case (int)TutorialState.TUTORIAL_EVOLVE3: EvolveTutorial3(); break;
            case (int)TutorialState.TUTORIAL_EVOLVE_3_1: EvolveTutorial4(); break;
            case (int)TutorialState.TUTORIAL_EVOLVE2_1: EvolveTutorial5(); break;
            case (int)TutorialState.TUTORIAL_EVOLVE7: ShowAnimation(); break;
            case (int)TutorialState.TUTORIAL_EVOLVE8: ShowEvolve7(); break;
            case (int)TutorialState.TUTORIAL_EVOLVE_3_2: EvolveTutorial6(); break;
            case (int)TutorialState.TUTORIAL_SHOW_MONINVENTORY1: ShowMonInventoryMessage(); break;
            case (int)TutorialState.TUTORIAL_SHOW_MONINVENTORY2: ShowMonInventory(); break;
            case (int)TutorialState.TUTORIAL_SHOW_END_MESSAGE: ShowEndMessage(); break;
            case (int)TutorialState.TUTORIAL_SHOW_REWARD_MESSAGE: ShowRewardMessage(); break;
            case (int)TutorialState.TUTORIAL_SHOW_REWARD: ShowTutorialReward(); break;
            case (int)TutorialState.TUTORIAL_DONE: HideTutorial(); break;
        }
    }
    
    /// <summary>
    /// The next stage is the enum value one higher, so the TutorialState order defines this
    /// sequence.
    /// </summary>
    void NextProgress()
    {
        TutorialManager.TutorialProgress++;
        ShowProgress();
    }

    void HideTutorial()
    {
        HideAll();
    }

    void ShowMessage(string message)
    {
        goMessage.SetActive(true);
        goScreenBlocker.SetActive(true);
        txtMessage.text = message;
    }

    /// <summary>
    /// Turns off every tutorial overlay; goEvolveDialog, goNextButton and goEvolveArrow are not
    /// touched here.
    /// </summary>
    void HideAll()
    {
        goMessage.SetActive(false);
        goScreenBlocker.SetActive(false);
        goScreenBlockerAlpha.SetActive(false);
        goSwipeTutorial.SetActive(false);
        goFeedTutorial.SetActive(false);
        goFoodTutorial.SetActive(false);
        goWaitingTutorial.SetActive(false);
        goWaitingExpTutorial.SetActive(false);
        goWorldMap1.SetActive(false);
        goEvolveTutorial1.SetActive(false);
        goEvolveTutorial2.SetActive(false);
        goEvolveTutorial3.SetActive(false);
        goEvolveTutorial4.SetActive(false);
        goEvolveTutorial5.SetActive(false);
        goEvolveTutorial6.SetActive(false);
        goTutorialReward.SetActive(false);
        goGachapon1.SetActive(false);
        goMonInventory1.SetActive(false);
    }

    void ShowWelcomMessage1()
    {
        // Starts the tutorial session that ShowTutorialReward later measures against
        // GooglePlayServiceController.TutorialSessionTime.
        GooglePlayServiceController.Instance.StartTutorialSession();
        HideAll();
        ShowMessage("Welcome, " + UserData.Instance.PlayerName + "!");
    }

    void ShowWelcomMessage2()
    {
        HideAll();
        ShowMessage("These are your Tappymons!");
    }

    void ShowFeedMessage1()
    {
        HideAll();
        activeMonPanel.ClickEnabled = true;
        ShowMessage("Now, tap on this character!");
    }

    void FeedTutorial()
    {
        HideAll();
        // Swiping is locked so the tap stays on the first monster until it levels up.
        activeMonPanel.SwipeEnabled = false;
        goFeedTutorial.SetActive(true);
    }

    void ShowFeedMessage2()
    {
        HideAll();
        ShowMessage("Look! Feeding fills the character's energy and gives them EXP!");
    }

    void ShowFeedMessage3()
    {
        HideAll();
        goFoodTutorial.SetActive(true);
        ShowMessage("But, requires food!");
    }

    void ShowSwipeMessage()
    {
        HideAll();
        ShowMessage("Now, swipe to your next Tappymon!");
    }

    void SwipeTutorial()
    {
        HideAll();
        goSwipeTutorial.SetActive(true);
        // Click is turned off and swipe on, so the only action left is swiping to the next
        // monster.
        activeMonPanel.SwipeEnabled = true;
        activeMonPanel.ClickEnabled = false;
    }

    void ShowWaitingMessage1()
    {
        HideAll();
        ShowMessage("Feed and wait to see something amazing!");
    }

    void WaitingTutorial1()
    {
        HideAll();
        activeMonPanel.SwipeEnabled = false;
        activeMonPanel.ClickEnabled = true;
        goFeedTutorial.SetActive(true);
    }

    void WaitingTutorial2()
    {
        HideAll();
        activeMonPanel.SwipeEnabled = false;
        activeMonPanel.ClickEnabled = false;
        MaskMonster();
        goWaitingExpTutorial.SetActive(true);
    }

    void MaskMonster()
    {
        // Moves the mask to position 2 among its siblings; UI siblings later in the order draw on
        // top of earlier ones, so this sets which elements it covers.
        goWaitingTutorial.transform.SetSiblingIndex(2);
        goWaitingTutorial.SetActive(true);
    }

    void ShowAnimation()
    {
        HideAll();
        activeMonPanel.SwipeEnabled = false;
        activeMonPanel.ClickEnabled = false;
        // Both gestures are locked and the alpha blocker absorbs taps while the animation plays.
        // The Invoke then advances after 0.8 seconds of scaled time and depends on the method name
        // NextProgress.
        goScreenBlockerAlpha.SetActive(true);
        Invoke("NextProgress", 0.8f);
    }

    void ShowWaitingMessage2()
    {
        HideAll();
        ShowMessage("Awesome! Remember to always fill your Tappymon's energy!");
    }

    void ShowWorldMapMessage()
    {
        // Unlike the other stages, it does not call HideAll first, so whatever the previous stage
        // showed stays active alongside this message.
        ShowMessage("Now, let's proceed to the world map!");
    }

    void ShowWorldMap1()
    {
        HideAll();
        goWorldMap1.SetActive(true);
    }

    void InitEvolveMonster()
    {
        HideAll();
        // Adds a fixed amount of EXP to the second monster and focuses the panel on it, so the
        // next stages can show the evolve prompt for that monster.
        mainMonScene.GetActiveMons()[1].IncreaseExp(3163);
        mainMonScene.activeMonPanel.SetCurrentIndex(1);
        activeMonPanel.SwipeEnabled = false;
        activeMonPanel.ClickEnabled = false;
    }

    void ShowEvolve1()
    {
        HideAll();
        ShowMessage("Hey! Your Tappymon is ready to evolve!");
    }

    void EvolveTutorial1()
    {
        HideAll();
        goEvolveTutorial1.SetActive(true);
    }

    void ShowEvolve4()
    {
        HideAll();
        ShowMessage("Oops... you don't have the elements to evolve. Let's try the gachapon!");
    }

    void ShowGachapon()
    {
        HideAll();
        goGachapon1.SetActive(true);
    }

    void ShowEvolve5()
    {
        HideAll();
        // Focuses the panel on the second monster again and locks swiping, so the tap lands on the
        // monster that can evolve.
        mainMonScene.activeMonPanel.SetCurrentIndex(1);
        activeMonPanel.SwipeEnabled = false;
        ShowMessage("Now, tap on this character to evolve!");
    }

    void EvolveTutorial3()
    {
        HideAll();
        goEvolveTutorial3.SetActive(true);
    }

    void EvolveTutorial4()
    {
        HideAll();
        Vector2 evolveArrowPos = new Vector2();

        // The arrow's anchored x position follows the same element order as
        // ButtonClick_EvolveElement; any element not listed uses Fire's position.
        switch (TutorialManager.favouriteElement)
        {
            case Element.Fire: evolveArrowPos = new Vector2(-285, 138); break;
            case Element.Air: evolveArrowPos = new Vector2(-96, 138); break;
            case Element.Earth: evolveArrowPos = new Vector2(91, 138); break;
            case Element.Water: evolveArrowPos = new Vector2(284, 138); break;
            default: evolveArrowPos = new Vector2(-285, 138); break;
        }

        goEvolveArrow.GetComponent<RectTransform>().anchoredPosition = evolveArrowPos;
        goEvolveTutorial4.SetActive(true);
    }

    void EvolveTutorial5()
    {
        HideAll();
        // Makes the evolve dialog's confirm button clickable so the player can finish the
        // evolution.
        goEvolveDialog.GetComponent<EvolveDialog>().btnConfirm.interactable = true;
        goEvolveTutorial5.SetActive(true);
    }

    void ShowEvolve7()
    {
        HideAll();
        activeMonPanel.SwipeEnabled = false;
        activeMonPanel.ClickEnabled = false;
        ShowMessage("Congratulations! Your Tappymon is stronger now!");
    }

    void EvolveTutorial6()
    {
        HideAll();
        goEvolveTutorial6.SetActive(true);
    }

    void ShowMonInventoryMessage()
    {
        HideAll();
        ShowMessage("Hold up! Let's proceed to the character page!");
    }

    void ShowMonInventory()
    {
        HideAll();
        goMonInventory1.SetActive(true);
    }

    void ShowEndMessage()
    {
        HideAll();
        ShowMessage("Awesome job back there!");
    }

    void ShowRewardMessage()
    {
        HideAll();
        ShowMessage("That's all for now. Here is a little reward before I leave!");
    }

    void ShowTutorialReward()
    {
        // Measures the time between now in UTC and the recorded session start, then sends it to
        // analytics truncated to a whole long value.
        double duration = GooglePlayServiceController.Instance.GetTimeDifference(System.DateTime.UtcNow, GooglePlayServiceController.TutorialSessionTime);
        GooglePlayServiceController.Instance.GATrackEvent("Duration", "Tutorial", "Tutorial Duration", (long)duration);
        print("Tutorial Duration: " + (long)duration);

        HideAll();
        goTutorialReward.SetActive(true);
    }

    /// <summary>
    /// Public entry that hands out the reward: 5 diamonds, 3000 gold and 30 food are added, stamina
    /// is refilled to its maximum, and the account is linked through GameSparksManager.
    /// </summary>
    public void CompleteTutorial()
    {
        HideAll();
        UserData.Instance.Diamond += 5;
        UserData.Instance.Gold += 3000;
        UserData.Instance.Food += 30;
        UserData.Instance.Stamina = UserData.Instance.MaxStamina;
        GameSparksManager.Instance.LinkAccount();
    }
    #endregion

    private void LoadSceneSounds()
    {
        SoundManager.Instance.LoadAudioClipByName("General Button");
    }
}
