using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Additional logic to the toggle component.
/// Allows the toggle to have multiple select listeners, with GameObject as parameterized
/// </summary>
[RequireComponent(typeof(Toggle))]
public class ToggleExt : MonoBehaviour
{
	/// <summary>
	/// The select handler list.
	/// </summary>
	private List<Action<GameObject>> selectHandlerList;

	private void OnDestroy()
	{
		GetComponent<Toggle>().onValueChanged.RemoveListener(InvokeSelect);
	}

	/// <summary>
	/// Adds a listener called when the toggle is turned on.
	/// </summary>
	public void AddSelectListener(Action<GameObject> selectHandler)
	{
		if (selectHandlerList == null)
		{
			selectHandlerList = new List<Action<GameObject>>();
			GetComponent<Toggle>().onValueChanged.AddListener(InvokeSelect);
		}

		if (!selectHandlerList.Contains(selectHandler))
		{
			selectHandlerList.Add(selectHandler);
		}
	}

	private void InvokeSelect(bool isOn)
	{
		if (!isOn)
		{
			return;
		}

		foreach (var item in selectHandlerList)
		{
			item(gameObject);
		}
	}
}
