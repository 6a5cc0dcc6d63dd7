/*
 * Shows one party slot with a monster's name, level, element icon and an image made from its
 * prefab. Init can be called again to replace the slot's monster.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterPartyView : MonoBehaviour
{
	[SerializeField]
	private RectTransform myMonsterContainer;

	[SerializeField]
	private Text myName;

	[SerializeField]
	private Text myLevel;

	[SerializeField]
	private Image myElement;

	private RectTransform myMonster;

	private Monster monster;

	public void Init(Monster _monster)
	{
		// The old image is detached and destroyed first, so the slot never holds more than one
		// monster image.
		if (this.myMonster != null)
		{
			GameObject oldMonster = this.myMonster.gameObject;
			this.myMonster = null;
			UnityEngine.Object.Destroy(oldMonster);
		}
		this.monster = _monster;
		this.myName.text = this.monster.MonsterName;
		this.myLevel.text = this.monster.Level.ToString();
		this.myElement.sprite = ElementHelper.GetElementIconSprite(this.monster.ElementType);
		if (!string.IsNullOrEmpty(this.monster.MonsterPath))
		{
			RectTransform prefab = Resources.Load<RectTransform>(this.monster.MonsterPath);
			this.myMonster = UnityEngine.Object.Instantiate<RectTransform>(prefab);
			this.myMonster.SetParent(this.myMonsterContainer, false);
			if (this.myMonster.GetComponent<Image>())
			{
				this.myMonster.GetComponent<Image>().SetNativeSize();
			}
		}
	}

	public Monster GetMonster()
	{
		return this.monster;
	}
}
