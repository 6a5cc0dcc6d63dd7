/*
 * Shows the outcome of a draw: a spawned monster prefab for eggs, otherwise the item sprite and
 * name, with a frame colour and rarity stars.
 */
using UnityEngine;
using UnityEngine.UI;
using ExtensionMethods;

public class GachaponResultDialog : MonoBehaviour {
	public Image imgItem;
	public Text txtItemName;
	public RectTransform monContainer;
	public Image rarityColor;
	public Transform rarityStar;

	/// <summary>
	/// Plays the close sound only; it does not hide the dialog.
	/// </summary>
	public void ButtonClick_Close_Tutorial() {
		SoundManager.Instance.PlayCloseButtonSound();
	}

	public void ButtonClick_Close() {
		SoundManager.Instance.PlayCloseButtonSound();
		Hide();
	}

	/// <summary>
	/// Eggs hide the item image and instantiate the monster prefab from Resources into
	/// monContainer; Hide clears that container before the next result.
	/// </summary>
	public void Show(ItemType itemType, MonsterType monType) {
		gameObject.SetActive(true);
		if(itemType.category == ItemCategory.MON_EGG) {
			imgItem.gameObject.SetActive(false);
			txtItemName.text = monType.monName;
			rarityColor.color = new Color32(66, 54, 22, 255);
			ShowStars(0);

			GameObject g = Instantiate(Resources.Load(monType.monsterPath)) as GameObject;
			g.transform.SetParent(monContainer, false);
		}
		else if(itemType.category == ItemCategory.ARTIFACT)
        {
			imgItem.gameObject.SetActive(true);
			imgItem.sprite = ResourcesManager.GetSprite(itemType.path);
			txtItemName.text = itemType.name;
			rarityColor.color = RarityHelper.GetRarityColor(itemType.rarity);
			// Artifacts show rarity plus one stars, e.g. a rarity with enum value 2 lights 3.
			ShowStars(((int)itemType.rarity+1));
		}
		else {
			imgItem.gameObject.SetActive(true);
			imgItem.sprite = ResourcesManager.GetSprite(itemType.path);
			txtItemName.text = itemType.name;
			rarityColor.color = new Color32(66, 54, 22, 255);
			ShowStars(0);
		}
	}

    /// <summary>
    /// Activates the first value children of rarityStar and hides the rest; 0 hides all.
    /// </summary>
    void ShowStars(int value)
    {
        int count = 0;
        foreach(Transform s in rarityStar)
        {
            s.gameObject.SetActive(count < value);
            count++;
        }
    }


	public void Hide() {
		gameObject.SetActive(false);
		monContainer.ClearChildren();
	}
}
