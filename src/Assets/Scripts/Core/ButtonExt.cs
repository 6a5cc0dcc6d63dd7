using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Additional logic to the button component.
/// Allows the button to have multiple listeners, with GameObject as parameterized
/// </summary>
[RequireComponent(typeof(Button))]
public class ButtonExt : MonoBehaviour
{
	/// <summary>
	/// The click handler list.
	/// </summary>
	private List<Action<GameObject>> clickHandlerList;

	#region UIBehaviour
	private void OnDestroy()
	{
		// Undoes the single registration made in AddClickListener.
		GetComponent<Button>().onClick.RemoveListener(InvokeClick);
	}
	#endregion

	#region Methods
	/// <summary>
	/// Adds a click listener.
	/// </summary>
	/// <param name="clickHandler">Click handler.</param>
	public void AddClickListener(Action<GameObject> clickHandler)
	{
		// The Button listener is registered together with creating the list, so a click never
		// reaches InvokeClick with a null list.
		if (clickHandlerList == null)
		{
			clickHandlerList = new List<Action<GameObject>>();
			GetComponent<Button>().onClick.AddListener(InvokeClick);
		}

		// Duplicates are ignored. Delegates compare equal when they share both method and target.
		if (!clickHandlerList.Contains(clickHandler))
		{
			clickHandlerList.Add(clickHandler);
		}
	}

	/// <summary>
	/// Removes the click listener.
	/// </summary>
	/// <param name="clickHandler">Click handler.</param>
	public void RemoveClickListener(Action<GameObject> clickHandler)
	{
		if (clickHandlerList != null && clickHandlerList.Contains(clickHandler))
		{
			clickHandlerList.Remove(clickHandler);
		}
	}

	/// <summary>
	/// Removes all click listeners.
	/// </summary>
	public void RemoveAllClickListeners()
	{
		if (clickHandlerList != null)
		{
			// Clearing keeps the Button listener, so later clicks run nothing.
			clickHandlerList.Clear();
		}
	}

	/// <summary>
	/// Invokes the click.
	/// </summary>
	public void InvokeClick()
	{
		// Handlers run in the order they were added, each receiving this GameObject. Adding or
		// removing a handler from inside one throws, because the list is being enumerated.
		foreach (var item in clickHandlerList)
		{
			item(gameObject);
		}
	}
	#endregion
}
