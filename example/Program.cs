// The start: does the engine's part for the title screen, as its scene would hold it, then plays
// a guest login on a new device and prints where the game goes and the new player's state.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		Host.Reset("TitleScene");
		Host.SceneLoaded += scene => Console.WriteLine("Scene loaded: " + scene);

		var title = new GameObject("TitleScene");
		// The object stays inactive while its fields are filled in. Unity runs the script's Awake
		// and OnEnable only when the object is switched on, so those methods find the page, the
		// canvas and the button already set.
		title.SetActive(false);
		TitleScene script = title.AddComponent<TitleScene>();
		script.loadingPage = new GameObject("LoadingPage");
		script.canvas = new GameObject("Canvas", typeof(RectTransform)).GetComponent<RectTransform>();
		script.canvas.sizeDelta = new Vector2(768, 1366);
		script.startButton = new GameObject("StartButton", typeof(RectTransform)).GetComponent<RectTransform>();
		title.SetActive(true);
		Host.RunFrames(2);

		GS_UIInterface ui = GameSparksManager.Instance.GetComponent<GameSparksView>().UI_Interface;
		Console.WriteLine("Title screen: login panel for a new device shown: " + ui.LoginPanelNew.activeInHierarchy);

		Console.WriteLine("Tap: Guest");
		Host.Click(ui.GuestLogin.gameObject);
		Host.RunFrames(1);

		MessageDialog dialog = MessageDialog.GetInstanceList().Last();
		Console.WriteLine("Dialog: " + dialog.messageText.text);
		Console.WriteLine("Tap: OK");
		Host.Click(dialog.okButton);
		Host.RunFrames(2);

		Console.WriteLine("Scene now: " + Application.loadedLevelName);
		UserData user = UserData.Instance;
		Console.WriteLine("Player: " + user.PlayerName + ", level " + user.Level + ", gold " + user.Gold + ", diamonds " + user.Diamond + ", food " + user.Food);
		foreach (Monster monster in MonsterManager.Instance.GetMonsterList())
		{
			Console.WriteLine("Monster " + monster.MonsterId + ": " + monster.MonsterName + " (" + monster.TypeId + "), level " + monster.Level);
		}
	}
}
