/*
 * Shows the selected indices of two TextMeshPro dropdowns in a text field when a button is
 * clicked.
 */
using TMPro;
using UnityEngine;

public class DropdownSample : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;

    [SerializeField]
    private TMP_Dropdown dropdownWithoutPlaceholder, dropdownWithPlaceholder;

    public void OnButtonClick()
    {
        // A value of −1 means the placeholder dropdown has no selection yet, so only the error
        // text is shown.
        if (dropdownWithPlaceholder.value > -1)
        {
            text.text = "Selected values:\n"
                + dropdownWithoutPlaceholder.value.ToString()
                + " - " + dropdownWithPlaceholder.value.ToString();
        }
        else
        {
            text.text = "Error: Please make a selection";
        }
    }
}
