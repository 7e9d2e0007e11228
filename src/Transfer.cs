/*
 * Serializable transfer news item: a headline and its body text.
 */
using System;

[Serializable]
public class Transfer
{
    public string newsHeadline;
    public string newsContent;
}
