/*
 * Runs the gachapon-scene tutorial with the same shared progress counter, in the same pattern as
 * the battle tutorial. ShowProgress picks the stage for the current state, each stage clears
 * everything with HideAll before showing its own message, blocker or pointer, and NextProgress
 * advances one state and redraws. There is no per-frame polling here. Stages move on only through
 * the Next button or the 0.85-second Invoke while the result is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialGachapon : MonoBehaviour
{
    public GameObject goMessage;
    public GameObject goScreenBlocker;
    public GameObject goScreenBlockerAlpha;
    public Text txtMessage;
    public GameObject goPlayTutorial;
    public GameObject goCloseResult;

    #region Function (Button)
    public void ButtonClick_PlaySound()
    {
        SoundManager.Instance.PlayDialogueButtonSound();
    }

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
        ShowProgress();
    }
    #endregion

    #region Function (Tutorial state)
    /// <summary>
    /// States not listed leave the screen as it is; TUTORIAL_DONE hides every tutorial element.
    /// </summary>
    void ShowProgress()
    {
        switch(TutorialManager.TutorialProgress)
        {
            case (int)TutorialState.TUTORIAL_SHOW_GACHAPON_MESSAGE1: ShowMessage1(); break;
            case (int)TutorialState.TUTORIAL_GACHAPON_GOLD: PlayGold(); break;
            case (int)TutorialState.TUTORIAL_GACHAPON_WAIT_RESULT: WaitForResult(); break;
            case (int)TutorialState.TUTORIAL_SHOW_GACHAPON_MESSAGE3: ShowMessage3(); break;
            case (int)TutorialState.TUTORIAL_GACHAPON_CLOSE_RESULT: CloseResult(); break;
            case (int)TutorialState.TUTORIAL_DONE: HideAll(); break;
        }
    }

    void NextProgress()
    {
        TutorialManager.TutorialProgress++;
        ShowProgress();
    }

    /// <summary>
    /// Always shows the full blocker along with the message so the rest of the screen cannot be
    /// tapped.
    /// </summary>
    void ShowMessage(string message)
    {
        goMessage.SetActive(true);
        goScreenBlocker.SetActive(true);
        txtMessage.text = message;
    }

    void HideAll()
    {
        goMessage.SetActive(false);
        goScreenBlocker.SetActive(false);
        goScreenBlockerAlpha.SetActive(false);
        goPlayTutorial.SetActive(false);
        goCloseResult.SetActive(false);
    }

    void ShowMessage1()
    {
        HideAll();
        ShowMessage("Welcome! Let's try your luck!");
    }

    void PlayGold()
    {
        HideAll();
        // The opaque blocker stays on while the play pointer is active.
        goScreenBlocker.SetActive(true);
        goPlayTutorial.SetActive(true);
    }

    void WaitForResult()
    {
        HideAll();
        // The alpha blocker stops input during the result animation, and the Invoke then advances
        // automatically; it depends on NextProgress keeping its name.
        goScreenBlockerAlpha.SetActive(true);
        Invoke("NextProgress", 0.85f);
    }

    void ShowMessage3()
    {
        HideAll();
        ShowMessage("It's your favourite element!");
    }

    void CloseResult()
    {
        HideAll();
        goCloseResult.SetActive(true);
    }
    #endregion

    private void LoadSceneSounds()
    {
        SoundManager.Instance.LoadAudioClipByName("General Button");
    }
}
