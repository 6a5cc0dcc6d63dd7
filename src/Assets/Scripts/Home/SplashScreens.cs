/*
 * Plays each child of the container in order as a splash image that fades in and then out, and
 * loads TitleScene after the last one. Tween completion callbacks chain the steps: fade in, fade
 * out, hide, then advance to the next child.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashScreens : MonoBehaviour {

	[SerializeField]
	private GameObject splashScreenContainer;
	private float splashScreenDuration = 3f;

	/// <summary>
	/// Starts at -1 so the first NextSplashScreen call moves it to child 0. With no children,
	/// TitleScene loads at once.
	/// </summary>
	private int splashScreenIndex = -1;
	void Start () {
		HideAllSplashScreen();
		NextSplashScreen();
	}

	private void HideAllSplashScreen () {
		foreach (Transform splashScreen in splashScreenContainer.transform) {
			splashScreen.gameObject.SetActive(false);
		}
	}

	private void NextSplashScreen () {
		splashScreenIndex++;
		if (splashScreenContainer.transform.childCount > splashScreenIndex) {
			PlaySplashScreen(splashScreenContainer.transform.GetChild(splashScreenIndex).GetComponent<RectTransform>());
		} else {
			SceneManager.LoadScene("TitleScene");
		}
	}

	private void PlaySplashScreen (RectTransform rectTransform) {
		rectTransform.gameObject.SetActive(true);
		SetAlpha(rectTransform.GetComponent<Image>(), 0);
		
		// With the 3 second duration, each half takes 1.5 seconds. Alpha is set to 0 just before,
		// so the fade starts from invisible.
		LeanTween.alpha(rectTransform, 1f, splashScreenDuration / 2).setOnComplete(FadeOutSplashScreen, rectTransform).setEase(LeanTweenType.easeOutQuad);
	}

	private void FadeOutSplashScreen (object target) {
		RectTransform splashScreenTransform = target as RectTransform;
		LeanTween.alpha(splashScreenTransform, 0f, splashScreenDuration / 2).setOnComplete(OnCompleteSplashScreen, splashScreenTransform).setEase(LeanTweenType.easeInQuad);

	}
	private void OnCompleteSplashScreen (object target) {
		RectTransform splashScreenTransform = target as RectTransform;
		splashScreenTransform.gameObject.SetActive(false);
		NextSplashScreen();
	}

	private void SetAlpha (Image image, float alphaValue) {
		Color color = image.color;
		color.a = alphaValue;
		image.color = color;
	}


}
