/*
 * Message box that lets callers register actions for accepting or declining a friend request and
 * for accepting a gift, then runs those actions when the matching click handler is invoked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FriendMessageBoxView : MessageBoxView
{
    public Button accept;

    #region Friend Request

    Action onAcceptCallback;
    Action onDeclineCallback;
    public void AcceptFriendRequest(Action onAccept = null)
    {
        // Removing the delegate before adding it keeps it from being registered twice when this is
        // called repeatedly; a null argument leaves the list unchanged.
        this.onAcceptCallback -= onAccept;
        this.onAcceptCallback += onAccept;
    }
    public void DeclineFriendRequest(Action onDecline = null)
    {
        this.onDeclineCallback -= onDecline;
        this.onDeclineCallback += onDecline;
    }
    public void AcceptFriendRequestOnClick()
    {
        // With no registered actions, a click does nothing.
        if (this.onAcceptCallback != null)
            this.onAcceptCallback();
    }
    public void DeclineFriendRequestOnClick()
    {
        if (this.onDeclineCallback != null)
            this.onDeclineCallback();
    }
    #endregion


    #region Accept Gift
    Action onAcceptGiftCallback;
    public GameObject senderInfoObj;//holds sender info, friend name, avatar, level etc.
    public GameObject senderText;//thank you message
    public void AcceptGift(Action onAcceptGift = null)
    {
        this.onAcceptGiftCallback -= onAcceptGift;
        this.onAcceptGiftCallback += onAcceptGift;
    }
    public void AcceptGiftOnClick()
    {
        if (this.onAcceptGiftCallback != null)
            this.onAcceptGiftCallback();
    }
    #endregion

}
