/*
 * Dialog whose close button runs OnClose with a sound only when a handler is set; Show toggles the
 * object.
 */
using UnityEngine;

public class GenericDialog : MonoBehaviour 
{

	public System.Action OnClose;

	public void ButtonClick_Close()
	{
		if (OnClose != null)
		{
			SoundManager.Instance.PlaySideButtonSound();
			OnClose();
		}
	}

	public void Show(bool value)
	{
		gameObject.SetActive(value);
	}
}
