/*
 * Switches off the sibling Button component and, if set, shows an overlay that marks it as
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonDisabled : MonoBehaviour
{
    [SerializeField]
    private GameObject goDisable;

    public void SetDisabled(bool value)
    {
        this.GetComponent<Button>().enabled = !value;

        if (goDisable != null)
            goDisable.SetActive(value);
    }
}
