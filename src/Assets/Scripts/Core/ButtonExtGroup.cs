using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Additional logic to the button component.
/// Allows the grouping of the buttons so that if one of the button is clicked, the rest of the buttons will become interactable
/// </summary>
public class ButtonExtGroup : MonoBehaviour
{
	/// <summary>
	/// The button list.
	/// </summary>
	public List<ButtonExt> buttonList;

	#region UIBehaviour
	void Start()
	{
		// Buttons assigned in the inspector are wired here, and AddButton wires the ones added
		// later. Registering twice is harmless because AddClickListener skips duplicates.
		foreach (var item in buttonList)
		{
			item.AddClickListener(ButtonClicked);
		}
	}
	#endregion

	#region Methods
	/// <summary>
	/// Buttons the clicked.
	/// </summary>
	/// <param name="target">Target.</param>
	void ButtonClicked(GameObject target)
	{
		// Set all buttons to interactable 
		foreach (var item in buttonList)
		{
			// Every button is re-enabled first. The clicked one is then left non-interactable,
			// which marks it as the current selection.
			item.GetComponent<Button>().interactable = true;
		}

		// Then set the one that clicked to not interactable
		target.GetComponent<Button>().interactable = false;
	}

	/// <summary>
	/// Sets the default button.
	/// </summary>
	/// <param name="button">Button.</param>
	public void SetButton(ButtonExt button)
	{
		// A button outside the group is ignored, and no button changes state.
		if (buttonList.Contains(button))
		{
			ButtonClicked(button.gameObject);
		}
	}

	/// <summary>
	/// Sets the default button with the first button of the button list group.
	/// </summary>
	public void SetFirstButton()
	{
		// With an empty group, nothing is selected.
		if (buttonList.Count > 0)
		{
			ButtonClicked(buttonList[0].gameObject);
		}
	}

	/// <summary>
	/// Adds the button to button list group
	/// </summary>
	/// <param name="button">Button.</param>
	public void AddButton(ButtonExt button)
	{
		if (button != null)
		{
			buttonList.Add(button);
			button.AddClickListener(ButtonClicked);
		}
	}

	/// <summary>
	/// Removes the button to button list group
	/// </summary>
	/// <param name="button">Button.</param>
	public void RemoveButton(ButtonExt button)
	{
		if (button != null)
		{
			buttonList.Remove(button);
			// The handler must be unhooked, or a removed button would still reset the group's
			// buttons when clicked.
			button.RemoveClickListener(ButtonClicked);
		}
	}

	/// <summary>
	/// Removes all buttons from button list group.
	/// </summary>
	public void RemoveAllButtons()
	{
		foreach (var item in buttonList)
		{
			// Handlers are detached before Clear, while the list still names the buttons.
			item.RemoveClickListener(ButtonClicked);
		}

		buttonList.Clear();
	}
	#endregion
}
