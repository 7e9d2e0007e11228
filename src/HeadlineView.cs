/*
 * Shows a headline's text and an image loaded from Resources by path; the image getter returns the
 * sprite's name or null.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeadlineView : MonoBehaviour {

	public Text headlineText;
	public Image headlineImage;

	public string headlineTextLabel
	{
		get
		{
			return headlineText.text;
		}
		set
		{
			headlineText.text = value;
		}
	}

	public string headlineImageSprite
	{
		get
		{
			return headlineImage.sprite == null ? null : headlineImage.sprite.name;
		}
		set
		{
			headlineImage.sprite = Resources.Load<Sprite>(value);
		}

	}
}
