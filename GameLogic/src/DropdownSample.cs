/*
 * Button handler that writes both dropdowns' selected indices into a text label, or shows an error
 * when the placeholder dropdown has nothing chosen.
 */
using TMPro;
using UnityEngine;

public class DropdownSample : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder;
    [SerializeField] private TMP_Dropdown dropdownWithPlaceholder;

    public void OnButtonClick()
    {
        // Only the placeholder dropdown is checked: a value of -1 there counts as no selection.
        text.text = dropdownWithPlaceholder.value > -1 ?
            $"Selected values:\n{dropdownWithoutPlaceholder.value} - {dropdownWithPlaceholder.value}" :
            $"Error: Please make a selection";
    }
}
