/*
 * Presentation side of GameSparksManager: shows message and yes/no dialogs through MessageDialog,
 * passing its own GameObject, and toggles the loading screen referenced by UI_Interface.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameSparksView : MonoBehaviour {
    #region II
    public GS_UIInterface UI_Interface;
	#endregion

	public void PopOutHandler(string msg, string btnTxt, Action callback = null) {
		MessageDialog.ShowMessage(msg, callback, gameObject);
	}

    public void WarningHandler(string msg, Action yesCallback = null, Action noCallback = null) {
        MessageDialog.ShowOption(msg, yesCallback, noCallback, gameObject);
    }

    #region UI
    public void ShowLoadingScreen(bool isActive) {
        UI_Interface.loadingScreen.SetActive(isActive);
    }
    #endregion
}
