/*
 * Base for classes that listen to EventCenter. The IDs in listRst, or those added through
 * AddEvent, are each registered with one EventListener that calls the virtual OnEvent, so a
 * subclass overrides OnEvent and branches on evt.EventID. m_listeners maps each ID to its
 * listener, which stops an instance from registering an ID twice and keeps the exact listener for
 * unregistering.
 */
using System.Collections.Generic;

namespace GalriLor
{
    /// <summary>
    /// 事件基类
    /// </summary>
    public class EventBase
    {
        /// <summary>
        /// Filled by subclasses before RegisterEvent, and it must be non-null before AddEvent,
        /// which appends to it.
        /// </summary>
        protected List<string> listRst;//监听的列表  
        private bool m_registerYet;
        private Dictionary<string, EventListener> m_listeners = new Dictionary<string, EventListener>();
        /// <summary>
        /// 注册需要监听的事件
        /// </summary>
        protected void RegisterEvent()
        {
            // The flag makes repeat calls do nothing until UnRegisterEvent; an ID listed twice is
            // registered once because of the m_listeners check.
            if (m_registerYet)
                return;
            if (listRst != null)
            {
                for (int i = 0; i < listRst.Count; i++)
                {
                    if (!m_listeners.ContainsKey(listRst[i]))
                    {
                        EventListener handle = new EventListener(listRst[i], OnEvent, this);
                        Singleton<EventCenter>.Instance.RegisterEvent(handle);
                        m_listeners.Add(listRst[i], handle);
                    }
                }
            }
						m_registerYet = true;
        }

        /// <summary>
        /// 取消监听事件
        /// </summary>
        protected void UnRegisterEvent()
        {
            // Does nothing if neither RegisterEvent nor AddEvent has registered a listener.
            if (!m_registerYet && m_listeners.Count == 0)
                return;
            // Only IDs still in listRst are unregistered, and then the list is emptied, so a later
            // RegisterEvent registers nothing unless the subclass fills it again.
            m_registerYet = false;
            if (listRst != null)
            {
                for (int i = 0; i < listRst.Count; i++)
                {
                    if (m_listeners.ContainsKey(listRst[i]))
                    {
                        EventListener handle = m_listeners[listRst[i]];
                        Singleton<EventCenter>.Instance.UnRegisterEvent(handle);
                        m_listeners.Remove(listRst[i]);
                    }
                }
                listRst.Clear();
            }
        }
        /// <summary>
        /// 注册一个事件
        /// </summary>
        /// <param name="eventID">事件ID</param>
        protected void AddEvent(string eventID)
        {
            if (!m_listeners.ContainsKey(eventID))
            {
                listRst.Add(eventID);
                EventListener handle = new EventListener(eventID, OnEvent, this);
                Singleton<EventCenter>.Instance.RegisterEvent(handle);
                m_listeners.Add(eventID, handle);
            }
        }

        protected void SendEvent(string eventID, object sender = null, object content = null, int param = 0)
        {
            // Listeners run on this thread before the call returns.
            Singleton<EventCenter>.Instance.SendEvent(new EventMessage(eventID, sender, content, param));
        }
        /// <summary>
        /// 响应事件的处理
        /// </summary>
        /// <param name="evt"></param>
        protected virtual void OnEvent(EventMessage evt)
        {

        }
    }


}
