/*
 * Builds the monster roster screen, made of a scrolling list of owned monsters plus a row of party
 * slots. Awake loads the container prefab and monster list and registers the close callback on
 * MonsterInfo. Start then asks the scroll list to build one container per monster. FinishLoading
 * binds each container to the monster at the same index, opens MonsterInfo on click and routes
 * drags to AssignMember. AssignMember rewrites the party and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class MonsterInventoryManager : MonoBehaviour
{
	[SerializeField]
	private ScrollRectManager scrollRectManager;

	[SerializeField]
	private MonsterInfo monsterInfo;

	[SerializeField]
	private List<MonsterPartyView> partyList;

	[SerializeField]
	private Button itemBtn;

	[SerializeField]
	private Button equipBtn;

	private UISystemController uiSystemController;

	private RectTransform containerPrefab;

	/// <summary>
	/// Flipped by the callback that ActivateUI receives, so it stays correct only while opens and
	/// closes alternate.
	/// </summary>
	private bool isShowInfo;

	private List<GameObject> containerList = new List<GameObject>();

	private List<Monster> monsterList = new List<Monster>();

	private void Awake()
	{
		this.uiSystemController = base.GetComponent<UISystemController>();
		this.InitCharacter();
		this.InitCallback();
	}

	private void Start()
	{
		this.ShowCharacter();
		this.InitAudio();
	}

	private void InitCharacter()
	{
		GameObject original = (GameObject)Resources.Load("Inventory/MonsterContainer");
		this.containerPrefab = original.GetComponent<RectTransform>();
		this.monsterList = MonsterManager.Instance.GetMonsterList();
	}

	private void InitCallback()
	{
		this.monsterInfo.AddCloseButton(new System.Action(this.CloseMonsterInfo));
	}

	private void ShowCharacter()
	{
		this.scrollRectManager.ShowList(this.containerPrefab, this.monsterList.Count, new System.Action(this.FinishLoading));
	}

	private void FinishLoading()
	{
		if (this.scrollRectManager.GetItemList().Count != 0)
		{
			this.containerList = this.scrollRectManager.GetItemList();
			for (int i = 0; i < this.containerList.Count; i++)
			{
				MonsterContainer monsterContainer = null;
				if (this.containerList[i].GetComponent<MonsterContainer>())
				{
					monsterContainer = this.containerList[i].GetComponent<MonsterContainer>();
				}
				else
				{
					Debug.LogError("Cannot find monster container!");
				}
				// The copy held in a loop-local variable gives each click closure its own monster;
				// capturing i would leave every closure with its final value.
				Monster tempMonster = this.monsterList[i];
				monsterContainer.Init(this.monsterList[i]);
				monsterContainer.AddOnEndDragCallback(new System.Action<Monster, int>(this.AssignMember));
				monsterContainer.SetDragEnable(true);
				Button component = monsterContainer.GetComponent<Button>();
				if (component != null)
				{
					component.onClick.AddListener(delegate()
					{
						this.ShowInfo(tempMonster);
					});
				}
			}
			// Party view j shows active monster j, so the active array must be at least as long as
			// partyList.
			Monster[] activeMonsters = MonsterManager.Instance.GetActiveMonsters();
			for (int j = 0; j < this.partyList.Count; j++)
			{
				this.partyList[j].Init(activeMonsters[j]);
			}
			this.CheckMonsterInParty();
		}
	}

	private void ShowInfo(Monster _monster)
	{
		SoundManager.Instance.PlaySideButtonSound();
		this.monsterInfo.InitInfo(_monster);
		this.uiSystemController.ActivateUI(true, new System.Action(this.SetIsShowInfo), new string[]
		{
			"InfoState"
		});
	}

	private void CloseMonsterInfo()
	{
		SoundManager.Instance.PlayCloseButtonSound();
		this.uiSystemController.ActivateUI(false, new System.Action(this.SetIsShowInfo), new string[]
		{
			"InfoState"
		});
	}

	private void SetIsShowInfo()
	{
		this.isShowInfo = !this.isShowInfo;
	}

	public bool GetIsShowInfo()
	{
		return this.isShowInfo;
	}

	private void AssignMember(Monster _monster, int _slot)
	{
		Monster[] activeMonsters = MonsterManager.Instance.GetActiveMonsters();
		Monster displacedMonster = null;
		int oldSlot = 0;
		// If the dragged monster already sits in a slot, the occupant of the target slot moves
		// into the dragged monster's old slot. For example, dragging A from slot 0 onto slot 2
		// where B sits puts B in slot 0 and A in slot 2. Otherwise the target's occupant is simply
		// replaced.
		for (int i = 0; i < activeMonsters.Length; i++)
		{
			if (activeMonsters[i] == _monster)
			{
				displacedMonster = activeMonsters[_slot];
				oldSlot = i;
				this.partyList[oldSlot].Init(displacedMonster);
				MonsterManager.Instance.SetActiveMonster(displacedMonster, oldSlot);
				break;
			}
		}
		this.partyList[_slot].Init(_monster);
		MonsterManager.Instance.SetActiveMonster(_monster, _slot);
		this.CheckMonsterInParty();
		PlayerPrefsManager.SaveModifiedData(null, true);
	}

	private void CheckMonsterInParty()
	{
		// Every container is reset first and then marked only if some party view holds the same
		// monster, so monsters that leave the party lose their mark.
		foreach (GameObject containerObj in this.containerList)
		{
			MonsterContainer container = containerObj.GetComponent<MonsterContainer>();
			container.LeaveParty();
			foreach (MonsterPartyView partyView in this.partyList)
			{
				if (container.GetMonster() == partyView.GetMonster())
				{
					container.JoinParty();
				}
			}
		}
	}

	public GameObject GetContainerByNumber(int _slot)
	{
		// Valid only after FinishLoading has filled containerList.
		return this.containerList[_slot];
	}

	private void LoadSceneSounds()
	{
		SoundManager.Instance.LoadAudioClipByName("Main BGM");
		SoundManager.Instance.LoadAudioClipByName("General Button");
		SoundManager.Instance.LoadAudioClipByName("General Button");
		SoundManager.Instance.LoadAudioClipByName("Character Swapping");
	}

	private void InitAudio()
	{
		this.LoadSceneSounds();
		SoundManager.Instance.PlayMainMusic();
	}
}
