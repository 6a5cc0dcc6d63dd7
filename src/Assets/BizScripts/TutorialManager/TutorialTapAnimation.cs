/*
 * Makes a tap hint pulse forever, scaling up to 1.3 and down to 0.9 over 0.5s each, with each
 * tween's completion starting the other.
 */
using UnityEngine;

public class TutorialTapAnimation : MonoBehaviour 
{

	private Vector3 oriSize = new Vector3(0.9f, 0.9f, 0.9f);
	private Vector3 enlargeSize = new Vector3(1.3f ,1.3f, 1.3f);
	private float time = 0.5f;

	void Awake()
	{
		ScaleBig();
	}

	private void ScaleBig()
	{
		// Ignores time scale, so the pulse keeps running even when Time.timeScale is zero.
		LeanTween.scale(gameObject, enlargeSize, time).setOnComplete(ScaleSmall).setEase(LeanTweenType.easeInOutQuad).setIgnoreTimeScale(true);
	}

	private void ScaleSmall()
	{
		LeanTween.scale(gameObject, oriSize, time).setOnComplete(ScaleBig).setEase(LeanTweenType.easeInOutCubic).setIgnoreTimeScale(true);
	}
}
