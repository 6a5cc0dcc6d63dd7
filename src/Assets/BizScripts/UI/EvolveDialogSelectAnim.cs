/*
 * Copies the sibling Toggle's on state into the Animator's "IsSelected" bool.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Toggle))]
public class EvolveDialogSelectAnim : MonoBehaviour {
	
	private Toggle toggle;
	private Animator animator;


	void Start () 
	{
		toggle = GetComponent<Toggle>();
		animator = GetComponent<Animator>();
		toggle.onValueChanged.AddListener(OnValueChanged_Toggle);

		// The listener fires only on changes, so the current state is pushed once at start.
		OnValueChanged_Toggle(toggle.isOn);
	}
	
	void OnValueChanged_Toggle(bool value)
	{
		animator.SetBool("IsSelected", value);
	}
}
