/*
 * Serializable node of a match event tree: type, holder, probability, minute and child nodes.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MatchEventNode
{
    public MatchEventType type;
    public MatchEventHolderType holder;
    public int randomProbability;
    public int timeInMinutes;
    public List<MatchEventNode> children;
}
