/*
 * An objective made of steps; the views show each step against the group's currentValue.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ObjectiveGroup : Objective
{
    public List<Objective> objectives;
}
