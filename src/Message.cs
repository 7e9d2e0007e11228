/*
 * Serializable in-game message: its sender, contents, priority and read flags, energy cost,
 * offered actions and the one taken, and its expiry.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Message
{
    public float id;
    public int league;
    public int sendProbability;
    public bool highPriority;
    public bool important;
    public bool read;
    public bool expired;
    public int expiryTimeInWeeks;
    public float energyConsumption;
    public string broadcastMessage;
    public Position sender;
    public EmployeeCV senderCV;
    public string senderLocation;
    public string senderSectionLocation;
    public List<MessageContent> contents;
    public string actionDescription;
    public List<MessageAction> availableActions;
    public MessageAction actionTaken;
    /// <summary>
    /// Each event is a nested pair, an inner name and number paired with another number;
    /// expiryEvents and MessageAction.events share this shape.
    /// </summary>
    public List<KeyValuePair<KeyValuePair<string, float>, float>> events;
    public List<KeyValuePair<KeyValuePair<string, float>, float>> expiryEvents;
}
