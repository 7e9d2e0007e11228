/*
 * Serializable part of a message: a text and an image name.
 */
using System;

[Serializable]
public class MessageContent
{
    public string messageText;
    public string messageImage;
}
