/*
 * Popup that shows an inventory item's details and lets the player sell some of it for gold.
 * InitInfo fills the info page and wires its buttons, and the sell button opens InitSell. On that
 * page, plus and minus step a sell count bounded by the owned quantity while a gold total is kept
 * alongside. Confirming adds the gold, deducts the items, saves, then closes through
 * OnInfoCloseBtn, which also fires the callbacks added by AddCloseButton. Update polls the Escape
 * key to back out one page at a time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemInfo : MonoBehaviour {
	
	// Info
	[SerializeField]
	private GameObject dimBackground;
	[SerializeField]
	private GameObject infoObj;
	[SerializeField]
	private GameObject sellObj;
	[SerializeField]
	private Image info_myImg;
	[SerializeField]
	private Image info_myRarityColor;
	[SerializeField]
	private Transform info_myRarityStar;
	[SerializeField]
	private Text info_myRarity;
	[SerializeField]
	private Text info_myName;
	[SerializeField]
	private Text info_myIntro;
	[SerializeField]
	private Button info_sellBtn;
	[SerializeField]
	private Button info_closeBtn;

	// Sell Screen
	[SerializeField]
	private Image sell_myImg;
	[SerializeField]
	private Image sell_myRarity;
	[SerializeField]
	private Text sell_myName;
	[SerializeField]
	private Text sell_quantity;
	[SerializeField]
	private Text sell_sellAmount;
	[SerializeField]
	private Text sell_goldEarn;
	[SerializeField]
	private Button sell_minusBtn;
	[SerializeField]
	private Button sell_addBtn;
	[SerializeField]
	private Button sell_confirmBtn;
	[SerializeField]
	private Button sell_closeBtn;
	private ItemType itemType;
	/// <summary>
	/// Multicast callback invoked each time the info popup closes; it is filled only through
	/// AddCloseButton.
	/// </summary>
	private Action OnClose;

	/// <summary>
	/// Quantity owned, shown on the sell page and used as the upper bound of sellAmount.
	/// </summary>
	private int quantity;
	private int sellAmount;
	/// <summary>
	/// Running total that ChangeAmount keeps equal to sellAmount times itemType.sellValue.
	/// </summary>
	private int goldEarn;

	void Update() {
		HandleBackButton ();
	}

	public void InitInfo(ItemType _itemType, int _quantity) {
		itemType = _itemType;
		quantity = _quantity;

		dimBackground.SetActive (true);
		infoObj.SetActive (true);
		sellObj.SetActive (false);

		HideStar ();
		// Listeners are cleared because InitInfo runs for every item opened; without this, each
		// call would add another handler to the same buttons.
		info_closeBtn.onClick.RemoveAllListeners ();
		info_sellBtn.onClick.RemoveAllListeners ();

		// Set default artifact info
		if (itemType != null) {
			// A null item type is allowed: the else branch blanks every field and hides the sell
			// button, so InitSell, which reads itemType without a check, is only reachable with an
			// item.
			info_myImg.gameObject.SetActive (true);
			info_myImg.sprite = Resources.Load<Sprite> (itemType.path);
			info_myImg.color = new Color (info_myImg.color.r, info_myImg.color.g, info_myImg.color.b, 255);

			if (_itemType.category == ItemCategory.ARTIFACT) {
				info_myRarityColor.color = RarityHelper.GetRarityColor (itemType.rarity);
				// ShowStar turns on children up to and including this index, so a rarity whose
				// integer value is 2 shows three stars.
				ShowStar ((int)itemType.rarity);
				info_myRarity.text = itemType.rarity.ToString ();
				info_myRarity.color = RarityHelper.GetRarityColor (itemType.rarity);
			} else {
				// Non-artifacts get a fixed frame color and no rarity text, and stay starless
				// because HideStar already turned every star off.
				info_myRarityColor.color = new Color32(66,54,22,255);
				info_myRarity.text = string.Empty;
			}

			info_myName.text = itemType.name;
			info_myIntro.text = itemType.description;

			// open sell page
			info_sellBtn.gameObject.SetActive(true);
			info_sellBtn.onClick.AddListener(() => { OnSellBtn();});
		} 
		else {
			info_myImg.gameObject.SetActive (false);
			info_myRarityColor.color = new Color32(66,54,22,255);
			info_myRarity.text = string.Empty;
			info_myName.text = string.Empty;
			info_myIntro.text = string.Empty;
			info_sellBtn.gameObject.SetActive(false);
		}

		info_closeBtn.onClick.AddListener (() => {
			OnInfoCloseBtn ();
		});
	}

	private void HideStar() {
		foreach (Transform child in info_myRarityStar) {
			child.gameObject.SetActive (false);
		}
	}

	private void ShowStar(int _value) {
		int i = 0;
		foreach (Transform child in info_myRarityStar) {
			// Stars past the value keep the state HideStar gave them, which is why InitInfo calls
			// HideStar first.
			if(i <= _value) {
				child.gameObject.SetActive(true);
			}
			i++;
		}
	}

	private void OnSellBtn() {
		SoundManager.Instance.PlaySideButtonSound ();
		InitSell ();
	}

	private void OnInfoCloseBtn() {
		SoundManager.Instance.PlayCloseButtonSound ();
		// Fires before the panels are hidden; the inventory manager registers a callback here that
		// rebuilds its current tab.
		OnClose ();
		dimBackground.SetActive (false);
		infoObj.SetActive (false);
		sellObj.SetActive (false);
		info_myImg.sprite = null;
		// Clearing the sprite and zeroing alpha leaves the image blank; InitInfo and InitSell
		// restore the alpha when they load a sprite.
		info_myImg.color = new Color (info_myImg.color.r, info_myImg.color.g, info_myImg.color.b, 0);
	}

	#region Sell

	public void InitSell() {
		infoObj.SetActive (false);
		sellObj.SetActive (true);

		// Set my item
		sell_myImg.sprite = Resources.Load<Sprite> (itemType.path);
		sell_myImg.color = new Color (sell_myImg.color.r, sell_myImg.color.g, sell_myImg.color.b, 255);
		sell_myRarity.color = RarityHelper.GetRarityColor (itemType.rarity);
		sell_myName.text = itemType.name;

		// Each visit to the sell page starts from zero items and zero gold, whatever was chosen
		// before.
		sellAmount = 0;
		goldEarn = 0;

		UpdateInfo ();

		// Add button listener
		sell_minusBtn.onClick.RemoveAllListeners ();
		sell_minusBtn.onClick.AddListener (() => {
			ChangeAmount (false);
		});

		sell_addBtn.onClick.RemoveAllListeners ();
		sell_addBtn.onClick.AddListener (() => {
			ChangeAmount (true);
		});

		sell_confirmBtn.onClick.RemoveAllListeners ();
		sell_confirmBtn.onClick.AddListener (OnConfirmBtn);

		sell_closeBtn.onClick.RemoveAllListeners ();
		sell_closeBtn.onClick.AddListener (OnSellCloseBtn);
	}

	private void UpdateInfo() {
		sell_quantity.text = "x " + quantity.ToString();
		sell_sellAmount.text = sellAmount.ToString ();
		sell_goldEarn.text = goldEarn.ToString ();
	}

	/// <summary>
	/// Example with quantity 3 and sellValue 10: three presses of plus give sellAmount 3 and
	/// goldEarn 30; a fourth raises sellAmount to 4, is clamped back to 3 and adds no gold. Minus
	/// at 0 likewise clamps and subtracts nothing.
	/// </summary>
	private void ChangeAmount(bool _isAdd) {
		if (_isAdd) {
			sellAmount += 1;

			// Prevent adding
			if (sellAmount > quantity) {
				sellAmount = quantity;
			} else {
				goldEarn += itemType.sellValue;
			}
		} else {
			sellAmount -= 1;

			// Prevent deducting
			if (sellAmount < 0) {
				sellAmount = 0;
			} else {
				goldEarn -= itemType.sellValue;
			}
		}

		UpdateInfo ();
	}

    private void OnConfirmBtn() {
        SoundManager.Instance.PlaySideButtonSound();
        // Confirming with nothing selected just closes the popup without touching gold or items.
        if (sellAmount > 0)
		{
            // update local value
            UserData.Instance.Gold += goldEarn;
            // Gold and items change locally first; the save callback then subtracts the sold count
            // from the shown quantity, resets both counters and closes the popup.
            ItemManager.DeductItem(itemType, sellAmount);

            // update cloud
            PlayerPrefsManager.SaveModifiedData(()=>
            {
                quantity -= sellAmount;
                sellAmount = 0;
                goldEarn = 0;

                OnInfoCloseBtn();
            }, true);
        }
        else
        {
            OnInfoCloseBtn();
        }
    }

	private void OnSellCloseBtn() {
		SoundManager.Instance.PlayCloseButtonSound ();
		sellObj.SetActive (false);
		infoObj.SetActive (true);
	}

	#endregion

	/// <summary>
	/// Null callbacks are skipped, and each non-null one is appended, so a second call adds to the
	/// first rather than replacing it.
	/// </summary>
	public void AddCloseButton(Action _callback) {
		if (_callback != null) {
			OnClose += _callback;
		}
	}

	private void HandleBackButton()
	{
		// Escape is ignored until the tutorial is finished.
		if (TutorialManager.TutorialProgress != (int)TutorialState.TUTORIAL_DONE)
			return;

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// With the popup open, Escape steps back one page: from the sell page to the info
			// page, or from the info page to closed. With the popup closed, it goes to the home
			// screen.
			if (dimBackground.activeSelf)
			{
				if (sellObj.activeSelf)
				{
					OnSellCloseBtn();
				} else if (infoObj.activeSelf)
				{
					OnInfoCloseBtn();
				}
			} else
			{
				BottomPanel.GetInstance().ButtonClick_Home();
			}
			
		}
	}
}
