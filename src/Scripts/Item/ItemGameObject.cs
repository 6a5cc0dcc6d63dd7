/*
 * Shows an item sprite with an "x" count, fitting the sprite into the image's box.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemGameObject : MonoBehaviour {

	public Image imageItem;
	public Text textCount;

	public void Init(Sprite image, int count) {
		imageItem.sprite = image;
		textCount.text = "x" + count;
		RectTransform rt = imageItem.rectTransform;

		// Sets the image to the sprite's size and scales by the smaller box-to-sprite ratio: box
		// 100x100 and sprite 200x50 give ratios 0.5 and 2, so 0.5 and 100x25 on screen.
		float ratio, x, y;
		x = rt.sizeDelta.x / image.rect.width;
		y = rt.sizeDelta.y / image.rect.height;
		ratio = x < y ? x : y;

		rt.localScale = new Vector3(ratio, ratio, 1.0f);
		rt.sizeDelta = new Vector2(image.rect.width, image.rect.height);
	}
}
