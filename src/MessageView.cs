using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One chat bubble of a message thread. The CEO's bubble also offers the message's actions as
/// buttons, and an input field when an action takes typed text.
/// </summary>
public class MessageView : MonoBehaviour
{
    public Text messageText;
    public Image senderImage;
    public Image textImage;
    public GameObject actionsContainer;
    public Button actionButtonPrefab;
    public InputField inputField;

    /// <summary>
    /// Raised with the actions and the 1-based number of the one chosen.
    /// </summary>
    public delegate void BroadCastMessageHandler(List<MessageAction> messageActions, int actionId);

    public event BroadCastMessageHandler BroadCastActionMessage;

    public delegate void InputValueHandler(string val);

    public event InputValueHandler InputValueChanger;

    public string message
    {
        get
        {
            return messageText.text;
        }
        set
        {
            messageText.text = value;
        }
    }

    public string profileImageSprite
    {
        set
        {
            senderImage.sprite = Resources.Load<Sprite>(value);
        }
    }

    public string textImageSprite
    {
        set
        {
            textImage.sprite = Resources.Load<Sprite>(value);
        }
    }

    /// <summary>
    /// Adds a button per action; the input field is shown only when an action is of type ActionInput.
    /// </summary>
    public void renderActions(List<MessageAction> availableActions)
    {
        inputField.gameObject.SetActive(availableActions.Exists(x => x.type == "ActionInput"));
        inputField.onValueChanged.AddListener((string val) => InputValueChanger?.Invoke(val));
        for (int i = 0; i < availableActions.Count; i++)
        {
            int actionId = i + 1;
            Button button = Instantiate(actionButtonPrefab);
            button.name = "Action" + actionId;
            button.GetComponentInChildren<Text>().text = availableActions[i].name;
            button.onClick.AddListener(() => BroadCastActionMessage?.Invoke(availableActions, actionId));
            button.transform.SetParent(actionsContainer.transform, false);
        }
    }
}
