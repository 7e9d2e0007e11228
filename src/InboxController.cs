/*
 * Shows the player's received messages, filtered as all, unread or important, with the last stored
 * message first. Start sets the titles, unlocks the tutorial step when the inbox is empty, and
 * shows the unread view. Each toggle handler clears the container and re-renders only when its
 * toggle turns on. Tapping a row stores that message as active and routes forward to Messages.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InboxController : MonoBehaviour
{

    private INavigationService navigationService;
    private IMessagesService messagesService;
    private IGameService gameService;
    private IPlayerService playerService;

    public InboxMessageView InboxMessagePrefab;
    public GameObject InboxMessageContainer;
    public GameObject NoMessagesPrefab;

    // Use this for initialization
    void Start()
    {

        navigationService = ServiceFactory.getInstance<INavigationService>();
        gameService = ServiceFactory.getInstance<IGameService>();
        playerService = ServiceFactory.getInstance<IPlayerService>();
        messagesService = ServiceFactory.getInstance<IMessagesService>();

        navigationService.title = "Message Inbox";

        if (navigationService.isOnTutorialRoute())
        {
            // On the tutorial route, the tutorial node's title replaces the title set above, and
            // "Message Inbox" moves to the subtitle.
            navigationService.title = navigationService.getCurrentNode().Title;
            navigationService.subTitle = "Message Inbox";
            navigationService.displaySubTitle = true;
        }

        // The tutorial step is unlocked only when the player has no messages at all, not merely no
        // unread ones.
        if (navigationService.isOnTutorialRoute() && messagesService.getMessageCount() == 0) { navigationService.allowTutorialContinue(); }
        renderMessages("unread");
    }


    /// <summary>
    /// id is an index into the same filtered list that the row was built from.
    /// </summary>
    private void onShowMessageDetail(List<Message> messages, int id)
    {
        messagesService.activeMessage = messages[id];
        navigationService.provideForwardRouteToScene("Messages", false, true);
    }

    public void onAllSelected(bool isOn)
    {

        // The container is cleared on both on and off events; only the toggle turning on draws
        // rows again.
        GameObjectUtils.DestroyAllChildren(InboxMessageContainer);

        if (isOn) { renderMessages("all"); }

    }

    public void onUnreadSelected(bool isOn)
    {

        GameObjectUtils.DestroyAllChildren(InboxMessageContainer);

        if (isOn) { renderMessages("unread"); }

    }

   public void onImportantSelected(bool isOn)
    {

        GameObjectUtils.DestroyAllChildren(InboxMessageContainer);

        if (isOn) { renderMessages("important"); }

    }

    public void renderMessages(string type)
    {

        // An unknown type leaves this list empty, so only the no-messages panel is shown, with an
        // empty description.
        List<Message> messages = new List<Message>();

        string noMessagesDescription = string.Empty;

        if (type.Equals("all"))
        {

            // "all" uses the player's stored list itself, while the other filters build new lists.
            messages = gameService.progress.player.receivedMessages;
            noMessagesDescription = "You have no messages";
        }
        else if (type.Equals("unread")) {

            messages = gameService.progress.player.receivedMessages.Where(x => x.read == false).ToList();
            noMessagesDescription = "You have no unread messages";
        }
        else if (type.Equals("important")) {

            messages = gameService.progress.player.receivedMessages.Where(x => x.important == true).ToList();
            noMessagesDescription = "You have no important messages";


        }
            


        // Reverse shows the last stored message first. All is used only as a loop, because the
        // lambda always returns true.
        messages.Cast<Message>().Reverse().All(message =>
       {

           InboxMessageView inboxMessage = Instantiate(InboxMessagePrefab);

           // A message without both sender and senderCV gets a fixed mentor name, title and image.
           if (message.senderCV != null && message.sender != null)
           {
               inboxMessage.senderName = message.senderCV.FirstName + " " + message.senderCV.LastName;
               inboxMessage.senderTitle = message.sender.title;
               inboxMessage.profileImageSprite = Resources.Load<Sprite>(message.senderCV.imageFileName);
           }
           else
           {
               inboxMessage.senderName = "Kelly Davies";
               inboxMessage.senderTitle = "Mentor";
               inboxMessage.profileImageSprite = Resources.Load<Sprite>("User Content/kelly_davies");
           }

           inboxMessage.isUnread = (message.read == false) ? true : false;
           // The preview is the text of the last entry in the message's contents.
           inboxMessage.messageDescription = message.contents.Last().messageText;



           // The index is worked out from the row's position at click time. With 5 messages, the
           // row at sibling 0 maps to index 4 and sibling 2 maps to index 2. This depends on the
           // container holding only these rows, in reversed order.
           inboxMessage.gameObject.GetComponent<Button>().onClick.AddListener(() => onShowMessageDetail(messages, (messages.Count - 1 - inboxMessage.gameObject.transform.GetSiblingIndex())));

           inboxMessage.gameObject.transform.SetParent(InboxMessageContainer.transform, false);
           return true;
       });

        //Insert the no message chat message
        if (messages.Count == 0)
        {
            // Shown only when the chosen filter matches no messages.
            GameObject noMessagesText = (GameObject)Instantiate(Resources.Load("Prefabs/NoMessages"));
            noMessagesText.transform.FindChild("DescriptionText").GetComponent<Text>().text = noMessagesDescription;
            noMessagesText.transform.SetParent(InboxMessageContainer.transform, false);
        }
    }




}
