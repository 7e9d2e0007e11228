/*
 * A FutureEvent that also carries a string value.
 */
using System;

[Serializable]
public class FutureStringEvent : FutureEvent
{
    public string value;
}
