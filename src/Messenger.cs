using System;
using System.Collections.Generic;

/// <summary>
/// Named events between the game's parts. A listener hears an event dispatched with its own
/// argument type; Cleanup drops every listener (on a scene change).
/// </summary>
public static class Messenger
{
    static Dictionary<string, List<Delegate>> m_listeners = new Dictionary<string, List<Delegate>>();

    public static void AddListener(string eventType, Action handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T>(string eventType, Action<T> handler)
    {
        Add(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T>(string eventType, Action<T> handler)
    {
        Remove(eventType, handler);
    }

    public static void DispatchEvent(string eventType)
    {
        foreach (Delegate d in Listeners(eventType))
        {
            Action handler = d as Action;
            if (handler != null)
            {
                handler();
            }
        }
    }

    public static void DispatchEvent<T>(string eventType, T arg)
    {
        foreach (Delegate d in Listeners(eventType))
        {
            Action<T> handler = d as Action<T>;
            if (handler != null)
            {
                handler(arg);
            }
        }
    }

    public static void Cleanup()
    {
        m_listeners.Clear();
    }

    static void Add(string eventType, Delegate handler)
    {
        List<Delegate> list;
        if (!m_listeners.TryGetValue(eventType, out list))
        {
            list = new List<Delegate>();
            m_listeners[eventType] = list;
        }
        list.Add(handler);
    }

    static void Remove(string eventType, Delegate handler)
    {
        List<Delegate> list;
        if (m_listeners.TryGetValue(eventType, out list))
        {
            list.Remove(handler);
        }
    }

    // A copy, so a listener may add or remove listeners while the event is dispatched.
    static Delegate[] Listeners(string eventType)
    {
        List<Delegate> list;
        return m_listeners.TryGetValue(eventType, out list) ? list.ToArray() : new Delegate[0];
    }
}
