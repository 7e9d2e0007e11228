/*
 * A FutureEvent that also carries a numeric value.
 */
using System;

[Serializable]
public class FutureValueEvent : FutureEvent
{
    public float value;
}
