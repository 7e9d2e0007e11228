/*
 * Serializable effect change for values from rangeStart to rangeEnd in a league.
 */
using System;

[Serializable]
public class EffectRange
{
    public string effectOf;
    public string value;
    public int league;
    public int rangeStart;
    public int rangeEnd;
    public float effectChange;
}
