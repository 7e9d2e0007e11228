/*
 * Exposes a facility or property card's Text, Image and panel objects as properties; each setter
 * writes straight to its UI component, and getters read back what is on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class FacilityView : MonoBehaviour {

	public Text titleText;

    public Text titleSecondaryText;

    public Text subtitlePrimaryText;

    public Text subtitleSecondaryText;

    public Image descriptionImage;

    public Text descriptionText;

    public Text availableText;

	public GameObject availablePanel;

    public GameObject closedPanel;

    private const string availableInWeeksTemplText = "{0} weeks until available.";

    public string title {
		get {
			return this.titleText.text;
		}
		set {
			this.titleText.text = value;
		}
	}

    public bool isClosed
    {
        get
        {
            // Reads activeSelf, so it reports the panel's own flag even when a parent is inactive.
            return this.closedPanel.activeSelf;
        }
        set
        {
            this.closedPanel.SetActive(value);
        }
    }

    public string titleSecondary
    {
        get
        {
            return this.titleSecondaryText.text;
        }
        set
        {
            this.titleSecondaryText.text = value;
        }
    }

    public string subtitlePrimary
    {
        get
        {
            return this.subtitlePrimaryText.text;
        }
        set
        {
            this.subtitlePrimaryText.text = value;
        }
    }

    public string subtitleSecondary
    {
        get
        {
            return this.subtitleSecondaryText.text;
        }
        set
        {
            this.subtitleSecondaryText.text = value;
        }
    }

    public string description
    {
        get
        {
            return this.descriptionText.text;
        }
        set
        {
            this.descriptionText.text = value;
        }
    }

    public string descriptionImageSprite
	{
		get
		{
			// Returns the loaded sprite's asset name, not the Resources path given to the setter,
			// or null with no sprite.
			return this.descriptionImage.sprite == null ? null : this.descriptionImage.sprite.name;
		}
		set
		{
			// If nothing exists at that path, Resources.Load returns null and the image is
			// cleared.
			this.descriptionImage.sprite = Resources.Load<Sprite>(value);
		}

	}

	public int willBeAvailableInWeeksAmount
	{
		set
		{
			// Write-only: e.g. 3 shows "3 weeks until available." with the panel visible; 0 or
			// below hides the panel, though its text is still updated.
			this.availablePanel.SetActive(value > 0);			
			this.availableText.text = String.Format(availableInWeeksTemplText, value);
		}
	}

}
