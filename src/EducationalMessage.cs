/*
 * Serializable educational message with an id, a title and its text.
 */
using System;

[Serializable]
public class EducationalMessage
{
    public string id;
    public string title;
    public string text;
}
