/*
 * Setters that write a sponsor row's texts straight into its UI elements. No listener is added to
 * negotiationButton here, and contractText, contractLabelText and buttonContainer have no setter.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One sponsor row: company, deal or offer values, and the negotiation button.
/// </summary>
public class SponsorShipItemView : MonoBehaviour
{
    public Text titleText;
    public Text descriptionText;
    public GameObject valuePanel;
    public Text valueText;
    public Text valueLabelText;
    public GameObject contractPanel;
    public Text contractText;
    public Text contractLabelText;
    public GameObject buttonContainer;
    public Button negotiationButton;
    public Text negotiationButtonLabel;

    public string title
    {
        set
        {
            titleText.text = value;
        }
    }

    public string description
    {
        set
        {
            descriptionText.text = value;
        }
    }

    /// <summary>
    /// This setter toggles the whole object holding the description, so false hides it whatever its
    /// text.
    /// </summary>
    public bool hasDescription
    {
        set
        {
            descriptionText.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// A sponsor with no running exchange of offers shows no value panels.
    /// </summary>
    public bool isNewSponsor
    {
        set
        {
            // Both panels move together; a single flag has no way to show the value panel without
            // the contract panel.
            valuePanel.SetActive(!value);
            contractPanel.SetActive(!value);
        }
    }

    public string value
    {
        set
        {
            // Inside this setter, value is the incoming string, not the property, so valueText
            // receives the new text.
            valueText.text = value;
        }
    }

    public string valueLabel
    {
        set
        {
            valueLabelText.text = value;
        }
    }

    public string negotiationButtonText
    {
        set
        {
            negotiationButtonLabel.text = value;
        }
    }
}
