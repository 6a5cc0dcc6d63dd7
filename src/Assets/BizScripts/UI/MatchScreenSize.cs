/*
 * Copies the size of the object named "Canvas" onto this RectTransform once at start; later canvas
 * resizes are not followed.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class MatchScreenSize : MonoBehaviour {

	void Start () 
	{
		RectTransform canvasRectTransform =  GameObject.Find("Canvas").GetComponent<RectTransform>();
		this.GetComponent<RectTransform>().sizeDelta = canvasRectTransform.sizeDelta;
	}
}
