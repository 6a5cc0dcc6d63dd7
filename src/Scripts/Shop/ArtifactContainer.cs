/*
 * Shows one artifact's sprite at native size and its quantity, and toggles a selection highlight
 * on each click.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArtifactContainer : MonoBehaviour
{
    [SerializeField]
    private GameObject selected;
    [SerializeField]
    private Image myImg;
    [SerializeField]
    private Text myQuantity;

    /// <summary>
    /// Kept so callers can map a selected cell back to its item type.
    /// </summary>
    private ItemType itemType;

    private bool isSelected = false;

    public void Init(ItemType _itemType, int _quantity)
    {
        itemType = _itemType;
        myImg.sprite = Resources.Load<Sprite>(itemType.path);
		myImg.SetNativeSize();
		myImg.color = new Color(myImg.color.r, myImg.color.g, myImg.color.b, 255);
        myQuantity.text = _quantity.ToString();
    }

    public ItemType GetItemType()
    {
        return itemType;
    }

    /// <summary>
    /// Each click flips the flag and shows the highlight object to match; GetIsSelected reads the
    /// same flag.
    /// </summary>
    public void SelectedByClick()
    {
        isSelected = !isSelected;

        if (isSelected)
        {
            selected.SetActive(true);
        }
        else
        {
            selected.SetActive(false);
        }
    }

    public bool GetIsSelected()
    {
        return isSelected;
    }
}
