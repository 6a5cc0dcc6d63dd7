/*
 * Refreshes the gold, diamond, stamina (current/max) and food labels from UserData every frame,
 * but only once ServerTimeCache has initialised or while the tutorial is not done.
 */
using UnityEngine;
using UnityEngine.UI;


public class Top1Panel : MonoBehaviour 
{
    public Text txtGold;
    public Text txtDiamond;
    public Text txtStamina;
    public Text txtFood;

    void Update()
	{
		if(ServerTimeCache.HasInited || !TutorialManager.TutorialDone()) {
			InvalidateUI();
		}
	}

	void InvalidateUI()
	{
		txtGold.text = UserData.Instance.Gold.ToString();
		txtDiamond.text = UserData.Instance.Diamond.ToString();
		txtStamina.text = UserData.Instance.Stamina.ToString() + "/" + UserData.Instance.MaxStamina.ToString();
		txtFood.text = UserData.Instance.Food.ToString();
	}
}
