using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A selectable card for a facility or property that can be bought. The Toggle on this object is
/// wired by FacilitySpacesView.
/// </summary>
public class NewFacilityView : MonoBehaviour
{
    public Text titleText;
    public Text capacityText;
    public Text buildInformationText;
    public Text buyInformationText;
    public Text descriptionText;
    public Image facilityImage;

    public string title
    {
        set
        {
            this.titleText.text = value;
        }
    }

    public string capacity
    {
        set
        {
            this.capacityText.text = value;
        }
    }

    public string buildInformation
    {
        set
        {
            this.buildInformationText.text = value;
        }
    }

    public string buyInformation
    {
        set
        {
            this.buyInformationText.text = value;
        }
    }

    public string description
    {
        set
        {
            this.descriptionText.text = value;
        }
    }

    /// <summary>
    /// Loads a Sprite by Resources path; a missing path leaves the image empty.
    /// </summary>
    public string facilitySprite
    {
        set
        {
            this.facilityImage.sprite = Resources.Load<Sprite>(value);
        }
    }
}
