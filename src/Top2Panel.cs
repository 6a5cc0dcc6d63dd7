/*
 * Mirrors the player's level, name and exp into the header every frame. The bar is set to Exp /
 * MaxExp as a float, so 150 of 600 gives 0.25.
 */
using UnityEngine;
using UnityEngine.UI;


public class Top2Panel : MonoBehaviour 
{
    public Text txtLevel;
    public Text txtPlayerName;
    public Text txtExp;
    public ProgressBar barExp;

    void Update()
	{
		InvalidateUI();
	}

	void InvalidateUI()
	{
		txtLevel.text = UserData.Instance.Level.ToString();
		txtPlayerName.text = UserData.Instance.PlayerName;
		txtExp.text = UserData.Instance.Exp.ToString();
		barExp.Value = ((float)UserData.Instance.Exp / UserData.Instance.MaxExp);
	}
}
