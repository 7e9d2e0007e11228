/*
 * Serializable comment text with a grade and a grade difference.
 */
using System;

[Serializable]
public class Comment
{
    public string grade;
    public int gradeDifference;
    public string commentText;
}
