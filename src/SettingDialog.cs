/*
 * Runs the settings panel. The sound and music toggles flip SoundManager's state, swap the on/off
 * icon objects, store the choice through PlayerPrefsManager and send an analytics event. The chart
 * and credits buttons forward to Action fields set by the panel's owner and do nothing while those
 * are unassigned. IsFBLoggedIn decides whether goLogin or goLogout is shown, checked on Start and
 * through the callback passed to the switch check.
 */
using UnityEngine;

using System;

public class SettingDialog : MonoBehaviour 
{
    public GameObject goSoundOn;
    public GameObject goSoundOff;
    public GameObject goMusicOn;
    public GameObject goMusicOff;
    public GameObject goFacebook;
    public GameObject goGoogle;

    public GameObject goLogin;
    public GameObject goLogout;

	/// <summary>
	/// Handlers are assigned from outside. Each button plays its sound and fires only when its
	/// Action is set.
	/// </summary>
	public Action OnClose;
	public Action OnElementChartClick;
	public Action OnCharacterEvolveChartClick;
	public Action OnCreditsClick;

	public void ButtonClick_Close() 
    {
		// The close sound plays only when a handler exists, so with OnClose unset the button is
		// silent and does nothing.
		if (OnClose != null) {
			SoundManager.Instance.PlayCloseButtonSound();
			OnClose();
		}
	}

	public void ButtonClick_SoundSwitch()
	{
        // The new state is the inverse of SoundManager's current one; the icons, the mute flag and
        // the saved preference all follow from this single value.
        bool on = !SoundManager.Instance.GetIsSoundEffectsOn();

		//switch UI
        SetSoundOn(on);
		//switch audio
        SoundManager.Instance.MuteSoundEffect(!on);
		//save configuration
        PlayerPrefsManager.SetSoundOn(on);

        // Exactly one event is sent per click, labelled with the new state.
        if(on) {
            GooglePlayServiceController.Instance.GATrackEvent("Settings", "SFX", "Switched On", 1);
        }
        else if(!on) {
            GooglePlayServiceController.Instance.GATrackEvent("Settings", "SFX", "Switched Off", 1);
        }
	}

	public void ButtonClick_MusicSwitch()
	{
		// The same pattern as the sound switch, applied to background music.
		bool on = !SoundManager.Instance.GetIsBackgroundMusicOn();
		//switch UI
		SetMusicOn(on);
		//switch audio
		SoundManager.Instance.MuteBackgroundMusic(!on);
		//save configuration
		PlayerPrefsManager.SetMusicOn(on);

        if(on) {
            GooglePlayServiceController.Instance.GATrackEvent("Settings", "BGM", "Switched On", 1);
        }
        else if(!on) {
            GooglePlayServiceController.Instance.GATrackEvent("Settings", "BGM", "Switched Off", 1);
        }
	}


    public void ButtonClick_Website() {
        SoundManager.Instance.PlaySideButtonSound();
        Application.OpenURL("http://www.gamesite.example/");
    }

	public void ButtonClick_ElementChart()
	{
		if (OnElementChartClick != null) {
            GooglePlayServiceController.Instance.GATrackScreen("Element Chart");
			SoundManager.Instance.PlaySideButtonSound();
			OnElementChartClick();
		}
	}

	public void ButtonClick_EvolveChart()
	{
		if (OnCharacterEvolveChartClick != null) {
            GooglePlayServiceController.Instance.GATrackScreen("Evolve Chart");
			SoundManager.Instance.PlaySideButtonSound();
			OnCharacterEvolveChartClick();
		}
	}
	
	public void ButtonClick_CreditsPage()
	{
		if (OnCreditsClick != null) {
			SoundManager.Instance.PlaySideButtonSound();
			OnCreditsClick();
		}
	}

    public void ButtonClick_Facebook()
    {
        // Passes ValidateFacebook as a callback; it sets the login and logout buttons from
        // IsFBLoggedIn.
        GameSparksManager.Instance.CheckSwitchFromGSToFB(ValidateFacebook);
        Debug.Log("ButtonClick_Facebook");
    }

    public void ButtonClick_Logout()
    {
        // The lambda goes to WarningHandler with the message and a null last argument. When run,
        // it logs out of both services and wipes saved data. The two login flags are written after
        // ClearAllData, so they remain false, and then TitleScene is loaded.
        GameSparksManager.Instance.WarningHandler("Are you sure you want to logout?", () =>{
            GameSparksManager.Instance.FBLogout();
            GameSparksManager.Instance.GSLogout();
            PlayerPrefsManager.ClearAllData();
            PlayerPrefsManager.SetIsLoggedIn(false);
            PlayerPrefsManager.SetFacebookLogin(false);

            LoadSceneManager.LoadScene("TitleScene");
        }, null);
    }

    public void ButtonClick_Google()
    {
        Debug.Log("ButtonClick_Google");
    }
    
    void Start()
    {
		// The icons and login buttons are synced from live state on Start rather than from stored
		// defaults.
		SetSoundOn(SoundManager.Instance.GetIsSoundEffectsOn());
		SetMusicOn(SoundManager.Instance.GetIsBackgroundMusicOn());
        ValidateFacebook();
	}
    
    void ValidateFacebook()
    {
        if(GameSparksManager.Instance.IsFBLoggedIn()) {
            goLogin.SetActive(false);
            goLogout.SetActive(true);
        }
        else {
            goLogin.SetActive(true);
            goLogout.SetActive(false);
        }
    }
	
	/// <summary>
	/// Exactly one icon of each pair is active at a time.
	/// </summary>
	void SetSoundOn(bool value)
	{
		goSoundOn.SetActive(value);
		goSoundOff.SetActive(!value);
	}
	
	void SetMusicOn(bool value)
	{
		goMusicOn.SetActive(value);
		goMusicOff.SetActive(!value);
	}

    void SetGoogleDone(bool value)
    {
        goGoogle.GetComponent<ButtonDisabled>().SetDisabled(value);
    }
}
