/*
 * Lock overlay whose description setter also makes the text object visible; reading the
 * description doesn't change visibility.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockedComponentView : MonoBehaviour
{
	public Text lockDescriptionText;

	public string lockDescription
	{
		get
		{
			return lockDescriptionText.text;
		}
		set
		{
			lockDescriptionText.text = value;
			lockDescriptionText.gameObject.SetActive(true);
		}
	}
}
