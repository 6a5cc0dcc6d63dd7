/*
 * Lays out the world as a vertical stack of screen-high maps, one per DungeonMap, and scrolls
 * between them by moving the container whole screen heights. Start marks each dungeon node locked
 * or unlocked from DungeonManager's list and wires its battle clicks. It then opens one more map
 * and jumps to the map of the dungeon just left, or else of the latest unlock. currentMapIndex is
 * shared with ScrollMap, and InvalidateArrowButton runs after every change to it. Entering a
 * battle checks the team, spends stamina, counts monster use and saves before loading BattleScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
public class WorldMap : MonoBehaviour {
	public ScrollMap scrollMap;
	public DungeonMap[] mapList;
	public GameObject mapContainer;
	public GameObject screenBlocker;
	public Button btnArrowUp;
	public Button btnArrowDown;

	private float screenHeight;
	private int currentMapIndex;

	public void ButtonClick_Stamina0 () {
		UserData.Instance.Stamina = 0;
	}

	void Start() {
		GooglePlayServiceController.Instance.StartSession ();
		// Numbers nodes across all maps from 1, so the second map's first node continues from the
		// last node of the first map.
		int count = 1;
		List<DungeonUnlock> unlockedDungeonList = DungeonManager.GetUnlockedDungeonList();
		foreach (DungeonMap map in mapList) {
			bool isLock = true;
			foreach (DungeonNode node in map.dungeonList) {
				DungeonUnlock dungeonUnlock = unlockedDungeonList.Find(x => x.dungeonId == node.dungeonId);
				if (dungeonUnlock != null) {
					node.SetUnlock(true, dungeonUnlock.rating, count);
					// Removing the handler before adding it keeps at most one subscription of this
					// handler per node.
					node.OnClick -= OnButtonBattleClick;
					node.OnClick += OnButtonBattleClick;
					isLock = false;
				} else {
					node.SetUnlock(false, 0, count);
				}
				count++;
			}
			map.isLock = isLock;
		}
		// Unlocks only the first locked map in list order. If maps 0 and 1 have open dungeons and
		// map 2 has none, map 2 becomes reachable.
		foreach (DungeonMap map in mapList) {
			if (map.isLock) {
				map.isLock = false;
				break;
			}
		}
		screenHeight = GameObject.Find("Canvas").GetComponent<RectTransform>().sizeDelta.y;
		// Each grid cell is made one canvas height tall, which lets index times screen height
		// address a map.
		mapContainer.GetComponent<GridLayoutGroup>().cellSize = new Vector2(mapContainer.GetComponent<GridLayoutGroup>().cellSize.x, screenHeight);
		HideScreenBlocker();
		int index = 0;
		if (string.IsNullOrEmpty(GlobalData.backToDungeonId)) {
			index = GetLatestMapIndex();
		} else {
			index = GetMapIndex(GlobalData.backToDungeonId);
			GlobalData.backToDungeonId = string.Empty;
		}
		ShowMap(index);
		InitAudio();
	}

	private void Update () {
		HandleBackButton();
	}

	public void OnButtonBattleClick(string dungeonId) {
		Monster[] monsters = MonsterManager.Instance.GetActiveMonsters();
		foreach (Monster mon in monsters) {
			if (mon.MonsterType == null) {
				MessageDialog.ShowMessage("Please assign your characters in Character page before going into dungoen.", 
				                          null, 
				                          null);
				return;
			}
		}

		int cost = DungeonManager.GetDungeonData (dungeonId).staminaCost;
		// With 10 stamina and a cost of 5, the player enters with 5 left. The scene loads only
		// inside the save callback.
		if (UserData.Instance.Stamina >= cost) {
			UserData.Instance.Stamina -= cost;
			DungeonManager.SetCurrentDungeon (dungeonId);
			AddMonUseCount();
			PlayerPrefsManager.SaveModifiedData (() => {
				Application.LoadLevel ("BattleScene");
			}, true);
		} else {
			MessageDialog.ShowMessage("Insufficient stamina to enter dungeon.", null, null);
		}
	}

	public void ButtonClick_ArrowUp () {
		Vector2 targetPos = mapContainer.GetComponent<RectTransform>().anchoredPosition;
		targetPos.y = targetPos.y - screenHeight;
		screenBlocker.SetActive(true);
		// The screen blocker stays on until the 0.3 second move ends.
		LeanTween.move(mapContainer.GetComponent<RectTransform>(), targetPos, 0.3f).setOnComplete(HideScreenBlocker);
		currentMapIndex++;
		InvalidateArrowButton();
	}

	public void ButtonClickArrowDown () {
		Vector2 targetPos = mapContainer.GetComponent<RectTransform>().anchoredPosition;
		targetPos.y = targetPos.y + screenHeight;
		screenBlocker.SetActive(true);
		LeanTween.move(mapContainer.GetComponent<RectTransform>(), targetPos, 0.3f).setOnComplete(HideScreenBlocker);
		currentMapIndex--;
		InvalidateArrowButton();
	}

	private void HideScreenBlocker () {
		screenBlocker.SetActive(false);
	}

	private int GetLatestMapIndex () {

		List<DungeonUnlock> unlockedDungeonList = DungeonManager.GetUnlockedDungeonList();
		// Takes the last entry of the unlocked list as the latest dungeon. If no map holds it, the
		// index stays 0.
		string lastestDungeonId = unlockedDungeonList[unlockedDungeonList.Count - 1].dungeonId;

		int index = 0;
		bool isStop = false;
		for (int i = 0; i < mapList.Length; i ++) {
			DungeonMap map = mapList[i];
			foreach (DungeonNode node in map.dungeonList) {
				if (node.dungeonId == lastestDungeonId) {
					index = i;
					isStop = true;
					break;
				}
			}
			if (isStop) {
				break;
			}
		}

		return index;
	}

	private int GetMapIndex (string dungeonId) {
		int index = -1;
		for (int i = 0; i < mapList.Length; i ++) {
			DungeonMap map = mapList[i];
			foreach (DungeonNode node in map.dungeonList) {
				if (node.dungeonId == dungeonId) {
					index = i;
					break;
				}
			}
			if (index != -1) {
				break;
			}
		}
		// An id that is on no map falls back to the first map.
		if (index == -1) {
			index = 0;
		}
		return index;
	}

	private void ShowMap(int index) {
		currentMapIndex = index;
		// Maps sit one screen height apart, so with a height of 1366, index 2 puts the container
		// at y -2732.
		mapContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(mapContainer.GetComponent<RectTransform>().anchoredPosition.x, index * -screenHeight);
		InvalidateArrowButton();
	}

	private void InvalidateArrowButton () {
		btnArrowDown.gameObject.SetActive(currentMapIndex > 0);
		// The up arrow shows only when a next map exists and is not locked.
		btnArrowUp.gameObject.SetActive(currentMapIndex + 1 < mapList.Length && !mapList[currentMapIndex + 1].isLock);
	}

	void AddMonUseCount() {
		Monster[] monsters = MonsterManager.Instance.GetActiveMonsters();
		foreach (Monster mon in monsters) {
			mon.UseCount++;
			MonsterManager.Instance.CommitMonster(mon);
		}
	}

	void InitAudio() {
		LoadSceneSounds();
		SoundManager.Instance.PlayMainMusic();
	}
	
	private void LoadSceneSounds() {
		SoundManager.Instance.LoadAudioClipByName("Main BGM");
	}

	public int GetCurrentMapIndex () {
		return currentMapIndex;
	}

	private void HandleBackButton () {
		if (TutorialManager.TutorialProgress != (int)TutorialState.TUTORIAL_DONE) { // with tutorial
			return;
		}
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (MessageDialog.GetInstanceList().Count > 0) {
				// Keeps closing the first open dialog until none remain, so the loop ends only
				// once NoButtonClick takes that dialog out of the list.
				while(MessageDialog.GetInstanceList().Count > 0) {
					MessageDialog.GetInstanceList()[0].NoButtonClick();
				}
			} else {
				BottomPanel.GetInstance().ButtonClick_Home();
			}
		}
	}

}
