/*
 * Serializable tutorial: its level, a shown flag and the route nodes of its screens.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Tutorial
{
    public int level;
    public bool shown;
    public List<RouteNode> screens;
}
