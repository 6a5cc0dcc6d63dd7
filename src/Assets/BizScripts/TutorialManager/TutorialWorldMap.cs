/*
 * Runs the world-map steps of the tutorial off the shared TutorialManager.TutorialProgress
 * counter. Start shows the current step, and ButtonClick_Next increments the counter and shows the
 * next one. Each step hides every overlay before turning on its own. Message steps appear over the
 * black screen, while the two choose-stage steps show only a hint object, with no black screen or
 * message. ButtonClick_Next is the only place in this class that advances the counter.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialWorldMap : MonoBehaviour
{
	public GameObject goMessage;
	public GameObject goBlackScreen;
	public GameObject goScreenBlocker;
	public UnityEngine.UI.Text txtMessage;

	public GameObject goStaminaMessage;
	public GameObject goChooseStageTutorial1;
	public GameObject goElementChart;
	public GameObject goChooseStageTutorial2;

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

		ShowProgress();
	}

	private void ShowProgress()
	{
		// Cast so the log prints the step's name.
		Debug.Log((TutorialState)TutorialManager.TutorialProgress);

		switch(TutorialManager.TutorialProgress)
		{
			case (int)TutorialState.Tut_Stam:
			{
				ShowStaminaMessage();
			}
			break;

			case (int)TutorialState.WorldMap_Stage_1:
			{
				ShowChooseStageMessage1();
			}
			break;

			case (int)TutorialState.WorldMap_Stage_2:
			{
				ChooseStage1();
			}
			break;

			case (int)TutorialState.Tut_PostDebut_0:
			{
				ShowChooseStageMessage2();
			}
			break;

			case (int)TutorialState.Tut_PostDebut_1:
			{
				ShowElementChart();
			}
			break;

			case (int)TutorialState.WorldMap_Stage_3:
			{
				ShowChooseStageMessage3();
			}
			break;

			case (int)TutorialState.WorldMap_Stage_4:
			{
				ChooseStage2();
			}
			break;
			
			// Any other value leaves the overlays unchanged.
			case (int)TutorialState.Completed:
				HideAll();
			break;
		}
	}

	private void NextProgress()
	{
		// Increments by one, so the steps shown follow the numeric order of TutorialState.
		TutorialManager.TutorialProgress++;
		ShowProgress();
	}

	private void ShowMessage(string message)
	{
		goMessage.SetActive(true);
		// The screen blocker goes on with every message and off again in HideAll.
		goScreenBlocker.SetActive(true);
		txtMessage.text = message;
	}

	private void HideAll()
	{
		goMessage.SetActive(false);
		goBlackScreen.SetActive(false);
		goScreenBlocker.SetActive(false);

		goStaminaMessage.SetActive(false);
		goChooseStageTutorial1.SetActive(false);
		goElementChart.SetActive(false);
		goChooseStageTutorial2.SetActive(false);
	}
	
	private void ShowStaminaMessage()
	{
		HideAll();
		goBlackScreen.SetActive(true);
		goStaminaMessage.SetActive(true);
		ShowMessage("Each stage costs one stamina per entry.");
	}

	private void ShowChooseStageMessage1()
	{
		HideAll();
		goBlackScreen.SetActive(true);
		ShowMessage("But, no worries! Stamina recovers, so let's battle!");
	}
	
	private void ChooseStage1()
	{
		HideAll();
		// Shows only the hint, with no message or blocker, and nothing in this class advances from
		// this step.
		goChooseStageTutorial1.SetActive(true);
	}

	private void ShowChooseStageMessage2()
	{
		HideAll();
		goBlackScreen.SetActive(true);
		ShowMessage("One last thing!");
	}

	private void ShowElementChart()
	{
		HideAll();
		goBlackScreen.SetActive(true);
		goElementChart.SetActive(true);
		ShowMessage("All elements have a strength and a weakness. So remember to check them out!");
	}

	private void ShowChooseStageMessage3()
	{
		HideAll();
		goBlackScreen.SetActive(true);
		ShowMessage("Now, let's do this!");
	}
	
	private void ChooseStage2()
	{
		HideAll();
		goChooseStageTutorial2.SetActive(true);
	}

	private void LoadSceneSounds()
	{
		SoundManager.Instance.LoadAudioClipByName("General Button");
	}
}
