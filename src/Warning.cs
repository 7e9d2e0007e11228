/*
 * Serializable warning with just a title, which WarningsAlertView shows and compares.
 */
using System;

[Serializable]
public class Warning
{
    public string title;
}
