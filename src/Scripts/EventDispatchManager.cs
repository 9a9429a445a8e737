/*
 * Keeps one multicast Action per EventEnum value. Handlers are combined onto it and run in the
 * order they were added when that type is dispatched.
 */
using System;
using System.Collections.Generic;

public enum EventEnum
{
    RAY_CAST_HIT
}

/// <summary>
/// 事件参数
/// </summary>
public class EventParams
{
}

/// <summary>
/// 事件分发：按事件类型注册监听，分发时逐个调用
/// </summary>
public class EventDispatchManager
{
    Dictionary<EventEnum, Action<EventParams>> mListeners = new Dictionary<EventEnum, Action<EventParams>>();

    public void AddEventListener(EventEnum type, Action<EventParams> handler)
    {
        Action<EventParams> listeners;
        mListeners.TryGetValue(type, out listeners);
        // An absent key leaves listeners null, and null + handler is just handler; adding the same
        // handler twice makes it run twice.
        mListeners[type] = listeners + handler;
    }

    public void DispatchEvent(EventEnum type, EventParams param)
    {
        Action<EventParams> listeners;
        if (mListeners.TryGetValue(type, out listeners) && listeners != null)
        {
            listeners(param);
        }
    }
}
