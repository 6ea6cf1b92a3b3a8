/*
 * Routes named events to handlers through one shared Instance. Each name maps to one combined
 * delegate, which adding or removing a handler rebuilds. Dispatch and PostEvent log the name and
 * call that name's handlers in turn. Adding one handler twice makes it run twice, and a name with
 * no handlers is only logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDispatcher
{
    public static readonly EventDispatcher Instance = new EventDispatcher();

    // Delegates are immutable, so a handler removed while an event is sent leaves that send intact.
    private Dictionary<string, Action<EventArgs>> handlers = new Dictionary<string, Action<EventArgs>>();

    public void AddEventHandler(string name, Action<EventArgs> handler)
    {
        handlers[name] = handlers.GetValueOrDefault(name) + handler;
    }

    public void RemoveEventHandler(string name, Action<EventArgs> handler)
    {
        handlers[name] = handlers.GetValueOrDefault(name) - handler;
    }

    public void Dispatch(string name)
    {
        PostEvent(name, EventArgs.Empty);
    }

    public void PostEvent(string name, EventArgs args)
    {
        Debug.Log("event " + name);
        handlers.GetValueOrDefault(name)?.Invoke(args);
    }
}
