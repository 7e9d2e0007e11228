/*
 * Serializable event due in a given season and week, with an actioned flag.
 */
using System;

[Serializable]
public class FutureEvent
{
    public string incidentEvent;
    public int incidentSeason;
    public int incidentWeek;
    public bool actioned;
}
