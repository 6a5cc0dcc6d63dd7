/*
 * Stores the target scene name in a static field, then asynchronously loads LoadingScene instead.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class LoadSceneManager
{
    public static string loadSceneName;
    
    public static void LoadScene(string sceneName)
    {
        loadSceneName = sceneName;
        SceneManager.LoadSceneAsync("LoadingScene");
    }
}
