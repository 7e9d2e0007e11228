using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ofters a more graphical consequence view for when players lose items
/// </summary>
public class ConsequenceItemView : MonoBehaviour {
	public Image img;
	public Text txt;
	public Text descriptionText;

	public bool hasDescription {
		set {
			descriptionText.gameObject.SetActive(value);
		}
	}

	public string description {
		get {
			return descriptionText.text;
		}

		set {
			descriptionText.text = value;
		}
	}

	/// <summary>
	/// Gets or sets the set text.
	/// </summary>
	/// <value>The set text.</value>
	public string setTxt {
		get {
			return txt.text;
		}
		set {
			txt.text = value;
		}
	}
	
	/// <summary>
	/// Gets or sets the set img.
	/// </summary>
	/// <value>The set img.</value>
	public string setImg {
		get {
			return img.sprite == null ? null : img.sprite.name;
		}
		set {
			// Resources.Load gives null for a missing path, which clears the sprite.
			img.sprite = Resources.Load<Sprite> (value);
		}
	}
	
	/// <summary>
	/// Sets the img color.
	/// </summary>
	/// <returns>The img color.</returns>
	/// <param name="color">Color.</param>
	public Color setImgColor(Color color){
		txt.color = color;
		// Text and image always share one colour; the assignment's value is returned.
		return img.color = color;
	}

	/// <summary>
	/// Dos the fade.
	/// </summary>
	/// <returns>The fade.</returns>
	/// <param name="endValue">End value.</param>
	/// <param name="duration">Duration.</param>
	public Tweener doFade (int endValue, float duration) {
		img.DOFade(endValue, duration);
		// Both fades run together; the text fade is returned, so callers chain on it. As an alpha,
		// only 0 and 1 are useful ints.
		return txt.DOFade (endValue, duration);
	}
}
