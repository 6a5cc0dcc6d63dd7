/*
 * Drives the first-run setup screen as a step machine keyed on TutorialManager.TutorialProgress: 0
 * greets, 1 asks for a name, 2 asks for a favourite element, 3 shows a closing message, and 4
 * loads the tutorial battle. Start sets up audio and renders whatever step the stored progress
 * holds, so a player who left midway resumes there. Button handlers check input and store it on
 * UserData or TutorialManager, then call NextProgress, which bumps the counter and re-renders.
 * Each Show method sets the same panels, Next button and error text before writing the message.
 */
using UnityEngine;

using UnityEngine.UI;
public class FirstTime : MonoBehaviour {

	public GameObject goPlayerNamePanel;
	public GameObject goGenderPanel;
	public GameObject goElementPanel;

	public Text txtPlayerName;
	public Text txtMessage;
	public GameObject goNextButton;
	public GameObject goErrorText;

	void Start () {
		InitAudio ();
		ShowProgress ();
		GooglePlayServiceController.Instance.GATrackScreen ("FirstTimeScreen");

	}

	public void ButtonClick_PlaySound () {
		SoundManager.Instance.PlayDialogueButtonSound ();
	}

	/// <summary>
	/// Accepts a name of at least 3 characters that the profanity filter does not flag. Either
	/// failure reuses the one error text with a different message and leaves progress where it is.
	/// </summary>
	public void ButtonClick_ConfirmName () {
		if (!string.IsNullOrEmpty (txtPlayerName.text) && txtPlayerName.text.Length >= 3) {
			ProfanityFilter filter = new ProfanityFilter ();
			if (filter.containsBadWord (txtPlayerName.text)) {
				goErrorText.GetComponent<Text> ().text = "Your name is not appropriate. Please try again.";
				goErrorText.SetActive (true);
			} else {
				UserData.Instance.PlayerName = txtPlayerName.text;
				NextProgress ();
			}

		} else {
			goErrorText.GetComponent<Text> ().text = "Please input 3 to 15 alphanumeric characters.";
			goErrorText.SetActive (true);
		}
	}

	public void ButtonClick_Gender (int gender) {
		
	}

	public void ButtonClick_Element (int element) {
		// Maps the button's integer to an element, keeps it on TutorialManager and reports it as
		// an analytics event, then advances to step 3.
		TutorialManager.favouriteElement = ElementHelper.GetElement (element);
		GooglePlayServiceController.Instance.GATrackEvent ("Fav. Element", "During Tutorial", ElementHelper.GetElement (element).ToString (), 1);
		NextProgress ();
	}

	public void ButtonClick_Next () {
		NextProgress ();
	}

	/// <summary>
	/// A progress value outside 0 to 4 matches no case, so nothing on screen changes.
	/// </summary>
	void ShowProgress () {
		switch (TutorialManager.TutorialProgress) {
		case 0:
			ShowWelcomeMessage ();
			break;
		case 1:
			ShowInputName ();
			break;
		case 2:
			ShowElementOption ();
			break;
		case 3:
			ShowCompleteBasicInfo ();
			break;
		case 4:
			NextTutorial ();
			break;
		}
	}

	/// <summary>
	/// Progress is incremented before rendering, so pressing Next at step 3 moves to 4 and leaves
	/// the scene.
	/// </summary>
	void NextProgress () {
		TutorialManager.TutorialProgress++;
		ShowProgress ();
	}

	void ShowMessage (string _txt) {
		// Switches on the message text's parent whatever state it was in, so the text is visible.
		txtMessage.transform.parent.gameObject.SetActive (true);
		txtMessage.text = _txt;
	}

	void ShowWelcomeMessage () {
		goPlayerNamePanel.SetActive (false);
		goGenderPanel.SetActive (false);
		goElementPanel.SetActive (false);

		goNextButton.SetActive (true);
		goErrorText.SetActive (false);

		ShowMessage ("Hello!");
	}

	void ShowInputName () {
		goPlayerNamePanel.SetActive (true);
		goGenderPanel.SetActive (false);
		goElementPanel.SetActive (false);

		goNextButton.SetActive (false);
		goErrorText.SetActive (false);

		ShowMessage ("What's your name?");
	}

	void ShowGenderOption () {
		goPlayerNamePanel.SetActive (false);
		goGenderPanel.SetActive (true);
		goElementPanel.SetActive (false);

		goNextButton.SetActive (false);
		goErrorText.SetActive (false);

		ShowMessage ("Are you a Boy or a Girl?");
	}

	void ShowElementOption () {
		goPlayerNamePanel.SetActive (false);
		goGenderPanel.SetActive (false);
		goElementPanel.SetActive (true);

		goNextButton.SetActive (false);
		goErrorText.SetActive (false);

		ShowMessage ("What's your favourite element?");
	}

	void ShowCompleteBasicInfo () {
		goPlayerNamePanel.SetActive (false);
		goGenderPanel.SetActive (false);
		goElementPanel.SetActive (false);

		goNextButton.SetActive (true);
		goErrorText.SetActive (false);
		ShowMessage ("Fantastic! Your journey begins now!");
	}

	void NextTutorial () {
		DungeonManager.SetCurrentDungeon (TutorialManager.DUNGEON_ID);
		Application.LoadLevel ("MainMonSceneTutorial");
	}

	void InitAudio() {
		SoundManager.Instance.MuteSoundEffect(!PlayerPrefsManager.GetSoundOn());
		SoundManager.Instance.MuteBackgroundMusic(!PlayerPrefsManager.GetMusicOn());
		SoundManager.Instance.LoadAudioClipByName("Title Page BGM");
		SoundManager.Instance.LoadAudioClipByName("General Button");
		SoundManager.Instance.PlayTitleMusic();
	}
}
