/*
 * Toggles a stamina popup. While it is open, Update rewrites its text each frame with the seconds
 * left in the current regeneration cycle, or "Full" at max stamina.
 */
using UnityEngine;
using UnityEngine.UI;

public class StaminaInfo : MonoBehaviour {

	[SerializeField]
	private GameObject staminainfo;

	[SerializeField]
	private GameObject background;

	private Text remainingTimeTxt;

	private bool isToggle = false;

	void Awake()
	{
		remainingTimeTxt = staminainfo.GetComponentInChildren<Text>();
	}

	void Update()
	{
		if(isToggle)
			ValidateInfo();
	}

	void ValidateInfo()
	{
		if(UserData.Instance.Stamina < UserData.Instance.MaxStamina) {
			// Elapsed whole seconds since LastStaminaTime, taken modulo the cycle and subtracted
			// from it: with a 300 s cycle and 1000 s elapsed, 1000 % 300 = 100, giving 200
			// seconds.
			int time = GameConfig.instance.staminaRegenTime - ((int)(ServerTimeCache.UtcNow - UserData.Instance.LastStaminaTime).TotalSeconds % GameConfig.instance.staminaRegenTime);

			remainingTimeTxt.text = time.ToString() + " seconds";
		}
		else {
			remainingTimeTxt.text = "Full";
		}
	}

	public void Activate()
	{
		isToggle = !isToggle;
		staminainfo.SetActive(isToggle);
	}
}
