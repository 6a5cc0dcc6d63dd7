/*
 * Runs the battle-scene tutorial as a state machine keyed on the shared integer
 * TutorialManager.TutorialProgress. On start and after every advance, ShowProgress reads the
 * current state and runs one stage method. That method first resets every overlay through
 * HideTutorial, then switches on only the panels, message text and pause it needs. Progress moves
 * on through the Next button, through a delayed Invoke, or through Update polling battle
 * conditions such as HP, kills or deaths during the interactive stages. Until the ATTACK5 stage,
 * Update also refills the second monster's HP whenever it drops below a quarter.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialBattle : MonoBehaviour
{
    public GameObject goPauseButton;
    public GameObject goBlackScreen;
    public GameObject goTutorialDialog;
    public Text txtTutorialMessage;
    public GameObject goOppContainer;
    public GameObject goEnemyPanel;
    public GameObject goAttackPanel;
    public GameObject goMonPanel;

    public GameObject goPowerBar;
    public GameObject goSlot2;
    public GameObject goSlot3;
    public GameObject goMyMons;
    /// <summary>
    /// Filled in ShowSwapTutorial in step with the battle scene's monster list, so it needs at
    /// least MonsterManager.ACTIVE_MONSTER_COUNT entries.
    /// </summary>
    public BattleSlot[] battleSlots;
    public GameObject goPowerBarBlocker;
    public GameObject goPowerBar2;

    /// <summary>
    /// Set to a full bar in SkillTutorial so the special ability can be triggered straight away.
    /// </summary>
    public PowerBar powerBar;

    private BattleScene battleScene;
    /// <summary>
    /// Snapshot of the battle scene's tap count, taken when the ATTACK3 stage begins.
    /// </summary>
    private int tapCountBeforePowerBar;

    #region Function (Button)
    public void ButtonClick_PlaySound()
    {
        SoundManager.Instance.PlayDialogueButtonSound();
    }

    /// <summary>
    /// Wired to the dialog's Next button; it advances exactly one state, whichever stage is
    /// showing.
    /// </summary>
    public void ButtonClick_Next()
    {
        NextProgress();
    }
    #endregion

    #region Function (Main)
    // Use this for initialization
    void Start()
    {
        LoadSceneSounds();
        // BattleScene must sit on the same GameObject, and it has to be fetched before
        // ShowProgress because several stages and every Update check read it.
        battleScene = this.GetComponent<BattleScene>();
        ShowProgress();
    }

    // Update is called once per frame
    void Update()
    {
        // The less-than test relies on the numeric order of TutorialState, so every state whose
        // value is below ATTACK5 gets this protection.
        if (TutorialManager.TutorialProgress < (int)TutorialState.TUTORIAL_ATTACK5)
        {
            BattleMonster myMon = battleScene.GetMyMonsters()[1];
            // Only the monster at index 1 is protected, and only while it is alive and active; for
            // example, with MaxHp 200 it is refilled to 200 once CurrentHp falls below 50.
            if (!myMon.IsDead && battleScene.GetMyMon() == myMon && myMon.CurrentHp < myMon.MaxHp * 0.25f)
            {
                myMon.CurrentHp = myMon.MaxHp;
            }
        }

        // Only these interactive states advance by themselves; every other state waits for the
        // Next button or an Invoke.
        switch (TutorialManager.TutorialProgress)
        {
            case (int)TutorialState.TUTORIAL_ATTACK1: UpdateTutorialSwap(); break;
            case (int)TutorialState.TUTORIAL_ATTACK3: UpdateTutorialNextOpp1(); break;
            case (int)TutorialState.TUTORIAL_ATTACK4: UpdateTutorialNextOpp2(); break;
            case (int)TutorialState.TUTORIAL_ATTACK5: UpdateTutorialLose(); break;
            case (int)TutorialState.TUTORIAL_ATTACK5_2: UpdateTutorialWin(); break;
        }
    }
    #endregion

    #region Function (Update)
    void UpdateTutorialSwap()
    {
        // Advances once the active monster is at or below half HP, for example 50 of 100, which
        // leads into the swap message.
        if (battleScene.GetMyMon().CurrentHp / battleScene.GetMyMon().MaxHp <= 0.5f)
        {
            NextProgress();
        }
    }

    void UpdateTutorialNextOpp1()
    {
        // GetMonKilled counts defeated opponents, so the first kill ends the ATTACK3 stage.
        if (battleScene.GetMonKilled() >= 1)
        {
            NextProgress();
        }
    }

    void UpdateTutorialNextOpp2()
    {
        if (battleScene.GetMonKilled() >= 2)
        {
            NextProgress();
        }
    }

    void UpdateTutorialLose()
    {
        int numDead = 0;
        // Counts every dead monster in the player's team; the lose stage advances only when the
        // whole active team is down.
        foreach (BattleMonster m in battleScene.GetMyMonsters())
        {
            if (m.IsDead)
            {
                numDead++;
            }
        }
        if (numDead >= MonsterManager.ACTIVE_MONSTER_COUNT)
        {
            NextProgress();
        }
    }

    void UpdateTutorialWin()
    {
        // The win path needs a third kill, one more than the ATTACK4 check.
        if (battleScene.GetMonKilled() >= 3)
        {
            NextProgress();
        }
    }
    #endregion

    #region Function (Tutorial state)
    /// <summary>
    /// Maps the current progress value to its stage method; a value not listed here changes nothing
    /// on screen, and ShowProgress is also how a stage gets redrawn.
    /// </summary>
    void ShowProgress()
    {
        Debug.Log((TutorialState)TutorialManager.TutorialProgress);
        switch (TutorialManager.TutorialProgress)
        {
            case (int)TutorialState.TUTORIAL_SHOW_INTRO_MESSAGE: InitBattleTutorial(); break;
            case (int)TutorialState.TUTORIAL_SHOW_ATTACK_MESSAGE: ShowAttackMessage(); break;
            case (int)TutorialState.TUTORIAL_ATTACK1: AttackTutorial1(); break;
            case (int)TutorialState.TUTORIAL_SHOW_SWAP_MESSAGE: ShowSwapMessage(); break;
            case (int)TutorialState.TUTORIAL_ATTACK2: ShowSwapTutorial(); break;
            case (int)TutorialState.TUTORIAL_ATTACK3: AttackTutorial2(); break;
            case (int)TutorialState.TUTORIAL_SHOW_MONSTER_SPECIAL_MESSAGE: ShowPowerBar(); break;
            case (int)TutorialState.TUTORIAL_SHOW_POWERBAR_MESSAGE: ShowPowerBar2(); break;
            case (int)TutorialState.TUTORIAL_SKILL: SkillTutorial(); break;
            case (int)TutorialState.TUTORIAL_WAIT_MONSTER_SPECIAL_ANIMATION: SkillWaitTutorial(); break;
            case (int)TutorialState.TUTORIAL_SHOW_ATTACK_MESSAGE2: ShowAttackMessage2(); break;
            case (int)TutorialState.TUTORIAL_ATTACK4: AttackTutorial3(); break;
            case (int)TutorialState.TUTORIAL_SHOW_ATTACK_MESSAGE3: ShowAttackMessage3(); break;
            case (int)TutorialState.TUTORIAL_ATTACK5: AttackTutorial4(); break;
            case (int)TutorialState.TUTORIAL_SHOW_BATTLE_LOST: ShowLostMessage(); break;
            case (int)TutorialState.TUTORIAL_GO_TO_MAINSCENE: GoToMain(); break;
            case (int)TutorialState.TUTORIAL_ATTACK5_2: AttackTutorial5(); break;
            case (int)TutorialState.TUTORIAL_SHOW_BATTLE_WIN: ShowWinMessage(); break;
            case (int)TutorialState.TUTORIAL_GO_TO_MAINSCENE_2: GoToMain(); break;
            case (int)TutorialState.TUTORIAL_DONE: HideTutorial(); break;
        }
    }

    /// <summary>
    /// The next state is simply the enum value one higher, so the order of TutorialState values
    /// defines the tutorial's sequence.
    /// </summary>
    void NextProgress()
    {
        TutorialManager.TutorialProgress++;
        ShowProgress();
    }

    /// <summary>
    /// Resets every tutorial overlay and unpauses, giving each stage a clean slate before it turns
    /// on its own elements.
    /// </summary>
    void HideTutorial()
    {
        PauseGame(false);
        goPauseButton.SetActive(false);
        goBlackScreen.SetActive(false);
        goTutorialDialog.SetActive(false);
        goMonPanel.SetActive(false);
        goEnemyPanel.SetActive(false);
        goAttackPanel.SetActive(false);
        goMyMons.SetActive(false);
        goPowerBarBlocker.SetActive(false);
        goPowerBar.SetActive(false);
        goPowerBar2.SetActive(false);
        goSlot2.SetActive(false);
        goSlot3.SetActive(false);
    }

    void PauseGame(bool value)
    {
        // Time.timeScale 0 freezes time-driven battle logic while a dialog is shown; UI button
        // clicks still work, so Next can resume it.
        Time.timeScale = value ? 0 : 1;
    }

    void InitBattleTutorial()
    {
        // Stage methods that pause call HideTutorial first, because HideTutorial unpauses and
        // would otherwise cancel the pause.
        HideTutorial();
        PauseGame(true);
        goBlackScreen.SetActive(true);
        goTutorialDialog.SetActive(true);
        goMonPanel.SetActive(true);
        goEnemyPanel.SetActive(true);
        txtTutorialMessage.text = "Look out! It's the enemy!";

        // Creates a new copy of the opponent display under the monster panel; passing false keeps
        // its local layout instead of its world position.
        GameObject opp = Object.Instantiate(goOppContainer);
        opp.transform.SetParent(goMonPanel.transform, false);
    }

    void ShowAttackMessage()
    {
        HideTutorial();
        PauseGame(true);
        goBlackScreen.SetActive(true);
        goTutorialDialog.SetActive(true);
        goMonPanel.SetActive(true);
        goAttackPanel.SetActive(true);
        txtTutorialMessage.text = "Quickly tap on the enemy to attack!";
    }

    void AttackTutorial1()
    {
        HideTutorial();
    }

    void ShowSwapMessage()
    {
        HideTutorial();
        PauseGame(true);
        goBlackScreen.SetActive(true);
        goTutorialDialog.SetActive(true);
        txtTutorialMessage.text = "Your Tappymon's health is low! Quickly swap to the next one!";
    }

    void ShowSwapTutorial()
    {
        HideTutorial();
        PauseGame(true);
        goBlackScreen.SetActive(true);
        goMyMons.SetActive(true);
        goSlot2.SetActive(true);
        goSlot3.SetActive(true);

        // Both lists, and battleSlots, are read up to ACTIVE_MONSTER_COUNT, so each must have at
        // least that many entries.
        Monster[] monsterDataList = MonsterManager.Instance.GetActiveMonsters();
        BattleMonster[] battleMonsterList = battleScene.GetMyMonsters();
        for (int i = 0; i < MonsterManager.ACTIVE_MONSTER_COUNT; i++)
        {
            BattleMonster battleMonster = battleMonsterList[i];
            // The slots get clones, so the live battle monsters are left untouched while the swap
            // UI is shown.
            GameObject newMon = Object.Instantiate(battleMonster.gameObject);
            BattleMonster newBattleMon = newMon.GetComponent<BattleMonster>();
            newBattleMon.Init(battleMonster.MaxHp, battleMonster.Attack, battleMonster.Defense, battleMonster.ElementType, battleMonster.Skill);
            // Copied after Init so the clone shows the monster's current HP rather than whatever
            // Init leaves there.
            newBattleMon.CurrentHp = battleMonster.CurrentHp;

            battleSlots[i].Init(newMon, monsterDataList[i].Level);
            battleSlots[i].Invalidate();
        }

        // Highlights the first slot, marking it as selected and scaling it to 110%.
        battleSlots[0].SetSelected(true);
        battleSlots[0].transform.localScale = new Vector3(1.1f, 1.1f, 1f);
    }

    void AttackTutorial2()
    {
        HideTutorial();

        goSlot2.SetActive(true);
        goSlot3.SetActive(true);
        tapCountBeforePowerBar = battleScene.GetTapCount();
    }

    void ShowPowerBar()
    {
        HideTutorial();
        PauseGame(true);
        goBlackScreen.SetActive(true);
        goTutorialDialog.SetActive(true);
        goSlot2.SetActive(true);
        goSlot3.SetActive(true);
        txtTutorialMessage.text = "Remember, each Tappymon has a special ability!";
    }

    void ShowPowerBar2()
    {
        HideTutorial();
        PauseGame(true);
        goBlackScreen.SetActive(true);
        goTutorialDialog.SetActive(true);
        goSlot2.SetActive(true);
        goSlot3.SetActive(true);
        txtTutorialMessage.text = "Now, tap on the power bar!";
    }

    void SkillTutorial()
    {
        HideTutorial();
        PauseGame(true);
        goBlackScreen.SetActive(true);
        goPowerBar2.SetActive(true);
        goSlot2.SetActive(true);
        goSlot3.SetActive(true);
        // Arguments are passed as given to PowerBar.SetBar, with 100 as the bar value and the
        // current element's icon.
        powerBar.SetBar(100, battleScene.GetCurrentElementIcon(), 1, true);
    }

    void SkillWaitTutorial()
    {
        // HideTutorial also sets timeScale back to 1, which the Invoke below needs, because Invoke
        // runs on scaled time and would never fire while paused.
        HideTutorial();
        goPowerBarBlocker.SetActive(true);
        goPowerBar.SetActive(true);
        goSlot2.SetActive(true);
        goSlot3.SetActive(true);
        // Invoke finds NextProgress by its name string, so renaming that method would silently
        // stop this timed step.
        Invoke("NextProgress", 0.5f);
    }

    void ShowAttackMessage2()
    {
        HideTutorial();
        PauseGame(true);
        goBlackScreen.SetActive(true);
        goTutorialDialog.SetActive(true);
        goPowerBar.SetActive(true);
        goSlot2.SetActive(true);
        goSlot3.SetActive(true);
        txtTutorialMessage.text = "Awesome! It's time to tap your way to victory!";
    }

    void AttackTutorial3()
    {
        HideTutorial();
        goPowerBar.SetActive(true);
        goSlot2.SetActive(true);
        goSlot3.SetActive(true);
    }

    void ShowAttackMessage3()
    {
        HideTutorial();
        PauseGame(true);
        goBlackScreen.SetActive(true);
        goTutorialDialog.SetActive(true);
        goPowerBar.SetActive(true);
        goSlot2.SetActive(true);
        goSlot3.SetActive(true);
        txtTutorialMessage.text = "Here comes the boss!";
    }

    void AttackTutorial4()
    {
        HideTutorial();
        goPowerBar.SetActive(true);
        goSlot2.SetActive(true);
        goSlot3.SetActive(true);
    }

    void ShowLostMessage()
    {
        HideTutorial();
        PauseGame(true);
        goBlackScreen.SetActive(true);
        goTutorialDialog.SetActive(true);
        goPowerBar.SetActive(true);
        goSlot2.SetActive(true);
        goSlot3.SetActive(true);
        txtTutorialMessage.text = "Don't give up yet. It's time to get stronger!";
    }

    void GoToMain()
    {
        HideTutorial();
        // Restores normal time explicitly and keeps the power bar and extra slots visible while
        // the scene hands over.
        PauseGame(false);
        goPowerBar.SetActive(true);
        goSlot2.SetActive(true);
        goSlot3.SetActive(true);
    }

    void AttackTutorial5()
    {
        HideTutorial();
        goPowerBar.SetActive(true);
        goSlot2.SetActive(true);
        goSlot3.SetActive(true);
    }

    void ShowWinMessage()
    {
        HideTutorial();
        PauseGame(true);
        goBlackScreen.SetActive(true);
        goTutorialDialog.SetActive(true);
        goPowerBar.SetActive(true);
        goSlot2.SetActive(true);
        goSlot3.SetActive(true);
        txtTutorialMessage.text = "Amazing! You defeated the boss!";
    }
    #endregion

    private void LoadSceneSounds()
    {
        SoundManager.Instance.LoadAudioClipByName("General Button");
    }
}
