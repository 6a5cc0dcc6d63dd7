/*
 * Drives the monster detail popup and its artifact equip panel, which share one dimmed background.
 * InitInfo fills the info panel from a Monster and wires its buttons, and the equip button opens
 * InitEquip. InitEquip asks the scroll list to build one slot per owned artifact plus a leading
 * "None" slot, and FinishLoading binds those slots to SelectItem. OnEquipBtn then swaps the chosen
 * artifact with the equipped one, commits the monster and saves. Close actions and the Escape key
 * step back from equip to info, and from info to closed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

public class MonsterInfo : MonoBehaviour
{
	[SerializeField]
	private ScrollRectManager scrollRectManager;

	[SerializeField]
	private GameObject dimBackground;

	[SerializeField]
	private GameObject infoObj;

	[SerializeField]
	private GameObject equipObj;

	[SerializeField]
	private RectTransform info_myMonster;

	[SerializeField]
	private Image info_myElement;

	[SerializeField]
	private Text info_myName;

	[SerializeField]
	private Text info_myIntro;

	[SerializeField]
	private Text info_myLevel;

	[SerializeField]
	private Text info_myAtk;

	[SerializeField]
	private Text info_myAtkBonus;

	[SerializeField]
	private Text info_myDef;

	[SerializeField]
	private Text info_myDefBonus;

	[SerializeField]
	private Text info_myHp;

	[SerializeField]
	private Text info_myHpBonus;

	[SerializeField]
	private Text info_mySkillName;

	[SerializeField]
	private Text info_mySkillIntro;

	[SerializeField]
	private Image info_mySkillImg;

	[SerializeField]
	private ItemContainer info_myItem;

	[SerializeField]
	private Text info_myItemName;

	[SerializeField]
	private Text info_myItemIntro;

	[SerializeField]
	private Button info_itemEquipBtn;

	[SerializeField]
	private Button info_closeBtn;

	[SerializeField]
	private Text equip_myItemName;

	[SerializeField]
	private Text equip_myItemIntro;

	[SerializeField]
	private Image equip_myItemImg;

	[SerializeField]
	private Button equip_equipBtn;

	[SerializeField]
	private Button equip_closeBtn;

	/// <summary>
	/// Loaded on the first InitEquip call and reused after that.
	/// </summary>
	private RectTransform itemContainerPrefab;

	/// <summary>
	/// Holds the callbacks added through AddCloseButton, which run when the info panel closes.
	/// </summary>
	private Action OnClose;

	/// <summary>
	/// The monster image created by InitInfo; it is destroyed and cleared on close so the next
	/// InitInfo does not stack a second image.
	/// </summary>
	private GameObject myMonster;

	private Monster monster;

	/// <summary>
	/// The equip slot currently highlighted, or null. Clicking it a second time clears it.
	/// </summary>
	private ItemContainer selectedItem;

	private List<GameObject> itemList = new List<GameObject>();

	/// <summary>
	/// Filled only while empty, so after the first InitEquip it keeps the same list object and is
	/// not fetched again.
	/// </summary>
	private List<Item> artifactList = new List<Item>();

	private void Update()
	{
		this.HandleBackButton();
	}

	public void InitInfo(Monster _monster)
	{
		this.monster = _monster;
		this.dimBackground.SetActive(true);
		this.infoObj.SetActive(true);
		this.equipObj.SetActive(false);
		// With no path, no image is created and myMonster stays null.
		if (!string.IsNullOrEmpty(this.monster.MonsterPath))
		{
			RectTransform prefab = Resources.Load<RectTransform>(this.monster.MonsterPath);
			RectTransform monsterRect = UnityEngine.Object.Instantiate<RectTransform>(prefab);
			monsterRect.SetParent(this.info_myMonster, false);
			if (monsterRect.GetComponent<Image>())
			{
				monsterRect.GetComponent<Image>().SetNativeSize();
			}
			this.myMonster = monsterRect.gameObject;
		}
		this.UpdateMonsterInfo();
		this.UpdateMonsterStat();
		this.UpdateSkill();
		this.UpdateEquipment();
		// Listeners are cleared before being added, so repeated InitInfo calls never fire a
		// handler twice.
		this.info_itemEquipBtn.onClick.RemoveAllListeners();
		this.info_itemEquipBtn.onClick.AddListener(new UnityAction(this.OnItemEquipBtn));
		this.info_closeBtn.onClick.RemoveAllListeners();
		this.info_closeBtn.onClick.AddListener(new UnityAction(this.OnInfoCloseBtn));
	}

	private void OnItemEquipBtn()
	{
		SoundManager.Instance.PlaySideButtonSound();
		this.InitEquip();
	}

	public void OnInfoCloseBtn()
	{
		SoundManager.Instance.PlayCloseButtonSound();
		// Registered close callbacks run before the image is destroyed and the panels are hidden.
		this.OnClose();
		UnityEngine.Object.Destroy(this.myMonster);
		this.myMonster = null;
		this.dimBackground.SetActive(false);
		this.infoObj.SetActive(false);
		this.equipObj.SetActive(false);
	}

	private void UpdateMonsterInfo()
	{
		this.info_myName.text = this.monster.MonsterName;
		this.info_myIntro.text = this.monster.Description;
		this.info_myElement.sprite = ElementHelper.GetElementIconSprite(this.monster.ElementType);
	}

	private void UpdateMonsterStat()
	{
		this.info_myLevel.text = this.monster.Level.ToString();
		// Attack and defense are cast to int, so any fractional part is dropped before display.
		this.info_myAtk.text = "ATK: " + ((int)this.monster.Attack);
		this.info_myAtkBonus.text = "+ " + ((int)this.monster.BonusAttack);
		this.info_myDef.text = "DEF: " + ((int)this.monster.Defense);
		this.info_myDefBonus.text = "+ " + ((int)this.monster.BonusDefense);
		this.info_myHp.text = "HP: " + this.monster.Hp;
		this.info_myHpBonus.text = "+ " + this.monster.BonusHp;
	}

	private void UpdateSkill()
	{
		if (this.monster.MonsterSkill != null)
		{
			this.info_mySkillName.text = this.monster.MonsterSkill.skillName;
			this.info_mySkillIntro.text = this.monster.MonsterSkill.description;
			Sprite sprite = Resources.Load<Sprite>(this.monster.MonsterSkill.iconPath);
			this.info_mySkillImg.sprite = sprite;
			// The icon object is hidden when the sprite at iconPath fails to load.
			this.info_mySkillImg.gameObject.SetActive(sprite != null);
		}
		else
		{
			this.info_mySkillName.text = string.Empty;
			this.info_mySkillIntro.text = string.Empty;
			this.info_mySkillImg.gameObject.SetActive(false);
		}
	}

	private void UpdateEquipment()
	{
		if (this.monster.ArtifactEquipped != null)
		{
			this.info_myItemName.text = this.monster.ArtifactEquipped.name;
			this.info_myItemIntro.text = this.monster.ArtifactEquipped.description;
			this.info_myItem.InitItem(this.monster.ArtifactEquipped);
		}
		else
		{
			this.info_myItemName.text = "None";
			this.info_myItemIntro.text = "None";
			// The slot shows its empty state when no artifact is equipped.
			this.info_myItem.InitNone();
		}
	}

	public void InitEquip()
	{
		if (this.itemContainerPrefab == null)
		{
			GameObject original = (GameObject)Resources.Load("Inventory/ItemContainer");
			this.itemContainerPrefab = original.GetComponent<RectTransform>();
		}
		// The artifact list comes from the inventory table's ARTIFACT entry and is reused on later
		// opens.
		if (this.artifactList.Count == 0)
		{
			this.artifactList = ItemManager.myItemTable[ItemCategory.ARTIFACT];
		}
		this.infoObj.SetActive(false);
		this.equipObj.SetActive(true);
		this.UpdateEquipment();
		this.equip_myItemName.text = "None";
		this.equip_myItemIntro.text = "None";
		this.equip_myItemImg.sprite = null;
		// Only the alpha is set to zero, which hides the empty image while keeping its tint.
		this.equip_myItemImg.color = new Color(this.equip_myItemImg.color.r, this.equip_myItemImg.color.g, this.equip_myItemImg.color.b, 0f);
		this.equip_equipBtn.onClick.RemoveAllListeners();
		this.equip_equipBtn.onClick.AddListener(new UnityAction(this.OnEquipBtn));
		this.equip_closeBtn.onClick.RemoveAllListeners();
		this.equip_closeBtn.onClick.AddListener(new UnityAction(this.OnEquipCloseBtn));
		// One extra slot is requested for the leading "None" entry; for example, 3 artifacts
		// produce 4 slots.
		this.scrollRectManager.ShowList(this.itemContainerPrefab, this.artifactList.Count + 1, new System.Action(this.FinishLoading));
	}

	private void FinishLoading()
	{
		if (this.scrollRectManager.GetItemList().Count != 0)
		{
			this.itemList = this.scrollRectManager.GetItemList();
			for (int i = 0; i < this.itemList.Count; i++)
			{
				// Declared inside the loop so each click handler captures its own container.
				ItemContainer container = null;
				if (this.itemList[i].GetComponent<ItemContainer>())
				{
					container = this.itemList[i].GetComponent<ItemContainer>();
				}
				else
				{
					Debug.LogError("Cannot find material container!");
				}
				// Slot 0 is the "None" entry, and slot i shows artifactList[i - 1]; with artifacts
				// A and B, slot 1 is A and slot 2 is B.
				if (i == 0)
				{
					container.InitNone();
					Button button = container.GetComponent<Button>();
					if (container.GetComponent<Button>())
					{
						button.onClick.AddListener(delegate()
						{
							this.SelectItem(container);
						});
					}
				}
				else
				{
					container.InitItem(this.artifactList[i - 1].itemType, this.artifactList[i - 1].amount);
					Button button = container.GetComponent<Button>();
					if (container.GetComponent<Button>())
					{
						button.onClick.AddListener(delegate()
						{
							this.SelectItem(container);
						});
					}
				}
			}
		}
	}

	private void SelectItem(ItemContainer _item)
	{
		// Clicking a different slot highlights it before the old slot is un-highlighted. Clicking
		// the same slot again toggles it off and resets the preview.
		if (_item != this.selectedItem)
		{
			_item.Selected();
			if (this.selectedItem != null)
			{
				this.selectedItem.Deselected();
			}
			this.selectedItem = _item;
			// The "None" slot has no item type, so selecting it shows the empty preview.
			if (this.selectedItem.GetItemType() != null)
			{
				this.equip_myItemName.text = this.selectedItem.GetItemType().name;
				this.equip_myItemIntro.text = this.selectedItem.GetItemType().description;
				this.equip_myItemImg.sprite = Resources.Load<Sprite>(this.selectedItem.GetItemType().path);
				this.equip_myItemImg.color = new Color(this.equip_myItemImg.color.r, this.equip_myItemImg.color.g, this.equip_myItemImg.color.b, 1f);
			}
			else
			{
				this.equip_myItemName.text = "None";
				this.equip_myItemIntro.text = "None";
				this.equip_myItemImg.sprite = null;
				this.equip_myItemImg.color = new Color(this.equip_myItemImg.color.r, this.equip_myItemImg.color.g, this.equip_myItemImg.color.b, 0f);
			}
		}
		else
		{
			_item.Deselected();
			this.selectedItem = null;
			this.equip_myItemName.text = "None";
			this.equip_myItemIntro.text = "None";
			this.equip_myItemImg.sprite = null;
			this.equip_myItemImg.color = new Color(this.equip_myItemImg.color.r, this.equip_myItemImg.color.g, this.equip_myItemImg.color.b, 0f);
		}
	}

	/// <summary>
	/// Picks the first artifact slot, index 1, without a click. It requires FinishLoading to have
	/// built at least two slots holding an artifact.
	/// </summary>
	public void SelectItem_Tutorial()
	{
		this.selectedItem = this.itemList[1].GetComponent<ItemContainer>();
		this.selectedItem.Selected();
		this.equip_myItemName.text = this.selectedItem.GetItemType().name;
		this.equip_myItemIntro.text = this.selectedItem.GetItemType().description;
		this.equip_myItemImg.sprite = Resources.Load<Sprite>(this.selectedItem.GetItemType().path);
		this.equip_myItemImg.color = new Color(this.equip_myItemImg.color.r, this.equip_myItemImg.color.g, this.equip_myItemImg.color.b, 1f);
	}

	public void OnEquipBtn()
	{
		SoundManager.Instance.PlaySideButtonSound();
		// The panels switch back to info even when nothing is selected; in that case nothing else
		// changes.
		this.infoObj.SetActive(true);
		this.equipObj.SetActive(false);
		if (this.selectedItem != null)
		{
			// Selecting the "None" slot skips the deduction, and the cast below yields null, which
			// unequips the monster.
			if (this.selectedItem.GetItemType() != null)
			{
				ItemManager.DeductItem(this.selectedItem.GetItemType(), 1);
				if (TutorialManager.TutorialDone())
				{
					// Analytics are sent only after the tutorial is finished.
					GooglePlayServiceController.Instance.GATrackEvent("Artifact", "Equipped", this.selectedItem.GetItemType().id, 1L);
				}
			}
			if (this.monster.ArtifactEquipped != null)
			{
				// The previously equipped artifact goes back to the inventory before being
				// replaced, so a swap moves one item each way.
				ItemManager.AddItem(this.monster.ArtifactEquipped, 1);
			}
			this.monster.ArtifactEquipped = (this.selectedItem.GetItemType() as Artifact);
			MonsterManager.Instance.CommitMonster(this.monster);
			// The stat and equipment refresh, along with clearing the selection, waits until the
			// save callback runs.
			PlayerPrefsManager.SaveModifiedData(delegate
			{
				this.UpdateMonsterStat();
				this.UpdateEquipment();
				this.selectedItem = null;
			}, true);
		}
	}

	private void OnEquipCloseBtn()
	{
		SoundManager.Instance.PlayCloseButtonSound();
		this.infoObj.SetActive(true);
		this.equipObj.SetActive(false);
		// Closing without equipping still refreshes the info panel and drops the selection.
		this.UpdateMonsterStat();
		this.UpdateEquipment();
		this.selectedItem = null;
	}

	public void AddCloseButton(Action _callback)
	{
		if (_callback != null)
		{
			this.OnClose += _callback;
		}
	}

	private void HandleBackButton()
	{
		// The back key is ignored until the tutorial is done.
		if (TutorialManager.TutorialProgress != (int)TutorialState.TUTORIAL_DONE)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (this.dimBackground.activeSelf)
			{
				// Escape closes the equip panel first, returning to info. Only from info does it
				// close the popup.
				if (this.equipObj.activeSelf)
				{
					this.OnEquipCloseBtn();
				}
				else if (this.infoObj.activeSelf)
				{
					this.OnInfoCloseBtn();
				}
			}
			else
			{
				// With no popup open, Escape goes to the home screen.
				BottomPanel.GetInstance().ButtonClick_Home();
			}
		}
	}
}
