/*
 * Bottom navigation bar. Each button logs how long the current scene was open to Google Analytics,
 * plays the main button sound and loads another scene. Every destination except Home first saves
 * modified player data and loads the scene only in the save's callback, so the scene change waits
 * for the save.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomPanel : MonoBehaviour {
    /// <summary>
    /// Finds the panel by the GameObject name "BottomPanel" on every call, so an active object with
    /// exactly that name must exist.
    /// </summary>
    public static BottomPanel GetInstance()
    {
        return GameObject.Find("BottomPanel").GetComponent<BottomPanel>();
    }

    void Start () 
	{
		LoadSceneSounds();

		if (SoundManager.Instance.IsAudioPlaying(SoundManager.SoundChannel.ButtonClick) == false)
		{
			SoundManager.Instance.StopAudio(SoundManager.SoundChannel.ButtonClick);
		}
	}

	public void LogScreenTimeToGoogleAnalytics()
    {
        string sceneName = Application.loadedLevelName;
        // Difference between now in UTC and the session start time held by
        // GooglePlayServiceController.
        double timeDiff = GooglePlayServiceController.Instance.GetTimeDifference(System.DateTime.UtcNow, GooglePlayServiceController.StartSessionTime);

        // Zero or negative durations are only logged, never sent.
        if (timeDiff <= 0)
        {
            Debug.Log("TimeDiff is negative: " + timeDiff);
        }
        else
        {
            GooglePlayServiceController.Instance.GATrackScreen(sceneName);
            // The duration is cast to long, which drops any fraction.
            GooglePlayServiceController.Instance.GATrackEvent("Duration", "Scene Duration", "Duration at " + sceneName, (long)timeDiff);
            Debug.Log("Duration is :" + (long)timeDiff);
        }
    }

	public void ButtonClick_Character()
	{
		LogScreenTimeToGoogleAnalytics();
		SoundManager.Instance.PlayMainButtonSound();
		// Passes true as the second argument, and the scene load runs only inside the completion
		// callback.
		PlayerPrefsManager.SaveModifiedData(() => {
			Application.LoadLevel("MonsterInventory");
		}, true);
	}

	public void ButtonClick_Item()
	{
		LogScreenTimeToGoogleAnalytics();
		SoundManager.Instance.PlayMainButtonSound();
		PlayerPrefsManager.SaveModifiedData(() => {
			Application.LoadLevel("ItemInventory");
		}, true);
	}

	public void ButtonClick_WorldMap()
	{
		LogScreenTimeToGoogleAnalytics();
		SoundManager.Instance.PlayMainButtonSound();
		PlayerPrefsManager.SaveModifiedData(() => {
			Application.LoadLevel("WorldMap");
		}, true);
	}

	public void ButtonClick_Gachapon()
	{
		LogScreenTimeToGoogleAnalytics();
		SoundManager.Instance.PlayMainButtonSound();
		PlayerPrefsManager.SaveModifiedData(() => {
			Application.LoadLevel("Gachapon");
		}, true);
	}

	public void ButtonClick_Home()
	{
		LogScreenTimeToGoogleAnalytics();
		SoundManager.Instance.PlayMainButtonSound();
		// Home loads at once without saving.
		Application.LoadLevel("MainMonScene");
	}

	private void LoadSceneSounds()
	{
		SoundManager.Instance.LoadAudioClipByName("General Button");
	}
}
