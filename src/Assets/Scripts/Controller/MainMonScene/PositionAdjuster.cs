using UnityEngine;

public enum Orientation { Horizontal, Vertical }

/// <summary>
/// Places its object along one axis between the positions meant for a 4:3 and a 16:9 screen,
/// by the screen's ratio at a fixed side length.
/// </summary>
public class PositionAdjuster : MonoBehaviour
{
	public Orientation orientation;
	public float pos_4_3;
	public float pos_16_9;
	public float fixedSideLength;

	void Start()
	{
		float otherSide = fixedSideLength * Screen.height / Screen.width;
		float t = Mathf.InverseLerp(fixedSideLength * 4f / 3f, fixedSideLength * 16f / 9f, otherSide);
		float pos = Mathf.Lerp(pos_4_3, pos_16_9, t);

		RectTransform rect = GetComponent<RectTransform>();
		rect.anchoredPosition = orientation == Orientation.Vertical
			? new Vector2(rect.anchoredPosition.x, pos)
			: new Vector2(pos, rect.anchoredPosition.y);
	}
}
