/*
 * The named parent that a position belongs to.
 */
using System;

[Serializable]
public class PositionParent
{
    public string name;
}
