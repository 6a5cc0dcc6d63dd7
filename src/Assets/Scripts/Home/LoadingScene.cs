/*
 * Waits two seconds, then asynchronously loads the scene named in LoadSceneManager.loadSceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class LoadingScene : MonoBehaviour {

	void Start () {
		Invoke("LoadScene", 2);
	}
	
	private void LoadScene () {
		SceneManager.LoadSceneAsync(LoadSceneManager.loadSceneName);
	}
}
