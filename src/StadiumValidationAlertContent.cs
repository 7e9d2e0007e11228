/*
 * Write-only properties copy each string straight into its linked Text, with no formatting, so
 * each Text field must be assigned before its property is set, or the setter throws a null
 * reference.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Content of the stadium purchase confirmation: description, new capacity, cost and funds.
/// </summary>
public class StadiumValidationAlertContent : MonoBehaviour
{
    public Text descriptionText;
    public Text newCapacityText;
    public Text costText;
    public Text availableFundsText;

    public string description
    {
        set
        {
            this.descriptionText.text = value;
        }
    }

    public string newCapacity
    {
        set
        {
            this.newCapacityText.text = value;
        }
    }

    public string cost
    {
        set
        {
            this.costText.text = value;
        }
    }

    public string availableFunds
    {
        set
        {
            this.availableFundsText.text = value;
        }
    }
}
