/*
 * Modal message and yes/no dialogs built from a Resources prefab. The static Show methods
 * instantiate the prefab under the given canvas or the object named Canvas, stretch it over the
 * parent, configure buttons and callbacks, and record the instance in a static list. A button
 * click plays the close sound, removes the instance from the list, destroys the dialog, and then
 * runs the stored callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class MessageDialog : MonoBehaviour
{
	public enum DialogType
	{
		MESSAGE,
		OPTION
	}
	public GameObject okButton, yesButton, noButton;
	public Text messageText;
	
	private Action yesCallback, noCallback;
	
	private static List<MessageDialog> instanceList = new List<MessageDialog>();
	
	public static List<MessageDialog> GetInstanceList()
	{
		// Returns a copy, so callers can iterate it while dialogs remove themselves from the
		// shared list.
		return new List<MessageDialog>(instanceList);
	}
	
	public static void ShowMessage(string message, Action ok_callback = null, GameObject canvas=null)
	{
		// For a plain message, the OK callback is stored in the no slot and yesCallback stays
		// null.
		ShowDialog (DialogType.MESSAGE, message, null, ok_callback, canvas);
	}
	
	public static void ShowOption(string message, Action yes_callback = null, Action no_callback = null, GameObject canvas=null)
	{
		ShowDialog (DialogType.OPTION, message, yes_callback, no_callback, canvas);
	}
	
    private static void ShowDialog(DialogType dialogType, string message, Action yes_callback, Action no_callback, GameObject canvas=null)
    {
        GameObject dialog = Instantiate(Resources.Load("Dialog/MessageDialog")) as GameObject;
		if(canvas != null)
        {
			dialog.transform.SetParent (canvas.transform, false);
		} else
        {
			dialog.transform.SetParent (GameObject.Find("Canvas").transform, false);
		}
		
		// Zero offsets make the dialog's rect match its anchors, which fills the parent when the
		// prefab's anchors are stretched.
		dialog.GetComponent<RectTransform> ().offsetMax = Vector2.zero;
		dialog.GetComponent<RectTransform> ().offsetMin = Vector2.zero;
		dialog.GetComponent<MessageDialog>().Show(dialogType, message, yes_callback, no_callback);
        instanceList.Add(dialog.GetComponent<MessageDialog>());
    }
    
    public void Show(DialogType dialogType, string message, Action yes_callback, Action no_callback)
    {
        messageText.text = message;
        yesCallback = yes_callback;
        noCallback = no_callback;
        
        if(dialogType == DialogType.OPTION)
        {
	        okButton.SetActive(false);
	        yesButton.SetActive(true);
	        noButton.SetActive(true);
        } else
        {
	        okButton.SetActive(true);
	        yesButton.SetActive(false);
	        noButton.SetActive(false);
        }
    }
    
    public void YesButtonClick()
    {
        DestroyAndCallback(yesCallback);
    }
    
    public void NoButtonClick()
    {
        DestroyAndCallback(noCallback);
    }
    
    private void DestroyAndCallback(Action callback)
    {
        SoundManager.Instance.PlayCloseButtonSound();
        // The instance leaves the list before the callback runs, so a callback that calls
        // GetInstanceList no longer sees this dialog.
        instanceList.Remove(this);
        Destroy(gameObject);
        if (callback != null) { callback(); }
    }
}
