using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills a scroll view's content with copies of a template.
/// </summary>
public class ScrollRectManager : MonoBehaviour
{
	/// <summary>
	/// The scroll view's content, parent of the copies.
	/// </summary>
	public RectTransform content;

	private List<GameObject> itemList = new List<GameObject>();

	/// <summary>
	/// Replaces the list with count copies of the template, then calls back.
	/// </summary>
	public void ShowList(RectTransform template, int count, Action onFinished)
	{
		foreach (var item in itemList)
		{
			Destroy(item);
		}
		itemList.Clear();

		for (int i = 0; i < count; i++)
		{
			GameObject item = Instantiate(template.gameObject);
			item.transform.SetParent(content, false);
			item.SetActive(true);
			itemList.Add(item);
		}

		if (onFinished != null)
		{
			onFinished();
		}
	}

	/// <summary>
	/// The copies shown, in a list of the caller's own (callers clear theirs before the next ShowList).
	/// </summary>
	public List<GameObject> GetItemList()
	{
		return new List<GameObject>(itemList);
	}
}
