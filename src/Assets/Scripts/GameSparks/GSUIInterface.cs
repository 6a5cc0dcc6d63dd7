/*
 * Serializable group of GameSparks UI references (main canvas, login panels, login buttons, ad
 * image, loading screen) that GameSparksView exposes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GS_UIInterface {
    public GameObject GameSparksMainUI;

    public GameObject LoginPanelNew;

    public GameObject LoginPanel;
    public Button GuestLogin;
    public Button FBLogin;

    public Button StartBtn;

    public Image AdsImg;

    public GameObject loadingScreen;
}
