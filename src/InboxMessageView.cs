/*
 * Binds one inbox row to its widgets: each getter reads from and each setter writes to a UI
 * element, so the widgets themselves hold the row's state.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class InboxMessageView : MonoBehaviour
{
    public Text SenderNameText;
    public Text SenderTitleText;
    public TextMeshProUGUI MessageDescription;
    public GameObject UnreadPanel;
    public Image ProfileImage;


    public Sprite profileImageSprite
    {
        get
        {
            return ProfileImage.sprite;
        }
        set
        {
            // Assigning null keeps the current sprite instead of clearing the image.
            ProfileImage.sprite = value != null ? value : ProfileImage.sprite;
        }
    }

    public string senderName
    {
        get
        {
            return SenderNameText.text;
        }
        set
        {
            SenderNameText.text = value;
        }
    }

    public string senderTitle
    {
        get
        {
            return SenderTitleText.text;
        }
        set
        {
            SenderTitleText.text = value;
        }
    }

    public string messageDescription
    {
        get
        {
            return MessageDescription.text;
        }
        set
        {
            MessageDescription.text = value;
        }
    }

    /// <summary>
    /// The unread state is the UnreadPanel's own active flag, so hiding that panel elsewhere also
    /// marks the row read.
    /// </summary>
    public bool isUnread
    {
        get
        {
            return UnreadPanel.activeSelf;
        }
        set
        {
            UnreadPanel.SetActive(value);
        }
    }
}
