/*
 * Serializable community concern with initiative spaces, progress points and funding level.
 */
using System;

[Serializable]
public class CommunityConcern
{
    public string name;
    public int initiativeSpaces;
    public int progressPoints;
    public string fundingLevel;
}
