/*
 * Serializable record holding a text with its rangeStart and rangeEnd bounds.
 */
using System;

[Serializable]
public class SummaryItem
{
    public float rangeStart;
    public int rangeEnd;
    public string text;
}
