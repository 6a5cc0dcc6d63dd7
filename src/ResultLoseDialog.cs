/*
 * Shows a battle result panel that has no time or tap figures. ShowResult fills the labels from
 * UserData and the BattleResultData, spawns one cell per merged item, credits every reward to
 * UserData and saves. After 0.5 s, PlayExpTween sets isPlayExpTween so FixedUpdate moves the exp
 * bar from the old total to the new one, then reveals okButton. The buttons reload the battle or
 * go back to the world map.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;


public class ResultLoseDialog : MonoBehaviour {

	public Text textLevel;
	public Text textExp;
	public Text textGoldEarned;
	public Text textFoodEarned;
	public Text textTimeSpent;
	public Text textTapCount;
	public Image imageAvatar;

	//items
	public Transform transformItemContainer;
	public GameObject itemTemplate;

	//progressbar
	public Image expBar;

	//buttons
	public GameObject playAgainButton;
	public GameObject closeButton;
	//after filling exp bar
	public GameObject okButton;

	public Text txtPlayerName;
	public Text txtItemCount;

	/// <summary>
	/// Local copies of level, exp and cap that the exp animation advances. UserData itself is
	/// changed only once, in ShowResult.
	/// </summary>
	private int maxExp;
	private double currentExp;
	private double expEarned;
	private double expPerSecond;
	private int playerLevel;
	private bool isPlayExpTween;

	public void ButtonClick_PlayAgain()
	{
		SoundManager.Instance.PlaySideButtonSound();
		Application.LoadLevel("BattleScene");
	}

	public void ButtonClick_Back()
	{
		SoundManager.Instance.PlaySideButtonSound();
		// Stored before the scene load, so the value is already set when WorldMap loads.
		GlobalData.backToDungeonId = DungeonManager.GetCurrentDungeonData().dungeonId;
		Application.LoadLevel("WorldMap");
	}

	void Awake()
	{
		// Detaches the template from its parent; the clones are later parented under
		// transformItemContainer. Passing false keeps its local transform values.
		itemTemplate.transform.SetParent(null,false);
		okButton.SetActive(false);
	}

	public void ShowResult(BattleResultData result)
	{
		playerLevel = UserData.Instance.Level;
		currentExp = UserData.Instance.Exp;
		maxExp = UserData.Instance.MaxExp;
		
		if (UserData.Instance.AvatarId != "fb0000") {
			imageAvatar.sprite = Resources.Load<Sprite>(AvatarDatabase.Instance.GetAvatarData(UserData.Instance.AvatarId).imagePath);
		}
		else { 
			imageAvatar.sprite = GameSparksManager.Instance.GetMyFBPicture();
		}
		textLevel.text = playerLevel.ToString();
		textExp.text = currentExp.ToString();
		textGoldEarned.text = result.goldEarned.ToString();
		textFoodEarned.text = result.foodEarned.ToString();
		textTimeSpent.text = "-- : -- : --";
		textTapCount.text = "-";

		// The cast to float comes before the division, so 50 exp of a 200 cap gives a fill of
		// 0.25.
		expBar.fillAmount = (float)currentExp/maxExp;

		txtPlayerName.text = UserData.Instance.PlayerName;

		List<Item> items = RemoveDuplicateItems(result.items);
		int itemCount = 0;
		foreach(Item item in items)
		{
			GameObject go = Instantiate(itemTemplate);
			go.GetComponent<ItemGameObject>().Init(ResourcesManager.GetSprite(item.itemType.path), item.amount);
			go.transform.SetParent(transformItemContainer,false);
			if (item.itemType.category==ItemCategory.DIAMOND)
				UserData.Instance.Diamond += item.amount;
			else
				ItemManager.AddItem(item.itemType, item.amount);

			// Counts units, not kinds: two entries of 3 and 2 show 5.
			itemCount += item.amount;
		}
		txtItemCount.text = itemCount.ToString();

		expEarned = result.expEarned;
		// Rewards are credited in full here, before the animation runs, and saved on the next
		// call. Only the displayed numbers lag behind.
		UserData.Instance.Exp += result.expEarned;
		UserData.Instance.Gold += result.goldEarned;
		UserData.Instance.Food += result.foodEarned;
		UserData.Instance.TapCount += result.tapCount;
		PlayerPrefsManager.SaveModifiedData();

		// Up to 240 exp fills at 120 per second, so 60 exp takes 0.5 s. Above that the rate is
		// half the total, so 600 exp runs at 300 per second and always takes 2 s.
		if (expEarned <= 240)
			expPerSecond = 120.0f;
		else
			expPerSecond = expEarned/2.0f;
		
		Invoke("PlayExpTween", 0.5f);

		if (result.isWin){
			SoundManager.Instance.LoadAudioClipByName("Battle Win");
			SoundManager.Instance.PlayWinMusic();
		}
		else{
			SoundManager.Instance.LoadAudioClipByName("Battle Lose");
			SoundManager.Instance.PlayLoseMusic();
		}
		
	}

	void FixedUpdate()
	{
		if (isPlayExpTween)
		{
			if (expEarned > 0)
			{
				// Inside FixedUpdate, Time.deltaTime gives the fixed step. The last step is
				// clamped to what remains, so expEarned lands exactly on 0.
				double expStep = expPerSecond * Time.deltaTime;
				
				if (expEarned-expStep<0)
					expStep = expEarned;

				expEarned -= expStep;
				currentExp += expStep;

				// At most one level is gained per step, and exp above the cap carries over: 190 +
				// 30 against a cap of 200 gives one more level and 20 exp.
				if (currentExp >= maxExp) 
				{
					playerLevel++;
					currentExp -= maxExp;
					maxExp = LevelManager.GetPlayerMaxExp(playerLevel);
				}
			}
			else
			{
				// Runs on the step after expEarned reaches 0. The labels below still refresh once
				// more.
				isPlayExpTween = false;
				OnCompleteUpdateExp();
			}

			textExp.text = currentExp.ToString("0");
			expBar.fillAmount = (float)currentExp/maxExp;
			textLevel.text = playerLevel.ToString();
		}
	}

	void PlayExpTween()
	{
		isPlayExpTween = true;
	}

	void OnCompleteUpdateExp()
	{
		okButton.SetActive(true);
	}

	/// <summary>
	/// Merges entries whose itemType is equal under ==, summing amounts into new Item instances
	/// built from typeId, in order of first appearance. A×2, B×1, A×3 becomes A×5, B×1. An empty
	/// list returns an empty list.
	/// </summary>
	List<Item> RemoveDuplicateItems(List<Item> items)
	{
		List<Item> mergedItems = new List<Item>();
		foreach(Item item in items) {
			if (mergedItems.Exists(r => r.itemType == item.itemType)) {
				mergedItems.Find(r => r.itemType == item.itemType).amount += item.amount;
			}
			else {
				mergedItems.Add(new Item(item.typeId, item.amount));
			}
		}
		return mergedItems;
	}

	private string FormatTime(float time)
	{
		// Truncates the fraction, then splits it into h:m:s: 3725.4 gives "01 : 02 : 05".
		int seconds = (int)time % 60;
		time /= 60;
		int minutes = (int)time % 60;
		time /= 60;
		int hours = (int)time;
		return hours.ToString("00") + " : "  + minutes.ToString("00") + " : "  + seconds.ToString("00");
	}
}
