using System;

/// <summary>
/// Named events with an argument of type T, kept by Messenger with the type.
/// </summary>
public static class Messenger<T>
{
    public static void AddListener(string eventType, Action<T> handler)
    {
        Messenger.Add(eventType, typeof(T), handler);
    }

    public static void RemoveListener(string eventType, Action<T> handler)
    {
        Messenger.Remove(eventType, typeof(T), handler);
    }

    /// <summary>
    /// Runs the event's handlers with arg1; with no handler it throws in REQUIRE_LISTENER mode, the
    /// mode used when none is given, as Messenger.Broadcast does.
    /// </summary>
    public static void Broadcast(string eventType, T arg1, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
    {
        ((Action<T>)Messenger.Find(eventType, typeof(T), mode))?.Invoke(arg1);
    }
}
