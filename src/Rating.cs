/*
 * A grade, its integer form, and the start and end of its range.
 */
using System;

[Serializable]
public class Rating
{
    public string grade;
    public int integerGrade;
    public int rangeStart;
    public int rangeEnd;
}
