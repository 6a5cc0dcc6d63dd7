/*
 * Runs the title screen. Awake starts a version check whose callback shows either the
 * returning-player login panel or the new-player one. Start reports analytics, scales the start
 * button and plays title music. Pressing Start shows the loading page, then sends the player to
 * the main scene if the tutorial is done, or to the first-run setup otherwise.
 */
using UnityEngine;

public class TitleScene : MonoBehaviour {

	public GameObject loadingPage;
	public RectTransform canvas;
	public RectTransform startButton;

	void Awake () {
		GameSparksManager.Instance.CheckVersion(() => {
			GameSparksManager.Instance.ShowGameSparksCanvas(true);
			if (PlayerPrefsManager.GetIsLoggedIn()) {
				GameSparksManager.Instance.ShowLoginPanelNew(false);
				GameSparksManager.Instance.ShowLoginPanel(true);
			} else {
				GameSparksManager.Instance.ShowLoginPanelNew(true);
				GameSparksManager.Instance.ShowLoginPanel(false);
			}
		});
	}

	void Start () {
		GooglePlayServiceController.Instance.SendDeviceInfo ();
		GooglePlayServiceController.Instance.SetFirstTimeDateTime ();
		GooglePlayServiceController.Instance.googleAnalytics.StartSession ();
		GooglePlayServiceController.Instance.GATrackScreen ("TitleScreen");

		loadingPage.SetActive(false);
		// Scales the button by canvas height over 1366, so a canvas 683 high gives half size.
		float scale = canvas.sizeDelta.y / 1366;
		startButton.localScale = new Vector3(scale, scale, 1);

		InitAudio();
	}

	private void Update () {
		HandleBackButton();
	}

	public void ButtonClick_Start () {
		SoundManager.Instance.PlayStartGameButtonSound();
		loadingPage.SetActive(true);
		if (TutorialManager.TutorialProgress == (int)TutorialState.TUTORIAL_DONE) {
			// The main scene loads after a 0.7 second Invoke delay, while the setup scene loads at
			// once.
			Invoke("LoadScene", 0.7f);
		} else {
			Application.LoadLevelAsync("FirstTime");
		}
	}

	private void LoadScene () {
		Application.LoadLevelAsync("MainMonScene");
	}

	void InitAudio() {
		SoundManager.Instance.MuteSoundEffect(!PlayerPrefsManager.GetSoundOn());
		SoundManager.Instance.MuteBackgroundMusic(!PlayerPrefsManager.GetMusicOn());
		SoundManager.Instance.LoadAudioClipByName("Title Page BGM");
		SoundManager.Instance.LoadAudioClipByName("Start Button");
		SoundManager.Instance.PlayTitleMusic();
	}

	private void CheckVersion () {
		GameVersion localVersion = PlayerPrefsManager.GetVersion();
		// Stored data older than version 0.8.0 is wiped, and the stored version is then set to the
		// running one whenever the two differ.
		if (localVersion < new GameVersion(0, 8, 0)) {
			PlayerPrefsManager.ClearAllData ();
		}
		GameVersion currentVersion = CurrentVersion.GetVersion();
		if (localVersion != currentVersion) {
			PlayerPrefsManager.SetVersion(currentVersion);
		}
	}

	private void CheckTutorial () {
		if (TutorialManager.TutorialProgress != (int)TutorialState.TUTORIAL_DONE) {
			// An unfinished tutorial restarts from step 0 with every saved preference erased.
			PlayerPrefs.DeleteAll (); // clear all data
			TutorialManager.TutorialProgress = 0;
		}
	}

	private void HandleBackButton () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
	}
}
