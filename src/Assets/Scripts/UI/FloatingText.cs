/*
 * Spawns an active copy of the template under this object with the given text, colour and font
 * size, then a coroutine raises it from the given position over duration seconds and destroys it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a text that rises and then goes.
/// </summary>
public class FloatingText : MonoBehaviour
{
	/// <summary>
	/// The text copied for each message.
	/// </summary>
	public Text template;

	public void ShowText(string text, Vector2 position, Color color, bool highlight, int size, float duration, float distance)
	{
		Text label = Instantiate(template.gameObject).GetComponent<Text>();
		label.transform.SetParent(transform, false);
		label.gameObject.SetActive(true);
		label.text = text;
		label.color = color;
		label.fontSize = size;
		StartCoroutine(Rise(label.GetComponent<RectTransform>(), position, duration, distance));
	}

	IEnumerator Rise(RectTransform label, Vector2 position, float duration, float distance)
	{
		float time = 0;
		while (time < duration)
		{
			// The rise is linear: with distance 50 and duration 1, the label sits 25 units above
			// position at time 0.5.
			label.anchoredPosition = position + new Vector2(0, distance * time / duration);
			yield return null;
			time += Time.deltaTime;
		}
		Destroy(label.gameObject);
	}
}
