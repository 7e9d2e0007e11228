using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A selectable card for a community initiative that can be bought. The Toggle on this object is
/// wired by InitiativeSpacesView.
/// </summary>
public class NewInitiativeView : MonoBehaviour
{
    public Text typeText;
    public Text titleText;
    public Text buyInformationText;
    public Text staffText;
    public Image initiativeImage;

    public string type
    {
        set
        {
            this.typeText.text = value;
        }
    }

    public string title
    {
        set
        {
            this.titleText.text = value;
        }
    }

    public string buyInformation
    {
        set
        {
            this.buyInformationText.text = value;
        }
    }

    public string staff
    {
        set
        {
            this.staffText.text = value;
        }
    }

    public string initiativeSprite
    {
        set
        {
            this.initiativeImage.sprite = Resources.Load<Sprite>(value);
        }
    }
}
