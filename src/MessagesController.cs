/*
 * Shows the conversation for the messages service's active message and lets the player answer it.
 * RenderView marks the message read, takes the navigation title from the sender and adds one
 * bubble per content item. When actions exist, it also adds a reply bubble that shows either the
 * action buttons or the reply to the action already taken. Choosing an action goes through
 * broadCastMessageAction, which records the action on the message, broadcasts its effect and
 * rebuilds the whole view through ReRenderView. Typed input reaches the controller through
 * changeInputValue and is held until an input action is taken.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class MessagesController : MonoBehaviour {

	private INavigationService navigationService;
	private IMessagesService messagesService;
	private IGameService gameService;
	private IPlayerService playerService;
	public MessageView senderMessagePrefab;
	public MessageView CEOMessagePrefab;
	public GameObject messagesContainer;
    /// <summary>
    /// Latest text typed into an input action; null until the player types.
    /// </summary>
    private string inputTemp;
   
	/// <summary>
	/// Text and image are each set only when non-empty, so a bubble may show text, an image or
	/// both; the sender photo is optional.
	/// </summary>
	private void renderSenderTextMessage( MessageContent content,string image = null)
	{
		 
		MessageView messageView = Instantiate (senderMessagePrefab);
		messageView.transform.SetParent (messagesContainer.transform, false);
		if(!string.IsNullOrEmpty(content.messageText))
		{
			messageView.message = content.messageText;
		}
		
		if(!string.IsNullOrEmpty(content.messageImage))
		{
			messageView.textImageSprite = content.messageImage;
		}

		if(!string.IsNullOrEmpty(image))
			messageView.profileImageSprite= image;
	}

	// Use this for initialization
	void Start () {

		navigationService = ServiceFactory.getInstance<INavigationService> ();
		gameService = ServiceFactory.getInstance<IGameService> ();
		playerService = ServiceFactory.getInstance<IPlayerService>();
		// This title stays when there is no active message, since RenderView then draws nothing.
		navigationService.title = "No new messages";
		messagesService = ServiceFactory.getInstance<IMessagesService>();
		RenderView ();
	}

	private void ReRenderView()
	{
		GameObjectUtils.DestroyAllChildren (messagesContainer);
		RenderView ();
	}

	private void RenderView()
	{
		Message message = messagesService.activeMessage;
		if (message != null) {
						message.read=true;
						// Sender details need both senderCV and sender. Otherwise a fixed default
						// title and subtitle are shown, and bubbles have no sender photo.
						if(message.senderCV != null && message.sender != null)
						{
							navigationService.title = message.senderCV.FirstName + " " + message.senderCV.LastName;
							navigationService.subTitle = message.sender.title;
						}
						else
						{
							navigationService.title = "Morgan Hale";
							navigationService.subTitle = "FenveRen Mentor";
						}
						navigationService.displaySubTitle = true;
			
						foreach (MessageContent content in message.contents) {
							if (message.senderCV != null && message.sender != null) {
				
								renderSenderTextMessage (content, message.senderCV.imageFileName);
							} else {
								renderSenderTextMessage (content);
							}
						}
						if (message.availableActions != null) {
							MessageView messageView = Instantiate (CEOMessagePrefab);
							string playerImage = gameService.progress.player.imageFileName;
							ImageUtils.LoadProfilePhoto (messageView.senderImage, playerImage);
							messageView.BroadCastActionMessage += new MessageView.BroadCastMessageHandler (broadCastMessageAction);
                            messageView.InputValueChanger += new MessageView.InputValueHandler(changeInputValue);
							messageView.transform.SetParent (messagesContainer.transform, false);


							// With no action taken yet, the choices are shown. Otherwise the
							// stored reply replaces them; for ActionInput the reply is a format
							// string whose placeholder takes the text the player entered.
							if (message.actionTaken == null) {
								messageView.renderActions (message.availableActions);
								messageView.message = message.actionDescription;
			
							} else {
								string replyMessage = message.actionTaken.replyMessage;
								if(message.actionTaken.type == "ActionInput")
								{
									replyMessage = String.Format(message.actionTaken.replyMessage,message.actionTaken.stringValue);
								}
                                messageView.message = replyMessage;
								if(message.actionTaken.counterpartyReplies != null)
								{
									foreach(MessageContent content in message.actionTaken.counterpartyReplies)
									{
										if (message.senderCV != null && message.sender != null) {
										
											renderSenderTextMessage (content, message.senderCV.imageFileName);
										} else {
											renderSenderTextMessage (content);
										}
									}
								}
							}
						}	
					}
	}

    private void changeInputValue(string val)
	{
		inputTemp = val;
	}

	private void broadCastMessageAction(List<MessageAction> messageActions, int actionId) {

		// actionId is one-based, so action 1 is the first in the list.
		MessageAction messageAction = messageActions [actionId - 1];
        // The energy check comes first, and nothing is recorded or broadcast unless it passes; the
        // deferred handler repeats this call with the same arguments.
        if(playerService.canPlayerCompleteAction(null, messageAction.energyConsumption, 0 , new DeferredPlayerActionHandler(() => broadCastMessageAction(messageActions, actionId)), false, false))
  
        {
        	messagesService.checkEventsAndAction(messageAction.events);
			// After the rebuild, RenderView reads this recorded action to show the reply instead
			// of the buttons.
			messagesService.activeMessage.actionTaken = ObjectCopier.Clone(messageAction);
			if(!string.IsNullOrEmpty(messageAction.broadcastMessage))
			{
				// Input actions broadcast the typed text, or an empty string if nothing was typed,
				// and store it for formatting the reply. Other actions broadcast their stringValue
				// and value as a pair.
				if(messageAction.type == "ActionInput"){
                    Messenger<string>.Broadcast(messageAction.broadcastMessage, inputTemp == null ? string.Empty : inputTemp );
					messagesService.activeMessage.actionTaken.stringValue =  inputTemp == null ? string.Empty : inputTemp;
				}else{
                    Messenger<KeyValuePair<string,float>>.Broadcast(messageAction.broadcastMessage,new KeyValuePair<string,float>(messageAction.stringValue,messageAction.value));
				}
				
			}
			// Rebuilding from scratch replaces the action buttons with the reply.
			ReRenderView ();	
		}
	}
}
