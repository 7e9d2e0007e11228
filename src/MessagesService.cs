/*
 * Drives the player's inbox from game events. Events arriving over Messenger are appended to a
 * history and matched against triggers loaded from static data. A chosen message is cloned, given
 * a sender, added to received messages, scheduled to expire, and pushed on a stack read by
 * peekMessage and getMessage. Start must set up services, data and listeners before events arrive.
 * Direct sends, objective completion and expiry also arrive as broadcasts carrying a float id or
 * index.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MessagesService : Singleton<MessagesService>, IService, IMessagesService {

    private IFutureEventsService futureEventsService;
    private IStaticDataService staticDataService;
    private IGameService gameService;
    private IPersonnelService personnelService;
    private IPlayerService playerService;
    private INavigationService navigationService;

    public List<EducationalMessage> educationalMessages { get; private set; }

    /// <summary>
    /// Triggers from static data; each holds a type, an event pattern, a limit and candidate
    /// messages.
    /// </summary>
    private List<MessageTrigger> messageTriggers;
    private Stack<Message> messageStack;
    /// <summary>
    /// Every recorded event in arrival order; sequence triggers compare its tail, random triggers
    /// its last entry.
    /// </summary>
    private List<KeyValuePair<string, float>> events;

    public Message activeMessage { get; set; }

    public void initialiseServices()
    {
        gameService = ServiceFactory.getInstance<IGameService>();
        personnelService = ServiceFactory.getInstance<IPersonnelService>();
        futureEventsService = ServiceFactory.getInstance<IFutureEventsService>();
        staticDataService = ServiceFactory.getInstance<IStaticDataService>();
        playerService = ServiceFactory.getInstance<IPlayerService>();
        navigationService = ServiceFactory.getInstance<INavigationService>();
    }

    public void initialisePublicVariables()
    {
        educationalMessages = staticDataService.getStaticData<EducationalMessage>("EducationalMessages");
    }

    public void initialisePrivateVariables()
    {
        messageTriggers = getMessageTriggers();
        messageStack = new Stack<Message>();
        events = new List<KeyValuePair<string, float>>();
    }

    // Use this for initialization
    void Start()
    {
        initialiseServices();
        initialisePublicVariables();
        initialisePrivateVariables();

        // Listeners are added after initialisation so incoming broadcasts find the triggers and
        // history ready.
        Messenger<KeyValuePair<string, float>>.AddListener("event", recordEvent);
        Messenger<float>.AddListener("messageExpiry", handleMessageExpiry);
        Messenger<float>.AddListener("sendMessageById", sendMessageById);
        Messenger<float>.AddListener("completeObjectiveById", completeObjectiveById);
    }

    public void checkForHighPriorityMessages()
    {
        // Takes the first unread high-priority message in received order; sendMessage calls this
        // after every send, so such a message is shown again with each new message until it is
        // marked read.
        Message highPriority = gameService.progress.player.receivedMessages.FindAll(x => x.highPriority == true && x.read == false).FirstOrDefault();
        if(highPriority != null)
        {
            activeMessage = highPriority;
            // Each new view gets a handler that opens the Messages scene when clicked.
            AlertUtils.DisplayHighImportanceMessageView(highPriority).Click += goToMessage; 
        }
    }

    private void goToMessage()
    {
        navigationService.provideForwardRouteToScene("Messages", false, true);
    }

    private void sendMessageById(float id)
    {
        Message messageToSend = null;
        // All with a constant true just visits every trigger; the first one holding the id wins,
        // and the send skips type, probability and limit checks.
        this.messageTriggers.All(trigger =>
        {
            if (messageToSend == null)
            {
                messageToSend = trigger.messages.Where(x => x.id == id).Take(1).FirstOrDefault();
            }
            return true;
        });

        if (messageToSend != null)
        {
            this.attemptMessageSending(messageToSend);
        }
    }

    private void completeObjectiveById(float id)
    {
        Objective objectiveToComplete = null;
        // Objectives are grouped by category; the first category containing the id supplies the
        // objective, which is then updated by name.
        gameService.progress.player.objectives.All(category =>
        {
            if (objectiveToComplete == null)
            {
                objectiveToComplete = category.Value.Find(x => x.id == id);
            }
            return true;
        });
        if (objectiveToComplete != null)
        {
            playerService.updateObjective(objectiveToComplete.name, 1, true, true);

        }
    }

    private void handleMessageExpiry(float index)
    {
        // The index is the position sendMessage recorded (Count - 1 right after adding), so it
        // stays valid only while receivedMessages is only appended to.
        int intIndex = Mathf.RoundToInt(index);
        Message expiredMessage = gameService.progress.player.receivedMessages[intIndex];
        checkEventsAndAction(expiredMessage.expiryEvents);
        // Unanswered messages lose their actions on expiry; answered ones keep them.
        if (expiredMessage.actionTaken == null)
        {
            expiredMessage.availableActions = null;
        }
        
        // Marking expired lets triggers send the same message id again.
        expiredMessage.expired = true;
    }

    public void recordEvent (KeyValuePair<string, float> eventMessage)
    {
        // The event is stored before checking, so every trigger sees it as the newest entry.
        events.Add(eventMessage);
        checkMessageTriggerSatisfied();
    }

    public void checkMessageTriggerSatisfied()
    {
        foreach (MessageTrigger messageTrigger in messageTriggers)
        {
            // Type strings other than these three are ignored.
            switch (messageTrigger.type)
            {
                case "SEQUENCE":
                    {
                        this.handleSequenceTrigger(messageTrigger);
                        break;
                    }
                case "RANDOM":
                    {
                        this.handleRandomTrigger(messageTrigger);
                        break;
                    }
                    case "RANDOMWEEKLY":
                    {
                        this.handleRandomWeeklyTrigger(messageTrigger);
                        break;
                    }
            }
        }
    }

    private void handleRandomWeeklyTrigger (MessageTrigger msgTrigger)
    {
        KeyValuePair <string, float> lastEvent = events.LastOrDefault();
        string lastEventKey = lastEvent.Key;
        KeyValuePair<string, float> lastMsgTriggerEvent = msgTrigger.events.LastOrDefault();
        // Only keys are compared: the newest event must share its key with the trigger's last
        // event, whatever the values.
        if (lastEventKey == lastMsgTriggerEvent.Key)
        {
            // Except drops candidates already present in received messages, according to Message
            // equality.
            List<Message> messagesAvail = msgTrigger.messages.Except(gameService.progress.player.receivedMessages).ToList();
            if (messagesAvail.Count() > 0)
            {
                int randomIndex = Singleton<RandomNumberService>.Instance.Range(0, messagesAvail.Count()- 1);
                // used to limit messages to one per game (Limit of -1 prevents any limits)
                // used to check the game is in the relevant league lvl (avail values are -1 or 1)
                if ((msgTrigger.limit == -1 || (gameService.progress.player.receivedMessages.FindAll(x => x.id == messagesAvail[randomIndex].id).Count() < msgTrigger.limit)) &&
                    (messagesAvail[randomIndex].league == gameService.progress.club.seasons[gameService.progress.club.season_id].league_id || messagesAvail[randomIndex].league < 0))
                {
                    // Unlike handleRandomTrigger, the pass threshold here comes from each
                    // message's sendProbability.
                    int randomProbability = Singleton<RandomNumberService>.Instance.Range(0, 100);
                    if (randomProbability < messagesAvail[randomIndex].sendProbability) //The message has the specified probability of falling through
                    {
                        Message sentMessage = gameService.progress.player.receivedMessages.FindLast(x => x.id == messagesAvail[randomIndex].id);
                        // A message is sent only if never received or its latest received copy has
                        // expired, so an active copy blocks a duplicate.
                        if (sentMessage == null)
                        {
                            this.attemptMessageSending(messagesAvail[randomIndex]);
                        }
                        else if (sentMessage != null && sentMessage.expired)
                        {
                            this.attemptMessageSending(messagesAvail[randomIndex]);
                        }
                    }
                }
            }
        }
    }

    private void handleRandomTrigger(MessageTrigger msgTrigger)
    {
        KeyValuePair<string, float> lastEvent = events.LastOrDefault();
        string lastEventKey = lastEvent.Key;
        KeyValuePair<string, float> lastMsgTriggerEvent = msgTrigger.events.LastOrDefault();
        if (lastEventKey == lastMsgTriggerEvent.Key)
        {
            List<Message> messagesAvail = msgTrigger.messages.Except(gameService.progress.player.receivedMessages).ToList();
            if (messagesAvail.Count > 0)
            {
                int randomIndex = Singleton<RandomNumberService>.Instance.Range(0, messagesAvail.Count() - 1);
                // used to limit messages to one per game (Limit of -1 prevents any limits)
                // used to check the game is in the relevant league lvl (avail values are -1 or 1)
                if ((msgTrigger.limit == -1 || (gameService.progress.player.receivedMessages.FindAll(x => x.id == messagesAvail[randomIndex].id).Count() < msgTrigger.limit)) &&
                    (messagesAvail[randomIndex].league == gameService.progress.club.seasons[gameService.progress.club.season_id].league_id || messagesAvail[randomIndex].league < 0))                {

                    int randomProbability = Singleton<RandomNumberService>.Instance.Range(0, 100);
                    // A fixed threshold of 20 replaces the per-message sendProbability used by the
                    // weekly and sequence handlers.
                    if (randomProbability < 20) //The message has a percentage chance of falling through
                    {
                        Message sentMessage = gameService.progress.player.receivedMessages.FindLast(x => x.id == messagesAvail[randomIndex].id);
                        if (sentMessage == null)
                        {
                            this.attemptMessageSending(messagesAvail[randomIndex]);
                        }
                        else if (sentMessage != null && sentMessage.expired)
                        {
                            this.attemptMessageSending(messagesAvail[randomIndex]);
                        }
                    }
                }
            }
        }
    }

    private void handleSequenceTrigger(MessageTrigger msgTrigger)
    {
        // Takes the last N events, N being the pattern length; with fewer events Skip gets a
        // negative count and returns them all, and the shorter length makes SequenceEqual false.
        List<KeyValuePair<string, float>> previousEvents = events.Skip(events.Count() - msgTrigger.events.Count()).ToList();
        // Pairs compare by key and value, so the tail must match the pattern exactly and in order:
        // a pattern of ("a", 1), ("a", 1) matches only after two consecutive ("a", 1) events.
        if (previousEvents.SequenceEqual(msgTrigger.events))
        {
            // it is time to send some messages
            foreach (Message msg in msgTrigger.messages)
            {
                // checks if the message is relevant to the particular leauge stage. Value '-1' means always send, value '1' is only for lvl 1 league
                if(msg.league == gameService.progress.club.seasons[gameService.progress.club.season_id].league_id || msg.league < 0)
                {
                    // Each message in the trigger is tested separately, so one matching sequence
                    // can send several; the checks run league, probability, limit, then expiry.
                    int randomProbability = Singleton<RandomNumberService>.Instance.Range(0, 100);
                    if (msg.sendProbability > randomProbability) //The message has a percentage chance of falling through
                    {
                        // used to limit messages to one per game (Limit of -1 prevents any limits)
                        if (msgTrigger.limit == -1 || (gameService.progress.player.receivedMessages.FindAll(x => x.id == msg.id).Count() < msgTrigger.limit))
                        {
                            Message sentMessage = gameService.progress.player.receivedMessages.FindLast(x => x.id == msg.id);
                            if (sentMessage == null)
                            {
                                this.attemptMessageSending(msg);
                            }
                            else if (sentMessage != null && sentMessage.expired)
                            {
                                this.attemptMessageSending(msg);
                            }
                        }
                    }
                }
            }
        }
    }

    private void attemptMessageSending(Message message)
    {
        // Cloning leaves the trigger's stored message untouched, so each send gets its own copy
        // and sender.
        message = ObjectCopier.Clone(message);
        if (message.sender != null)
        {
            // A named employee is used directly; otherwise the sender is looked up by location.
            if (message.sender.employee != null)
            {
                message.senderCV = message.sender.employee;
                this.sendMessage(message);
            }
            else
            {
                // Location matching ignores case; any location other than department or facility
                // sends nothing.
                switch (message.senderLocation.ToLower())
                {
                    case "department":
                    {
                        message = ObjectCopier.Clone(message);
                        // Department lookups use the section and the sender's title; facility
                        // lookups use the section alone.
                        message.senderCV = personnelService.searchForEmployeeInDepartments(message.senderSectionLocation, message.sender.title);
                        this.sendMessage(message);
                        break;
                    }
                    case "facility":
                    {
                        message = ObjectCopier.Clone(message);
                        message.senderCV = personnelService.searchForEmployeeInFacilities(message.senderSectionLocation);
                        this.sendMessage(message);
                        break;
                    }
                    default:
                    {
                        return;
                    }
                }
            }
        }
        else if (message.senderLocation == null && message.senderSectionLocation == null)
        {
            // Without a sender, the message goes out only when neither location is set.
            this.sendMessage(message);
        }
    }

    public void checkEventsAndAction(List<KeyValuePair<KeyValuePair<string, float>, float>> events)
    {
        // A null list schedules nothing.
        if (events == null)
        {
            return;
        }
        foreach (KeyValuePair<KeyValuePair<string, float>, float> scheduledEvent in events)
        {
            // Each entry is ((name, value), delay): the name and inner value are scheduled, and
            // the outer value, rounded to an int, goes in the same position as expiryTimeInWeeks
            // in sendMessage.
            futureEventsService.addFutureValueEvent(scheduledEvent.Key.Key, Mathf.RoundToInt(scheduledEvent.Value), scheduledEvent.Key.Value);
        }
    }

    public void replaceStringsWithPredefinedStrings(Message message)
    {
        message.actionDescription = StringHelperUtils.replacePreDefinedStrings(message.actionDescription);

        // The sender's last name is rewritten only when both sender and senderCV are set.
        if (message.senderCV != null && message.sender != null)
        {
            message.senderCV.LastName = StringHelperUtils.replacePreDefinedStrings(message.senderCV.LastName);
        }

        // contents is read without a null check, so every sent message needs a contents list.
        for (int i = 0; i < message.contents.Count; i++)
        {
            message.contents[i].messageText = StringHelperUtils.replacePreDefinedStrings(message.contents[i].messageText);
        }

        if (message.availableActions != null)
        {
            for (int i = 0; i < message.availableActions.Count; i++)
            {
                message.availableActions[i].name = StringHelperUtils.replacePreDefinedStrings(message.availableActions[i].name);
                message.availableActions[i].replyMessage = StringHelperUtils.replacePreDefinedStrings(message.availableActions[i].replyMessage);
            }
        }
    }

    public void sendMessage(Message message)
    {
        // A message whose resolved sender equals the player is dropped.
        if (message.senderCV == gameService.progress.player)
        {
            return;
        }

        // Adding before scheduling expiry makes Count - 1 this message's index for
        // handleMessageExpiry.
        gameService.progress.player.receivedMessages.Add(message);

        // Substitution runs after the add on the same object, so the stored entry ends up with the
        // replaced text.
        this.replaceStringsWithPredefinedStrings(message);

        this.checkEventsAndAction(message.events);
        Messenger<float>.Broadcast("energyConsumption", message.energyConsumption);
        // An empty or missing broadcastMessage broadcasts nothing.
        if (message.broadcastMessage != null && !message.broadcastMessage.Equals(string.Empty))
        {
            Messenger.Broadcast(message.broadcastMessage);
        }
        futureEventsService.addFutureValueEvent("messageExpiry", message.expiryTimeInWeeks, gameService.progress.player.receivedMessages.Count - 1);
        messageStack.Push(message);
        Messenger.Broadcast("messageCountUpdate");
        // Runs last so a high-priority message just sent is already in receivedMessages.
        this.checkForHighPriorityMessages();
    }

    public Message peekMessage()
    {
        if (messageStack.Count == 0)
        {
            return null;
        }

        return messageStack.Peek();
    }

    public int getMessageCount()
    {
        // Counts unread received messages, independent of the stack, so popping does not change
        // it.
        return gameService.progress.player.receivedMessages.Count(message => !message.read);
    }

    private List<MessageTrigger> getMessageTriggers()
    {
        return staticDataService.getStaticData<MessageTrigger>("Messages");
    }

    public Message getMessage()
    {
        if (messageStack.Count == 0)
        {
            return null;
        }

        // Removes and returns the most recent message; earlier ones wait beneath it.
        return messageStack.Pop();
    }
}
