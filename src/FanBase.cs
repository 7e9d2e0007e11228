/*
 * Serializable fan-base topic for a value range, with a hashtag, its hex colour and tweets.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class FanBase
{
    public string topic;
    public int rangeStart;
    public int rangeEnd;
    public string hashtag;
    public string hashtagHexColour;
    public List<Tweet> tweets;
}
