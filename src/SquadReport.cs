/*
 * A titled section of the squad report, holding its comments.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SquadReport
{
    public string reportSection;
    public string commentTopic;
    public List<Comment> comments;
}
