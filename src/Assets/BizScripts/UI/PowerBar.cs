/*
 * Fills two matching progress bars with one value and shows the element icon and the power level.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerBar : MonoBehaviour {
	public Text txtLevel;
	public GameObject goLevel;
	public GameObject goGrow;
	public GameObject goIcon;
	public Image imgElement;
	public ProgressBar barLeft;
	public ProgressBar barRight;

	public void SetBar(float barValue, Sprite elementIcon, int powerLevel, bool isActive)
	{
		barLeft.Value = barRight.Value = barValue;
		imgElement.sprite = elementIcon;
		txtLevel.text = powerLevel.ToString();
		// The glow and icon appear only when isActive is true.
		goGrow.SetActive(isActive);
		goIcon.SetActive(isActive);

		// The level label is hidden when powerLevel is 0 or below.
		goLevel.SetActive(powerLevel > 0);
		txtLevel.gameObject.SetActive(powerLevel > 0);
	}
}
