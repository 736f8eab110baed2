/*
 * Base component that remembers its own event subscriptions by name and mirrors each add and
 * remove in the EventCenter singleton, so a subclass can drop all of them in one call.
 */
using System.Collections.Generic;
using UnityEngine;
using GalriLor;

public class MonoBase : MonoBehaviour
{
    private Dictionary<string, EventListener> m_listener = new Dictionary<string, EventListener>();

    /// <summary>
    /// 自定义事件系统- 事件注册
    /// </summary>
    /// <param name="name">事件监听名</param>
    /// <param name="func">事件处理委托</param>
    public void RegisterMessage(string name, EventHandle func)
    {
        // A name already present is ignored, so a second handler for the same name is never
        // registered.
        if (!m_listener.ContainsKey(name))
        {
            EventListener _eventLisener = new EventListener(name, func, this);
            m_listener.Add(name, _eventLisener);
            Singleton<EventCenter>.Instance.RegisterEvent(_eventLisener);
        }
    }
    /// <summary>
    /// 除注册
    /// </summary>
    /// <param name="name"></param>
    public void UnRegisterMessage(string name)
    {
        if (m_listener.ContainsKey(name))
        {
            Singleton<EventCenter>.Instance.UnRegisterEvent(m_listener[name]);
            m_listener.Remove(name);
        }
    }
    /// <summary>
    /// 除注册所有
    /// </summary>
    public void UnRegisterAllMessage()
    {
        foreach (EventListener _listener in m_listener.Values)
        {
            Singleton<EventCenter>.Instance.UnRegisterEvent(_listener);
        }
        // Clearing after the loop avoids modifying the dictionary while it is being enumerated.
        m_listener.Clear();

    }

}
