/*
 * Map button for one dungeon. SetUnlock either enables it and shows stars and a label, or disables
 * it and shows a lock. Clicks are forwarded to OnClick with the dungeon id.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DungeonNode : MonoBehaviour 
{
	public string dungeonId;
	public Button button;
	public GameObject starContainer;
	public GameObject[] startList;
	public GameObject goLock;
	public GameObject goLabel;
	public Text txtLabel;
	
	public Action<string> OnClick = null;
	
	public void SetUnlock(bool isUnlock, int starCount, int label)
	{
		button.interactable = isUnlock;
		if(isUnlock)
		{
			for(var i = 0; i < startList.Length; i++)
			{
				// Stars light up in order: with starCount 2 and three star objects, the first two
				// are shown and the third is hidden.
				startList[i].SetActive(i < starCount);
			}
			button.onClick.AddListener(buttonClick);
		}
		
		starContainer.SetActive(isUnlock);
		goLock.SetActive(!isUnlock);
		goLabel.SetActive(isUnlock);
		
		txtLabel.text = label.ToString();
	}
	
	private void buttonClick()
	{
		if(OnClick != null)
		{
			OnClick(dungeonId);
		}
	}
}
