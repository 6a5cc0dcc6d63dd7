/*
 * Shows one monster in a carousel slot. Init attaches its model and fixed details. Invalidate
 * refreshes the bars and the level or evolve state, and plays a level-up effect when the level has
 * risen since the last refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActiveMonSlot : MonoBehaviour {

	public Text textLevel;
	public ProgressBar barHunger;
	public ProgressBar barExp;
	public Transform tranMonParent;

	public Text textHunger;
	public Text textExp;

	public Text textName;
	public Image imgElement;
	public GameObject goLevel;
	public GameObject goEvolve;
	public GameObject goEvolveFx;
	public GameObject goMax;
	public GameObject goLvlupFxContainer;
	public GameObject goName;
	public GameObject goElement;
	public GameObject pfbLvlupFx;

	Monster mon;
	int previousLevel;

	public void Init(Monster mon, Transform monTransform)
	{
		if (mon != null)
		{
			this.mon = mon;
			// Earlier models under tranMonParent are detached, not destroyed, before the new one
			// is attached.
			this.RemoveMonObject();
			monTransform.SetParent(tranMonParent, false);
			textName.text = mon.MonsterName;
			imgElement.sprite = ElementHelper.GetElementIconSprite(mon.ElementType);
			// Recording the level before Invalidate keeps the first refresh from playing the
			// level-up effect.
			previousLevel = mon.Level;
			Invalidate();

			SoundManager.Instance.LoadAudioClipByName("Character Level Up & Evolution");
		}
		else 
		{
			barHunger.gameObject.SetActive(false);
			barExp.gameObject.SetActive(false);
			goEvolve.SetActive(false);
			goEvolveFx.SetActive(false);
			goLevel.SetActive(false);
			goName.SetActive(false);
			goElement.SetActive(false);
		}
	}

	public void Invalidate()
	{
		if (mon != null)
		{
			barHunger.Value = mon.Hunger / mon.MaxHunger;
			barExp.Value = mon.Exp / mon.MaxExp;
			textHunger.text = mon.Hunger.ToString("0");
			textExp.text = mon.Exp.ToString("0");
			// A monster that can evolve and is at its last stage shows the Max badge in the level
			// area. One that can still evolve shows the evolve button and effect instead of a
			// level.
			if (mon.CanEvolve())
			{
				if (mon.IsEvolveMax())
				{
					goLevel.SetActive(true);
					goEvolve.SetActive(false);
					goEvolveFx.SetActive(false);
					textLevel.gameObject.SetActive(false);
					goMax.SetActive(true);
				}
				else 
				{
					goLevel.SetActive(false);
					goEvolve.SetActive(true);
					goEvolveFx.SetActive(true);
					goMax.SetActive(false);
				}
			}
			else 
			{
				textLevel.text = mon.Level.ToString();
				goLevel.SetActive(true);
				goEvolve.SetActive(false);
				goEvolveFx.SetActive(false);
				textLevel.gameObject.SetActive(true);
				goMax.SetActive(false);
			}

			// This plays one effect per refresh however many levels were gained: going from 4 to 6
			// plays it once and stores 6.
			if (mon.Level > previousLevel)
			{
				var fx = Instantiate(pfbLvlupFx);
				fx.transform.SetParent(goLvlupFxContainer.transform, false);

				SoundManager.Instance.PlayLevelUpSound();
			}

			previousLevel = mon.Level;
		}
	}

	void RemoveMonObject()
	{
		while (tranMonParent.childCount > 0)
		{			
			// Unparenting lowers childCount by one each pass, so child 0 is the next one each
			// time.
			tranMonParent.GetChild(0).SetParent(null, false);	
		}
	}

}
