/*
 * Shows the current floor and a row of monster nodes joined by arrows, cloned from two template
 * objects, with one node toggled on for the current monster.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DungeonInfoPanel : MonoBehaviour 
{
	public Text textFloor;

	public GameObject node;
	public GameObject arrow;
	public Transform nodeParent;

	private List<Toggle> nodeList;

	void Awake()
	{
		// The template is switched off first, so every clone starts unselected.
		node.GetComponent<Toggle>().isOn = false;

		// The templates are detached from the hierarchy and used only as sources for clones.
		node.transform.SetParent(null, false);
		arrow.transform.SetParent(null, false);

		nodeList = new List<Toggle>();
	}

	public void Init(int floorIndex, int totalFloor, int monCount)
	{
		// floorIndex is zero-based: index 2 with 5 floors prints "Floor: 3 / 5".
		textFloor.text = "Floor: " + (floorIndex + 1) + " / " + totalFloor;

		ClearNodes();
		InitNodes(monCount);
	}

	public void SetCurrentMon(int index)
	{
		// Only turns the given node on; an index past the end is ignored.
		if (index < nodeList.Count)
		{
			nodeList[index].isOn = true;
		}
	}

	private void ClearNodes()
	{
		while(nodeParent.childCount > 0)
		{
			Transform child = nodeParent.GetChild(0);
			// Destroy takes effect only at the end of the frame, so detaching first is what makes
			// childCount drop and lets the loop end.
			child.SetParent(null);
			Destroy(child.gameObject);
		}
		nodeList.Clear();
	}
	private void InitNodes(int nodeCount)
	{
		// A count of 3 builds node, arrow, node, arrow, node; a count of 0 builds nothing and no
		// node gets selected.
		while(nodeCount > 0)
		{
			GameObject go = GameObject.Instantiate<GameObject>(node);
			go.transform.SetParent(nodeParent, false);
			nodeList.Add(go.GetComponent<Toggle>());

			nodeCount--;

			if (nodeCount > 0)
			{
				go = GameObject.Instantiate<GameObject>(arrow);
				go.transform.SetParent(nodeParent, false);
			}
		}

		SetCurrentMon(0);
	}
}
