/*
 * Pulses the attached Animator's isPlay flag on for a tenth of a second each time Play is called.
 */
using UnityEngine;

/// <summary>
/// defend particle
/// </summary>
[RequireComponent(typeof(Animator))]
public class AntiElementAnim : MonoBehaviour
{
	private Animator anim;
	
	void Awake ()
	{
		anim = GetComponent<Animator> ();
	}
	
	public void Play ()
	{
		anim.SetBool ("isPlay", true);
		
		// Cancelling first restarts the 0.1 s timer, so rapid repeated calls keep the flag raised.
		CancelInvoke ("PlayIdle");
		Invoke ("PlayIdle", 0.1f);
	}
	
	void PlayIdle ()
	{
		anim.SetBool ("isPlay", false);
	}
}
