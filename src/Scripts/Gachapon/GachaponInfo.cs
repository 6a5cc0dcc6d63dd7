/*
 * Toggles a tip box and its background together; each Activate call flips both between shown and
 * hidden.
 */
using UnityEngine;

public class GachaponInfo : MonoBehaviour {

	[SerializeField]
	private GameObject tipbox;
	[SerializeField]
	private GameObject background;
	private bool isActive;

	public void Activate(){
		isActive = !isActive;
		Debug.Log (isActive);
		tipbox.SetActive (isActive);
		background.SetActive (isActive);
	}
}
