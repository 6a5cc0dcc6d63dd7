/*
 * Holds the IDs and dismiss callback for one message entry, and formats how long ago a message
 * arrived and how long it has left.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MessageBoxView : MonoBehaviour {

	public Image displayPic;
	public Text indexNumber;
	public Text messageText;
	public Text messageTimeStamp;
	private string messageID;
	private Action onDismissCallback;
	public Button dismissButton;
	private string requestID;
	private string senderID;
	#region Properties

	public string MessageID {
		get {
			return this.messageID;
		}
		set {
			messageID = value;
		}
	}

	public string RequestID{
		get {
			return this.requestID;
		}
		set {
			requestID = value;
		}
	}

	#endregion

	public void DissmissMessage(Action onDismiss = null)
	{		
		// Removing before adding means passing the same delegate again leaves one copy in the
		// list; a null argument changes nothing.
		onDismissCallback -= onDismiss;
		onDismissCallback += onDismiss;
	}

	public void DismissOnClick()
	{
		if(onDismissCallback != null)
			onDismissCallback();
	}

	/// <summary>
	/// start and end are compared with DateTime.UtcNow, so both must be UTC. Each part uses its
	/// largest nonzero unit: a message created 1 day 3 h ago and ending in 5 h 10 min gives "1 Days
	/// 3 Hrs ago (5 Hrs remaining)". Once end has passed, Days and Hours are zero or negative, so
	/// the minutes branch is used.
	/// </summary>
	public string GetMailExpiryTime(DateTime start, DateTime end)
	{	
		DateTime currentTime = DateTime.UtcNow;							 
		TimeSpan mailCurrentDuration =  currentTime - start;
		TimeSpan mailExpiryDuration = end - currentTime;
		
		string mailCurrent = string.Empty;
		if (mailCurrentDuration.Days > 0)
		{
			mailCurrent = string.Format("{0} Days {1} Hrs ago", mailCurrentDuration.Days, mailCurrentDuration.Hours);
		}
		else if (mailCurrentDuration.Hours > 0) 
		{
			mailCurrent = string.Format("{0} Hrs {1} Mins ago", mailCurrentDuration.Hours, mailCurrentDuration.Minutes);
		}
		else  
		{
			mailCurrent = string.Format("{0} Mins ago", mailCurrentDuration.Minutes);
		}
		
		string mailExpiryText = string.Empty;
		if (mailExpiryDuration.Days > 0)
		{
			mailExpiryText = string.Format("{0} Days remaining", mailExpiryDuration.Days);
		}
		else if (mailExpiryDuration.Hours > 0) 
		{
			mailExpiryText = string.Format("{0} Hrs remaining", mailExpiryDuration.Hours);
		}
		else 
		{
			mailExpiryText = string.Format("{0} Mins remaining", mailExpiryDuration.Minutes);
		}
		
		return string.Format("{0} ({1})", mailCurrent, mailExpiryText);
	}

	#region Properties
	public string SenderID {
		get {
			return senderID;
		}
		set {
			senderID = value;
		}
	}
	#endregion
}
