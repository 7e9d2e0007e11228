using System;
using System.Collections.Generic;

/// <summary>
/// Named events without an argument; Messenger&lt;T&gt; carries one of type T. Handlers are kept by
/// event name and argument type, so a Messenger&lt;string&gt; broadcast never reaches a
/// Messenger&lt;float&gt; handler of the same name. A handler added twice runs twice.
/// </summary>
public static class Messenger
{
    private static Dictionary<(string, Type), Delegate> eventTable = new Dictionary<(string, Type), Delegate>();

    public static void AddListener(string eventType, Action handler)
    {
        Add(eventType, null, handler);
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        Remove(eventType, null, handler);
    }

    /// <summary>
    /// Runs the event's handlers. With no handler it throws in REQUIRE_LISTENER mode, the mode used
    /// when none is given: NavigationService counts on that to step back past a panel that has closed.
    /// </summary>
    public static void Broadcast(string eventType, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
    {
        ((Action)Find(eventType, null, mode))?.Invoke();
    }

    internal static void Add(string eventType, Type argumentType, Delegate handler)
    {
        Delegate handlers;
        eventTable.TryGetValue((eventType, argumentType), out handlers);
        eventTable[(eventType, argumentType)] = Delegate.Combine(handlers, handler);
    }

    internal static void Remove(string eventType, Type argumentType, Delegate handler)
    {
        Delegate handlers;
        if (eventTable.TryGetValue((eventType, argumentType), out handlers))
        {
            handlers = Delegate.Remove(handlers, handler);
            if (handlers == null)
            {
                eventTable.Remove((eventType, argumentType));
            }
            else
            {
                eventTable[(eventType, argumentType)] = handlers;
            }
        }
    }

    internal static Delegate Find(string eventType, Type argumentType, MessengerMode mode)
    {
        Delegate handlers;
        if (!eventTable.TryGetValue((eventType, argumentType), out handlers) && mode == MessengerMode.REQUIRE_LISTENER)
        {
            throw new InvalidOperationException("Nobody listens to the event " + eventType);
        }
        return handlers;
    }
}
