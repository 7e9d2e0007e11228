/*
 * Serializable pair of a comment title and its text.
 */
using System;

[Serializable]
public class ViewComment
{
    public string title;
    public string text;
}
