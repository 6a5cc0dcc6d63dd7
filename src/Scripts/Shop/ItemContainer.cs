/*
 * Fills one inventory cell with an item's sprite, quantity and a frame colour, or with an empty
 * look, and tracks whether the cell is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemContainer : MonoBehaviour {
	[SerializeField]
	private Sprite noneImg;
	[SerializeField]
	private Image myImg;
	[SerializeField]
	private Text myQuantity;
	[SerializeField]
	private Image myRarity;
	[SerializeField]
	private GameObject mySelect;

	private ItemType itemType;
	private int quantity;
	private bool isSelected;

	/// <summary>
	/// Uses the fallback sprite when one is set, otherwise makes the image transparent; hides the
	/// quantity by disabling its parent.
	/// </summary>
	public void InitNone() {
		if(noneImg != null) {
			myImg.sprite = noneImg;
			myImg.color = new Color(myImg.color.r, myImg.color.g, myImg.color.b, 255);
		}
		else {
			myImg.sprite = null;
			myImg.color = new Color(myImg.color.r, myImg.color.g, myImg.color.b, 0);
		}

		if(myQuantity != null) {
		myQuantity.transform.parent.gameObject.SetActive(false);
		}

		myRarity.color = RarityHelper.GetRarityColor();
	}

	/// <summary>
	/// Only artifacts get a rarity colour; other items and a null type get a fixed colour, and a
	/// null type leaves the previous sprite in place.
	/// </summary>
	public void InitItem(ItemType _itemType) {
		itemType = _itemType;

		if(itemType != null) {
			myImg.sprite = Resources.Load<Sprite>(itemType.path);
			myImg.color = new Color(myImg.color.r, myImg.color.g, myImg.color.b, 255);

			if(itemType.category == ItemCategory.ARTIFACT) {
				myRarity.color = RarityHelper.GetRarityColor(itemType.rarity);
			}
			else {
				myRarity.color = new Color32(66, 54, 22, 255);
			}
		}
		else {
			myRarity.color = new Color32(66, 54, 22, 255);
		}
	}
    
	/// <summary>
	/// Quantity is stored only here, so GetQuantity returns the last value set by this overload, or
	/// 0 if it was never called.
	/// </summary>
	public void InitItem(ItemType _itemType, int _quantity) {
		quantity = _quantity;
		myQuantity.text = _quantity.ToString();

		InitItem(_itemType);
	}
    
    public void Selected()
    {
        isSelected = true;
        mySelect.SetActive(isSelected);
    }

    public void Deselected()
    {
        isSelected = false;
        mySelect.SetActive(isSelected);
    }

    public ItemType GetItemType()
	{
		return itemType;
	}

	public int GetQuantity() {
		return quantity;
	}
}
