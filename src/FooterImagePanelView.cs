/*
 * Loads a footer sprite from Resources by path; the getter returns the object's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class FooterImagePanelView : MonoBehaviour {

    public Image image;

	public string imageFileName
	{
		get
		{
			return this.name;
		}

		set
		{
			image.sprite = Resources.Load<Sprite> (value);
		}
	}
}
