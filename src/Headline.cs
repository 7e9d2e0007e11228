/*
 * Serializable headline of a type for a value range, with text and image.
 */
using System;

[Serializable]
public class Headline
{
    public string type;
    public float rangeStart;
    public float rangeEnd;
    public string text;
    public string image;
}
