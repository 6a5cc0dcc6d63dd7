using UnityEngine;
using UnityEngine.SceneManagement;

public class ReloadData : MonoBehaviour
{
	public bool dontReload;

	/// <summary>
	/// Re-fetches server time whenever the app resumes from pause, unless dontReload is set.
	/// </summary>
	private void OnApplicationPause(bool isPause)
	{
		Debug.Log("OnApplicationPause::" + isPause);
		// A false isPause means the app is resuming.
		if (!isPause && !this.dontReload)
		{
			Debug.Log("OnApplicationPause:" + isPause + ", reload data.");
			this.ReloadAndRefresh();
		}
	}

	public void ReloadAndRefresh()
	{
		ServerTimeCache.LoadServerTime(null);
	}
}
