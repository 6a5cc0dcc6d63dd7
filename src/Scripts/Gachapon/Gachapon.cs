/*
 * Runs the gachapon screen: each frame it shows countdowns to the next free gold and diamond draw,
 * and its buttons spend a free draw or currency on a reward. A draw picks a weighted group from
 * the config, then a random item of that group's category and rarity, replaced by a fixed item
 * during the tutorial. The result is held in shared fields that DeliverItem grants and
 * ShowResultDialog displays and clears, with a screen blocker up in between.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using ExtensionMethods;

public class Gachapon : MonoBehaviour {
	public Text txtFreeGold;
	public Text txtGoldCost;
	public Text txtFreeDiamond;
	public Text txtDiamondCost;
	public GachaponResultDialog resultDialog;
	public GameObject screenBlocker;
	public GameObject goGoldFree;
	public GameObject goGoldCost;
	public GameObject goDiamondFree;
	public GameObject goDiamondCost;

	/// <summary>
	/// Last free-draw times, loaded from player prefs in Start and compared with server UTC time.
	/// </summary>
	DateTime lastFreeGoldTime;
	DateTime lastFreeDiamondTime;

	GachaponConfig gachaponConfig;

	ItemType resultItemType;
	MonsterType resultMonType;

	void Awake() {
		GooglePlayServiceController.Instance.StartSession();
		gachaponConfig = Resources.Load<GachaponConfig>("Data/Config/GachaponConfig");
	}

	void Start() {
		txtGoldCost.text = "x " + gachaponConfig.goldCost.ToString();
		txtDiamondCost.text = "x " + gachaponConfig.diamondCost.ToString();

		lastFreeGoldTime = PlayerPrefsManager.GetGachaponFreeGoldTime();
		lastFreeDiamondTime = PlayerPrefsManager.GetGachaponFreeDiamondTime();

		resultDialog.Hide();
		screenBlocker.SetActive(false);

		InitAudio();
	}
	
	void Update() {
		// Refreshes only once server time is available, except during the tutorial.
		if(ServerTimeCache.HasInited || !TutorialManager.TutorialDone()) {
			InvalidateUI();
			HandleBackButton();
		}
	}

	void InvalidateUI() {
		DateTime currentTime = ServerTimeCache.UtcNow;
		TimeSpan countdown = currentTime - lastFreeGoldTime;
		// Past the free interval (in seconds) the free button replaces the paid one; otherwise the
		// remaining time is shown, e.g. interval 3600 with 600 s elapsed shows 0H 50M 0S.
		if(countdown.TotalSeconds >= gachaponConfig.freeGoldInterval) {
			txtFreeGold.text = "0H 0M 0S";
			goGoldFree.SetActive(true);
			goGoldCost.SetActive(false);
		}
		else {
			txtFreeGold.text = FormatDuration(gachaponConfig.freeGoldInterval - (int)countdown.TotalSeconds);
			goGoldFree.SetActive(false);
			goGoldCost.SetActive(true);
		}

		countdown = currentTime - lastFreeDiamondTime;
		if(countdown.TotalSeconds >= gachaponConfig.freeDiamondInterval) {
			txtFreeDiamond.text = "0H 0M 0S";
			goDiamondFree.SetActive(true);
			goDiamondCost.SetActive(false);
		}
		else {
			txtFreeDiamond.text = FormatDuration(gachaponConfig.freeDiamondInterval - (int)countdown.TotalSeconds);
			goDiamondFree.SetActive(false);
			goDiamondCost.SetActive(true);
		}
	}

	/// <summary>
	/// Hours have no cap: 3725 gives 5 s, then 62 min gives 2 m and 1 h, so "1H 2M 5S".
	/// </summary>
	string FormatDuration(int duration) {
		int s = duration % 60;
		duration /= 60;
		int m = duration % 60;
		duration /= 60;
		int h = duration;

		return h.ToString() + "H " + m.ToString() + "M " + s.ToString() + "S";
	}


	public void ButtonClick_GachaponGold() {
		DateTime currentTime = ServerTimeCache.UtcNow;
		// A free draw takes precedence over paying; its time goes to the field for the countdown
		// and to player prefs to survive restarts.
		if((currentTime - lastFreeGoldTime).TotalSeconds >= gachaponConfig.freeGoldInterval) {
			lastFreeGoldTime = currentTime;
			PlayerPrefsManager.SetGachaponFreeGoldTime(currentTime);
			PlayGachapon(gachaponConfig.goldItemChance);
		}
		else if(UserData.Instance.Gold >= gachaponConfig.goldCost) {
			UserData.Instance.Gold -= gachaponConfig.goldCost;
			PlayGachapon(gachaponConfig.goldItemChance);
		}
		else {
			MessageDialog.ShowMessage("Insufficient gold.", null, null);
		}
	}

	public void ButtonClick_GachaponDiamond() {
		DateTime currentTime = ServerTimeCache.UtcNow;
		if((currentTime - lastFreeDiamondTime).TotalSeconds >= gachaponConfig.freeDiamondInterval) {
			lastFreeDiamondTime = currentTime;
			PlayerPrefsManager.SetGachaponFreeDiamondTime(currentTime);
			PlayGachapon(gachaponConfig.diamondItemChance);
		}
		else if(UserData.Instance.Diamond >= gachaponConfig.diamondCost) {
			UserData.Instance.Diamond -= gachaponConfig.diamondCost;
			PlayGachapon(gachaponConfig.diamondItemChance);
		}
		else {
			MessageDialog.ShowMessage("Insufficient diamond.", null, null);
		}
	}

	void PlayGachapon(GachaponChance[] chanceList) {
		GachaponChance itemGroup = GetRandomGroupByChance(chanceList);
		ItemType itemType = null;
		if(itemGroup != null) {
			itemType = GetRandomItemFromGroup(itemGroup);
		}

		// Tutorial override
		if(!TutorialManager.TutorialDone()) {
			itemType = GetTutorialItem();
		}

		MonsterType monType = null;
		// Only eggs get a monster; otherwise resultMonType stays null.
		if(itemType.category == ItemCategory.MON_EGG) {
			monType = GetRandomTier0MonsterType();
		}

		resultItemType = itemType;
		resultMonType = monType;

		SoundManager.Instance.PlayGachaponTriggerSound();
		screenBlocker.SetActive(true);
		// The reward is granted before saving, so the save holds it; outside the tutorial the
		// dialog waits for the save callback, during it a fixed 0.5 s delay.
		DeliverItem();

		if (TutorialManager.TutorialDone()) {
			PlayerPrefsManager.SaveModifiedData(ShowResultDialog, true);
		} else {
			Invoke("ShowResultDialog", 0.5f);
		}
	}

	/// <summary>
	/// Picks the first group whose running total of chances exceeds a random value from 0 to 1:
	/// with 0.5, 0.3, 0.2 and a value of 0.6, totals 0.5 then 0.8 select the second. A total
	/// reaching 1 always selects; if the chances sum below 1 and the value lands past them, null is
	/// returned.
	/// </summary>
	GachaponChance GetRandomGroupByChance(GachaponChance[] chanceList) {
		float target = UnityEngine.Random.value;
		float total = 0f;
		GachaponChance ret = null;
		foreach(GachaponChance c in chanceList) {
			total += c.chance;
			if(total >= 1 || target < total) {
				ret = c;
				break;
			}
		}

		if(ret == null) {
			Debug.LogError("Gachapon chance list may not sum to 1.");
		}
		return ret;
	}

	/// <summary>
	/// Uniform pick among database items of the group's category and rarity, or null when none
	/// match.
	/// </summary>
	ItemType GetRandomItemFromGroup(GachaponChance itemGroup) {
		ItemType[] available = ItemDatabase.GetItemTypeListByFilter(itemGroup.itemCategory, itemGroup.rarity);

		ItemType ret = null;
		if(available.Length > 0) {
			ret = 	available[UnityEngine.Random.Range(0, available.Length)];
		}

		return ret;
	}

	/// <summary>
	/// Maps the tutorial's favourite element to a fixed item id, defaulting to the Fire one, and
	/// logs an error if the database lacks it.
	/// </summary>
	ItemType GetTutorialItem() {
		string itemId = string.Empty;
		switch (TutorialManager.favouriteElement) {
			case Element.Fire:
				itemId = "es0101";
				break;
			case Element.Air:
				itemId = "es0102";
				break;
			case Element.Earth:
				itemId = "es0103";
				break;
			case Element.Water:
				itemId = "es0104";
				break;
			default:
				itemId = "es0101";
				break;
		}

		ItemType ret = ItemDatabase.GetItemType(itemId);

		if(ret == null) {
			Debug.LogError("Tutorial: Evolve material Id not found.");
		}

		return ret;
	}

	MonsterType GetRandomTier0MonsterType() {
		MonsterType[] monTypeList = MonsterDatabase.GetMonsterTypesByTier(0);

		return monTypeList[UnityEngine.Random.Range(0, monTypeList.Length)];
	}

	/// <summary>
	/// Eggs deliver the monster drawn in PlayGachapon, food packs add their fixed amount; unlisted
	/// categories grant nothing.
	/// </summary>
	void DeliverItem() {
		switch(resultItemType.category) {
		case ItemCategory.MATERIAL:
			DeliverBagItem(resultItemType);
			break;

		case ItemCategory.ARTIFACT:
			DeliverBagItem(resultItemType);
			break;

		case ItemCategory.MON_EGG:
			DeliverMonster(resultMonType);
			break;

		case ItemCategory.FOOD_PACK_1:
		case ItemCategory.FOOD_PACK_2:
		case ItemCategory.FOOD_PACK_3:
			DeliverFood(ItemManager.GetFoodPackAmount(resultItemType.category));
			break;
		}
	}

	void DeliverBagItem(ItemType itemType) {
		ItemManager.AddItem(itemType, 1);
	}

	void DeliverMonster(MonsterType monType) {
		MonsterManager.Instance.AddMonster(monType.typeId);
	}

	void DeliverFood(int amount) {
		UserData.Instance.Food += amount;
	}

	/// <summary>
	/// Called by the save callback or by Invoke with its name as a string, so renaming it breaks
	/// the tutorial path.
	/// </summary>
	void ShowResultDialog() {
		if(resultItemType == null) {
			Debug.LogError("Gachapon get item = null");
		} else {
			resultDialog.Show(resultItemType, resultMonType);
		}

		screenBlocker.SetActive(false);
		resultItemType = null;
		resultMonType = null;
	}

	void InitAudio() {
		LoadSceneSounds();
		SoundManager.Instance.PlayStoreMusic();
	}

	void LoadSceneSounds() {
		SoundManager.Instance.LoadAudioClipByName("Gachapon BGM");
		SoundManager.Instance.LoadAudioClipByName("Gachapon Button");
		SoundManager.Instance.LoadAudioClipByName("General Button");
	}

	/// <summary>
	/// Only after the tutorial, Escape closes message dialogs first, else the result dialog, else
	/// goes home.
	/// </summary>
	void HandleBackButton() {
		if(TutorialManager.TutorialProgress != (int)TutorialState.TUTORIAL_DONE) {
			return;
		}

		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(MessageDialog.GetInstanceList().Count > 0) {
				// Answers No on the first dialog until the list is empty, so each call must take
				// its dialog out of the list.
				while(MessageDialog.GetInstanceList().Count > 0) {
					MessageDialog.GetInstanceList()[0].NoButtonClick();
				}
			}
			else if(resultDialog.gameObject.activeSelf) {
				resultDialog.ButtonClick_Close();
			}
			else {
				BottomPanel.GetInstance().ButtonClick_Home();
			}
		}
	}
}
