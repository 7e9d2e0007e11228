/*
 * Properties write straight into the linked UI components; only name can also be read back, from
 * its Text. profilePic loads a Sprite from Resources by path, so a path that matches no resource
 * leaves the image with a null sprite.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One fan tweet: avatar, name, user name and text.
/// </summary>
public class TweetView : MonoBehaviour
{
    public Image profileImage;
    public Text nameText;
    public Text usernameText;
    public Text contentText;

    public string profilePic
    {
        set
        {
            profileImage.sprite = Resources.Load<Sprite>(value);
        }
    }

    public string name
    {
        get
        {
            return nameText.text;
        }
        set
        {
            nameText.text = value;
        }
    }

    public string username
    {
        set
        {
            usernameText.text = value;
        }
    }

    public string content
    {
        set
        {
            contentText.text = value;
        }
    }
}
