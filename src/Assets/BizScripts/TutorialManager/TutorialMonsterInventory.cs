/*
 * Drives the monster-inventory part of the tutorial as a step machine keyed on the shared integer
 * TutorialManager.TutorialProgress. Start renders whatever step is current. Each step method first
 * calls HideAll, so only that step's overlay, message or hint is visible. Progress moves forward
 * by exactly one through NextProgress. That is triggered either by the dialogue Next button or,
 * for the drag and open-info steps, by Update polling the MonsterInventoryManager on the same
 * GameObject. Because advancing is a plain increment, the steps shown follow the numeric order of
 * the TutorialState values.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TutorialMonsterInventory : MonoBehaviour 
{

	/// <summary>
	/// Item given in the first equip step when the player holds none of it, so there is something
	/// to equip.
	/// </summary>
	public ItemType tutorialItem;

	public GameObject goMessage;
	public Text txtMessage;
	public GameObject goScreenBlocker;

	public GameObject goWaitEquip;
	public GameObject goPartyTutorial;
	public GameObject goEquipTutorial1;
	public GameObject goEquipTutorial2;
	public GameObject goEquipTutorial3;
	public GameObject goEquipTutorial4;
	public GameObject goEquipTutorial5;

	public GameObject goWorldMap;

	public RectTransform goHandTutorial;
	/// <summary>
	/// Overwritten in PartyTutorial with the hand's position at that moment; every loop of the hand
	/// animation restarts from here.
	/// </summary>
	public Vector3 handOriginalPos;
	public RectTransform goPartyTutorial_Hold;
	public RectTransform goPartyTutorial_Release;
	/// <summary>
	/// Distance from the hold marker to the release marker, added to handOriginalPos to get the
	/// point the hand slides to.
	/// </summary>
	private Vector3 handMoveOffset;

	private MonsterInventoryManager monsterInventoryManager;
	
	public void ButtonClick_PlaySound()
	{
		SoundManager.Instance.PlayDialogueButtonSound();
	}

	public void ButtonClick_Next()
	{
		NextProgress();
	}

	void Start()
	{
		LoadSceneSounds();

		// Must be set before ShowProgress, since PartyTutorial, EquipTutorial1 and the Update
		// checks all use this reference.
		monsterInventoryManager = this.GetComponent<MonsterInventoryManager>();

		ShowProgress();
	}

	void Update()
	{
		// Only these two steps are advanced by watching the inventory; every other step advances
		// through ButtonClick_Next or a timer.
		switch(TutorialManager.TutorialProgress)
		{
			case (int)TutorialState.Inventory_Party_2:
			{
				UpdatePartyTutorial();
			}
			break;

			case (int)TutorialState.Inventory_Equip_0:
			{
				UpdateEquipTutorial1();
			}
			break;
			
			default:
			break;
		}
	}
	
	void UpdatePartyTutorial()
	{
		// Container 1 holds the monster being taught; while it is being dragged the hint switches
		// from the hold marker to the release marker.
		if (monsterInventoryManager.GetContainerByNumber(1).GetComponent<MonsterContainer>().GetIsDrag() == true)
		{
			goPartyTutorial_Hold.gameObject.SetActive(false);
			goPartyTutorial_Release.gameObject.SetActive(true);
		}
		else
		{
			goPartyTutorial_Hold.gameObject.SetActive(true);
			goPartyTutorial_Release.gameObject.SetActive(false);
		}

		// Advances once that monster is the first active monster. After the increment the state is
		// no longer Inventory_Party_2, so Update stops running this check.
		if (MonsterManager.Instance.GetActiveMonsters()[0] == monsterInventoryManager.GetContainerByNumber(1).GetComponent<MonsterContainer>().GetMonster())
		{
			NextProgress();
		}
	}

	void UpdateEquipTutorial1()
	{
		// Advances as soon as the manager reports its info view is shown.
		if (monsterInventoryManager.GetIsShowInfo() == true)
		{
			NextProgress();
		}
	}
	
	#region Show Progress
	private void ShowProgress()
	{
		// Cast only so the log prints the step name instead of its number.
		Debug.Log((TutorialState)TutorialManager.TutorialProgress);

		switch(TutorialManager.TutorialProgress)
		{
			case (int)TutorialState.Inventory_Party_0:
			{
				ShowPartyMessage1();
			}
			break;

			case (int)TutorialState.Inventory_Party_1:
			{
				ShowPartyMessage2();
			}
			break;

			case (int)TutorialState.Inventory_Party_2:
			{
				PartyTutorial();
			}
			break;

			case (int)TutorialState.Inventory_Party_3:
			{
				ShowPartyMessage3();
			}
			break;

			case (int)TutorialState.Inventory_Equip_E0:
			{
				ShowEquipMessage1();
			}
			break;

			case (int)TutorialState.Inventory_Equip_0:
			{
				EquipTutorial1();
			}
			break;

			case (int)TutorialState.Inventory_Equip_1:
			{
				WaitEquip();
			}
			break;

			case (int)TutorialState.Inventory_Equip_E1:
			{
				ShowEquipMessage2();
			}
			break;

			case (int)TutorialState.Inventory_Equip_2:
			{
				EquipTutorial2();
			}
			break;

			case (int)TutorialState.Inventory_Equip_E2:
			{
				ShowEquipMessage3();
			}
			break;

			case (int)TutorialState.Inventory_Equip_3:
			{
				EquipTutorial3();
			}
			break;

			case (int)TutorialState.Inventory_Equip_4:
			{
				EquipTutorial4();
			}
			break;

			case (int)TutorialState.Inventory_Equip_5:
			{
				EquipTutorial5();
			}
			break;

			case (int)TutorialState.Inventory_Exit_0:
			{
				ShowWorldMapMessage();
			}
			break;

			case (int)TutorialState.Inventory_Exit_1:
			{
				GoToWorldMap();
			}
			break;
			
			// Values not listed here leave the current overlays as they are.
			case (int)TutorialState.Completed:
				HideAll();
			break;
		}
	}

	private void NextProgress()
	{
		// Relies on consecutive TutorialState values: from Inventory_Party_0, the next call shows
		// the Inventory_Party_1 message.
		TutorialManager.TutorialProgress++;
		ShowProgress();
	}

	private void ShowMessage(string message)
	{
		// Every message also turns on the screen blocker; HideAll turns both off again.
		goMessage.SetActive(true);
		goScreenBlocker.SetActive(true);
		txtMessage.text = message;
	}

	private void HideAll()
	{
		goMessage.SetActive(false);
		goScreenBlocker.SetActive(false);

		goWaitEquip.SetActive(false);
		goPartyTutorial.SetActive(false);
		goEquipTutorial1.SetActive(false);
		goEquipTutorial2.SetActive(false);
		goEquipTutorial3.SetActive(false);
		goEquipTutorial4.SetActive(false);
		goEquipTutorial5.SetActive(false);

		goWorldMap.SetActive(false);
	}

	#region Party Tutorial
	private void ShowPartyMessage1()
	{
		HideAll();
		ShowMessage("Here, you can assign Tappymons battle positions!");
	}

	private void ShowPartyMessage2()
	{
		HideAll();
		ShowMessage("Now, drag this character to the first slot!");
	}

	private void PartyTutorial()
	{
		HideAll();
		goPartyTutorial.SetActive(true);
		// Dragging is allowed while the container's button is made non-interactable;
		// EquipTutorial1 reverses both settings.
		monsterInventoryManager.GetContainerByNumber(1).GetComponent<MonsterContainer>().SetDragEnable(true);
		monsterInventoryManager.GetContainerByNumber(1).GetComponent<Button>().interactable = false;

		handOriginalPos = goHandTutorial.position;
		// Uses the two markers' world positions, so the hand's path follows wherever the layout
		// places them.
		handMoveOffset = goPartyTutorial_Release.position - goPartyTutorial_Hold.position;

		PlayHandAnimation();
	}

	private void PlayHandAnimation()
	{
		Vector3 handTargetPos = handOriginalPos + handMoveOffset;
		goHandTutorial.position = handOriginalPos;
		// One cycle waits 0.5s, glides for 1s to the target, and then HandAnimationComplete waits
		// another 0.5s before restarting from handOriginalPos, about 2s per loop.
		LeanTween.move(goHandTutorial.gameObject , handTargetPos, 1.0f).setOnComplete(HandAnimationComplete).setDelay(0.5f).setEase(LeanTweenType.easeInOutCirc);
	}

	private void HandAnimationComplete()
	{
		// Invoke looks the method up by its name string, so renaming PlayHandAnimation breaks the
		// loop without a compile error.
		Invoke("PlayHandAnimation", 0.5f);
	}

	private void ShowPartyMessage3()
	{
		HideAll();
		ShowMessage("Well done! Now, this character will be the first to battle!");
	}
	#endregion

	#region Equip Tutorial
	private void ShowEquipMessage1()
	{
		HideAll();
		ShowMessage("Let's learn about equipping item next!");
	}

	private void EquipTutorial1()
	{
		HideAll();
		goEquipTutorial1.SetActive(true);
		// Reverses the drag step: dragging is off and the button responds again, so the player now
		// taps container 1 instead of dragging it.
		monsterInventoryManager.GetContainerByNumber(1).GetComponent<MonsterContainer>().SetDragEnable(false);
		monsterInventoryManager.GetContainerByNumber(1).GetComponent<Button>().interactable = true;

		// Adds one copy only when the player has none, so repeating this step does not stack
		// items.
		if (ItemManager.GetItem(tutorialItem) == null)
		{
			ItemManager.AddItem(tutorialItem, 1);
		}
	}
	
	private void WaitEquip()
	{
		HideAll();
		goWaitEquip.SetActive(true);
		// Moves on by itself after half a second, with no button press; the string must match the
		// NextProgress method name.
		Invoke("NextProgress", 0.5f);
	}

	private void ShowEquipMessage2()
	{
		HideAll();
		ShowMessage("This is your Tappymon's information page, but first, let's tap on this!");
	}

	private void EquipTutorial2()
	{
		HideAll();
		goEquipTutorial2.SetActive(true);
	}

	private void ShowEquipMessage3()
	{
		HideAll();
		ShowMessage("There's an artifact! Let's equip it!");
	}

	private void EquipTutorial3()
	{
		HideAll();
		goEquipTutorial3.SetActive(true);
	}

	private void EquipTutorial4()
	{
		HideAll();
		goEquipTutorial4.SetActive(true);
	}

	private void EquipTutorial5()
	{
		HideAll();
		goEquipTutorial5.SetActive(true);
	}
	#endregion

	#region Exit
	private void ShowWorldMapMessage()
	{
		HideAll();
		ShowMessage("Awesome! Now you are ready for battle!");
	}

	private void GoToWorldMap()
	{
		HideAll();
		goWorldMap.SetActive(true);
	}
	#endregion
	#endregion


	#region PRIVATE METHODS
	private void LoadSceneSounds()
	{
		// Loads the "General Button" clip once when the scene starts.
		SoundManager.Instance.LoadAudioClipByName("General Button");
	}
	#endregion
}
