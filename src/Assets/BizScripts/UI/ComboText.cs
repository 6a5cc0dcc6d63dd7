/*
 * Shows a combo caption and count such as "x5" for the given duration. Each new Show restarts the
 * hide timer, so combos in a row stay visible.
 */
using UnityEngine;

public class ComboText : MonoBehaviour 
{
	public GameObject captionText;
	public GameObject countText;
	
	void Start()
	{
		Hide();
	}

	public void Show(int combo, float duration)
	{
		captionText.SetActive(true);
		countText.SetActive(true);
		countText.GetComponent<UnityEngine.UI.Text>().text = "x" + combo;

		CancelInvoke("Hide");
		Invoke("Hide", duration);
	}

	private void Hide()
	{
		captionText.SetActive(false);
		countText.SetActive(false);
	}
}
