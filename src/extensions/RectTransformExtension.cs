/*
 * Extension methods that change one axis of a RectTransform's anchored position and leave the
 * other axis unchanged.
 */
using UnityEngine;

namespace ExtensionMethods
{
	public static class RectTransformExtension
	{
		public static void SetAnchoredPositionX(this RectTransform rectTransform, float value)
		{
			// anchoredPosition returns a struct copy, so the copy is edited and assigned back;
			// setting .x on the property directly would not compile.
			var anchoredPosition = rectTransform.anchoredPosition;
			anchoredPosition.x = value;
			rectTransform.anchoredPosition = anchoredPosition;
		}
		
		public static void SetAnchoredPositionY(this RectTransform rectTransform, float value)
		{
			var anchoredPosition = rectTransform.anchoredPosition;
			anchoredPosition.y = value;
			rectTransform.anchoredPosition = anchoredPosition;
		}
	}
}
