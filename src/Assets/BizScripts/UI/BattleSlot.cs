/*
 * Shows one monster's slot in the battle UI. Init moves the monster object into the slot and fills
 * in its element and level. SetSelected swaps between the standby and battle views. Invalidate
 * refreshes HP from the monster's BattleMonster, and ShowLoseState greys out the whole slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleSlot : MonoBehaviour 
{

	public Transform monsterContainer;
	public Image elementIcon;
	public ProgressBar hpBar;
	public Text txtLevel;
	public Text txtHp;
	public GameObject goStandby;
	public GameObject goBattle;
	public GameObject goHp;
	public Text txtStandby;

	private GameObject monsterObject;

	public void Init(GameObject monsterObject, int level)
	{
		// Kept so that Invalidate can read HP later; Init must run before Invalidate.
		this.monsterObject = monsterObject;

		// Passing false keeps the monster's local layout relative to the container instead of its
		// world position.
		monsterObject.transform.SetParent(monsterContainer, false);
		elementIcon.sprite = ElementHelper.GetElementIconSprite(monsterObject.GetComponent<BattleMonster>().ElementType);
		txtLevel.text = level.ToString();

		SetSelected(false); // Init to standby first.
	}

	public void Invalidate()
	{
		BattleMonster battleMonster = monsterObject.GetComponent<BattleMonster>();
		// The bar takes current HP divided by max HP, and the text shows current HP with no
		// decimals.
		hpBar.Value = (battleMonster.CurrentHp / battleMonster.MaxHp);
		txtHp.text = battleMonster.CurrentHp.ToString("0");
	}

	public void SetSelected(bool value)
	{
		goStandby.SetActive(!value);
		goBattle.SetActive(value);
		goHp.SetActive(value);
	}

  	public void ShowLoseState()
  	{
		DarkerImageRecursive(transform);
  	}	
 
 	/// <summary>
 	/// Walks this transform and all its descendants depth-first and turns every Image it finds
 	/// grey, including any on the monster object.
 	/// </summary>
 	private void DarkerImageRecursive(Transform transform)
	{
		Image image = transform.GetComponent<Image>();
		if (image)
		{
			image.color = Color.grey;
		}
		
		foreach(Transform t in transform)
		{
			DarkerImageRecursive(t);
		}
	}
 
}
