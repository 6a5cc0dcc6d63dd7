/*
 * Inventory screen that shows owned items in two tabs, materials and artifacts, through a
 * scrolling list. Awake loads the item container prefab, takes both item lists from ItemManager's
 * table, and wires the tab buttons and the popup close callback; Start then shows the first tab.
 * ShowTab asks the scroll manager to build one container per item, and FinishLoading fills each
 * container and makes clicking it open the ItemInfo popup. Closing that popup rebuilds the current
 * tab so sold items show their new amounts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemInventoryManager : MonoBehaviour {

	private UISystemController uiSystemController;
	[SerializeField]
	private List<ItemType> ItemTypeList;
	private RectTransform itemContainerPrefab;
	private List<GameObject> itemList = new List<GameObject>();
	private List<Item> materialList = new List<Item>();
	private List<Item> artifactList = new List<Item>();

	[SerializeField]
	private ScrollRectManager scrollRectManager;

	[SerializeField]
	private ItemInfo itemInfo;

	[SerializeField]
	private Button tabLeftBtn; 
	[SerializeField]
	private Button tabRightBtn;
	[SerializeField]
	private Text tabTxt;

	/// <summary>
	/// Holds an InventoryType value as an int so SwitchTab can step it by plus or minus one.
	/// </summary>
	private int currentTab = (int)InventoryType.Material;
	/// <summary>
	/// True from ShowTab until FinishLoading runs; tab switches are ignored meanwhile.
	/// </summary>
	private bool isLoading;

	private enum InventoryType {
		Material = 1,
		Artifact = 2
	}

	void Awake() {
		// for following backend services
		GooglePlayServiceController.Instance.StartSession();

		uiSystemController = GetComponent<UISystemController> ();
		InitItem ();
		InitButton ();
		InitCallback ();
	}

	void Start() {
		ShowTab ();

		InitAudio ();
	}

	#region Debug

	void DebugItem() {
		for (int i = 0; i < ItemTypeList.Count; i++) {
			ItemManager.AddItem (ItemTypeList [i], 1);
		}
	}

	#endregion

	private void InitItem() {
		GameObject go = null;
		go = (GameObject)Resources.Load ("Inventory/ItemContainer");
		itemContainerPrefab = go.GetComponent<RectTransform>();

		// Init material list
		materialList = ItemManager.myItemTable [ItemCategory.MATERIAL];
		artifactList = ItemManager.myItemTable [ItemCategory.ARTIFACT];
	}

	private void InitButton() {
		tabLeftBtn.onClick.AddListener(() => {
			SwitchTab(-1);
		});

		tabRightBtn.onClick.AddListener(() => {
			SwitchTab(1);
		});
	}

	private void InitCallback() {
		itemInfo.AddCloseButton (CloseItemInfo);
	}

	private void SwitchTab(int _step) {
		if (!isLoading) {
			SoundManager.Instance.PlaySideButtonSound ();
			currentTab += _step;
			// Stepping wraps around: from Artifact (2), plus one gives 3 and returns to Material
			// (1); from Material, minus one gives 0 and returns to Artifact.
			if (currentTab > (int)InventoryType.Artifact) {
				currentTab = (int)InventoryType.Material;
			} else if (currentTab < (int)InventoryType.Material) {
				currentTab = (int)InventoryType.Artifact;
			}

			ShowTab ();
		}
	}

	private void ShowTab() {
		isLoading = true;
		switch ((InventoryType)currentTab) {
		case InventoryType.Material:
			tabTxt.text = "Element";
            itemList.Clear();
            // The scroll manager is told how many containers to create and calls FinishLoading
            // when it is done.
            scrollRectManager.ShowList (itemContainerPrefab, materialList.Count, FinishLoading);
			break;
		case InventoryType.Artifact:
			tabTxt.text = "Artifact";
            itemList.Clear();
            scrollRectManager.ShowList (itemContainerPrefab, artifactList.Count, FinishLoading);
			break;
		default:
			break;
		}
	}

	private void FinishLoading() {
		// An empty list skips the filling step, but isLoading is still cleared below so tabs can
		// switch again.
		if (scrollRectManager.GetItemList().Count != 0) {
            itemList = scrollRectManager.GetItemList();
			// Container i is filled from entry i of the current tab's list, so this depends on the
			// scroll manager returning one container per item, in the same order.
			for (int i = 0; i < itemList.Count; i++) {
				ItemContainer itemContainer = itemList [i].GetComponent<ItemContainer> ();

				if (!itemContainer) {
					Debug.LogError ("Cannot find material container!");
				}

				// fill item into corresponding sub-container
				switch ((InventoryType)currentTab) {
				case InventoryType.Material:
					itemContainer.InitItem (materialList [i].itemType, materialList [i].amount);

					break;
				case InventoryType.Artifact:
					itemContainer.InitItem (artifactList [i].itemType, artifactList [i].amount);

					break;
				}

				// Type and amount are copied into locals declared inside the loop so each click
				// handler captures the values of its own container.
				ItemType tempItemType = itemContainer.GetItemType ();
				int tempAmount = itemContainer.GetQuantity ();
				Button btn = itemContainer.GetComponent<Button> ();
                if (itemContainer.GetComponent<Button>()) {
					btn.onClick.AddListener (() => {
						OpenItemInfo (tempItemType, tempAmount);
					});
				}
			}

		}

		isLoading = false;
	}

	private void OpenItemInfo(ItemType _itemType, int _quantity) {
		SoundManager.Instance.PlaySideButtonSound ();
		itemInfo.InitInfo (_itemType, _quantity);
		uiSystemController.ActivateUI (true, null, "ItemInfo");
	}

	/// <summary>
	/// Rebuilding the tab here refreshes the amounts after a sale made in the popup.
	/// </summary>
	private void CloseItemInfo() {
		ShowTab ();
		uiSystemController.ActivateUI (false, null, "ItemInfo");
	}

	private void LoadSceneSounds() {
		SoundManager.Instance.LoadAudioClipByName ("Main BGM");
		SoundManager.Instance.LoadAudioClipByName ("General Button");
		SoundManager.Instance.LoadAudioClipByName ("General Button");
	}

	private void InitAudio() {
		LoadSceneSounds ();
		SoundManager.Instance.PlayMainMusic ();
	}
}
