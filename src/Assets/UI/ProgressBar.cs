using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar that fills its image by a normalised value (0 empty, 1 full).
/// </summary>
public class ProgressBar : MonoBehaviour
{
	/// <summary>
	/// The fill image.
	/// </summary>
	public Image fill;

	private float value;

	public float Value
	{
		get { return value; }
		set
		{
			this.value = value;
			fill.fillAmount = Mathf.Clamp01(value);
		}
	}
}
