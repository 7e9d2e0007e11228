/*
 * Serializable tweet data: sender name, user name, photo and text.
 */
using System;

[Serializable]
public class Tweet
{
    public string fromName;
    public string fromUserName;
    public string photo;
    public string description;
}
