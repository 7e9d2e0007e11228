/*
 * Serializable action offered by a message: name, type, energy cost, reply texts and events;
 * MessageView shows an input field for the type ActionInput.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MessageAction
{
    public string name;
    public string type;
    public int energyConsumption;
    public string broadcastMessage;
    public string stringValue;
    public float value;
    public string replyMessage;
    public List<MessageContent> counterpartyReplies;
    public List<KeyValuePair<KeyValuePair<string, float>, float>> events;
}
