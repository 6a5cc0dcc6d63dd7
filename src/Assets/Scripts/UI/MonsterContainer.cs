/*
 * UI cell that shows one monster and lets the player drag it onto a party slot. Init fills in the
 * level text and instantiates the monster's prefab. Dragging moves a half-transparent copy of the
 * cell. On release, a raycast under the pointer maps the slot objects named FirstMember,
 * SecondMember and ThirdMember to positions 0 to 2 and reports the choice through the registered
 * callback. JoinParty and LeaveParty only toggle the mask overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;


public class MonsterContainer : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler {
    [SerializeField]
    private RectTransform myMonsterContainer;
    [SerializeField]
    private GameObject myNotification;
	[SerializeField]
	private GameObject masking;
    [SerializeField]
    private Text myLevel;

    private Action<Monster, int> OnEndDragCallback;
    private RectTransform myMonster;
	private RectTransform tempMonster;
    private Monster monster;
    private bool isDrag;
    private bool isInParty;
    private bool enableDrag = true;

    /// <summary>
    /// The level text is a snapshot taken here.
    /// </summary>
    public void Init(Monster _monster)
    {
        monster = _monster;
        myLevel.text = monster.Level.ToString();
        myNotification.SetActive(false);

        // Monsters without a prefab path show no image.
        if (!string.IsNullOrEmpty(monster.MonsterPath))
        {
            RectTransform resource = Resources.Load<RectTransform>(monster.MonsterPath);
            myMonster = Instantiate(resource);
            myMonster.SetParent(myMonsterContainer, false);

            if (myMonster.GetComponent<Image>())
                myMonster.GetComponent<Image>().SetNativeSize();
        }
    }

    public Monster GetMonster()
    {
        return monster;
    }

    /// <summary>
    /// Removing before adding keeps the same delegate from being registered twice, so it fires only
    /// once per drop.
    /// </summary>
    public void AddOnEndDragCallback(Action<Monster, int> _callback) {
        if (_callback != null) {
            OnEndDragCallback -= _callback;
            OnEndDragCallback += _callback;
        }
    }

    /// <summary>
    /// Clones the whole container under the object named Canvas; the container needs a CanvasGroup
    /// for the transparency.
    /// </summary>
    public void OnBeginDrag(PointerEventData e) {
        if (enableDrag) {
			tempMonster = GameObject.Instantiate(myMonsterContainer);
			tempMonster.SetParent(GameObject.Find("Canvas").transform,false);
			CanvasGroup canvasGroup = tempMonster.GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0.5f;
			tempMonster.position = e.position;
			isDrag = true;
        }
    }

    public void OnDrag(PointerEventData e) {
        if (enableDrag) {
			tempMonster.position = e.position;
		}
    }

    public void OnEndDrag(PointerEventData e) {
        if (enableDrag) {
			List<RaycastResult> results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(e, results);
			// Each hit with a slot name fires the callback with that slot's index.
			foreach (RaycastResult result in results)
			{
				if (result.gameObject.name == "FirstMember") {
					if (OnEndDragCallback != null)
					{
						SoundManager.Instance.PlaySwappingButtonSound();
						OnEndDragCallback(this.monster, 0);
					}
				} else if (result.gameObject.name == "SecondMember") {
					if (OnEndDragCallback != null)
					{
						SoundManager.Instance.PlaySwappingButtonSound();
						OnEndDragCallback(this.monster, 1);
					}
				} else if (result.gameObject.name == "ThirdMember") {
					if (OnEndDragCallback != null)
					{
						SoundManager.Instance.PlaySwappingButtonSound();
						OnEndDragCallback(this.monster, 2);
					}
				}
			}

			// The ghost is destroyed whether or not a slot was hit.
			RectTransform temp = this.tempMonster;
			this.tempMonster = null;
			GameObject.Destroy(temp.gameObject);
			isDrag = false;
		}
    }
    public void JoinParty()
    {
        isInParty = true;
		masking.gameObject.SetActive(true);
    }

    public void LeaveParty()
    {
        isInParty = false;
		masking.gameObject.SetActive(false);
    }

    /// <summary>
    /// Checked at the start of each drag handler.
    /// </summary>
    public void SetDragEnable(bool _enable)
    {
        enableDrag = _enable;
    }

    public bool GetIsDrag()
    {
        return isDrag;
    }
}
