/*
 * Card for one initiative: the text and flag properties write straight to widgets, the image is
 * loaded from Resources by path, and the availability panel follows the number of weeks.
 */
using UnityEngine;
using UnityEngine.UI;

public class InitiativeView : MonoBehaviour
{
    const string availableInWeeksTemplText = "{0} weeks until available.";
    public Text initiaiveName;
    public Text staffName;
    public Text staffPosition;
    public Text weeklyCost;
    public Image initiativeImage;
    public Text availableText;
    public GameObject availablePanel;
    public GameObject closedPanel;

    public string initiativeNameLabel
    {
        get
        {
            return initiaiveName.text;
        }
        set
        {
            initiaiveName.text = value;
        }
    }

    public string staffNameLabel
    {
        get
        {
            return staffName.text;
        }
        set
        {
            staffName.text = value;
        }
    }

    public string staffPositionLabel
    {
        get
        {
            return staffPosition.text;
        }
        set
        {
            staffPosition.text = value;
        }
    }

    public string weeklyCostLabel
    {
        get
        {
            return weeklyCost.text;
        }
        set
        {
            weeklyCost.text = value;
        }
    }

    /// <summary>
    /// The setter loads by Resources path, giving a null sprite for an unknown path; the getter
    /// returns the sprite's asset name, which need not equal the path that was set.
    /// </summary>
    public string initiativeImageSprite
    {
        get
        {
            return initiativeImage.sprite == null ? null : initiativeImage.sprite.name;
        }
        set
        {
            initiativeImage.sprite = Resources.Load<Sprite>(value);
        }
    }

    /// <summary>
    /// Closed state is just the closedPanel's active flag.
    /// </summary>
    public bool isClosed
    {
        get
        {
            return closedPanel.activeSelf;
        }
        set
        {
            closedPanel.SetActive(value);
        }
    }

    /// <summary>
    /// Write-only. The panel shows only for a positive value, but the text is formatted either way;
    /// for example, 3 gives "3 weeks until available."
    /// </summary>
    public int willBeAvailableInWeeksAmount
    {
        set
        {
            availablePanel.SetActive((value > 0));
            availableText.text = string.Format(availableInWeeksTemplText, value);
        }
    }
}
