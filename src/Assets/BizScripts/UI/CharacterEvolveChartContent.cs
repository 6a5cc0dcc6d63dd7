/*
 * Each time it is enabled, sets the RectTransform's left offset to 0 and its right offset to its
 * width; for example, a width of 800 gives 0 and 800.
 */
using UnityEngine;

public class CharacterEvolveChartContent : MonoBehaviour 
{
	void OnEnable()
	{
		RectTransform rectTransform = GetComponent<RectTransform>();
		Vector2 offsetMin = rectTransform.offsetMin;
		Vector2 offsetMax = rectTransform.offsetMax;

		offsetMin.x = 0;
		offsetMax.x = rectTransform.sizeDelta.x;

		rectTransform.offsetMin = offsetMin;
		rectTransform.offsetMax = offsetMax;
	}
}
