/*
 * Serializable trigger of a type and limit, with events and messages.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MessageTrigger
{
    public string type;
    public int limit;
    public List<KeyValuePair<string, float>> events;
    public List<Message> messages;
}
