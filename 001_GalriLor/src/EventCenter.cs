/*
 * Routes messages by event ID. Each ID maps to a list of listeners in registration order, and
 * sending calls each listener's handler in that order on the calling thread. A listener added
 * twice is called twice.
 */
using System.Collections.Generic;

namespace GalriLor
{
    /// <summary>
    /// 事件管理中心
    /// </summary>
    public class EventCenter : Singleton<EventCenter>, IEventDispather
    {
        private Dictionary<string, List<EventListener>> m_listeners = new Dictionary<string, List<EventListener>>();
        /// <summary>
        /// 注册一个事件
        /// </summary>
        /// <param name="listener">事件处理对象</param>
        public void RegisterEvent(EventListener listener)
        {
            // A list is created on first use and is kept even after it becomes empty.
            List<EventListener> list = null;
            if (m_listeners.TryGetValue(listener.EventID, out list))
            {
                list.Add(listener);
            }
            else
            {
                list = new List<EventListener>();
                m_listeners.Add(listener.EventID, list);
                list.Add(listener);
            }
            DebugEx.Log("RegisterEvent: " + listener.EventID + ", " + listener.ListenerFunc);
        }
        /// <summary>
        /// 取消注册事件
        /// </summary>
        /// <param name="listener">事件处理对象</param>
        public void UnRegisterEvent(EventListener listener)
        {
            // Removes the first registration of this exact listener object; an unknown ID or
            // listener changes nothing.
            List<EventListener> list = null;
            if (m_listeners.TryGetValue(listener.EventID, out list))
            {
                if (list != null)
                {
                    list.Remove(listener);
                    DebugEx.Log("UnRegisterEvent: " + listener.EventID + ", " + listener.ListenerFunc);
                }
            }
        }
        /// <summary>
        /// 派发事件
        /// </summary>
        /// <param name="evt"></param>
        public void SendEvent(EventMessage evt)
        {
            List<EventListener> list = null;
            if (m_listeners.TryGetValue(evt.EventID, out list))
            {
                DebugEx.Log("SendEvent: " + evt.EventID + ", ");
                // The copy lets handlers register or unregister during dispatch: a listener
                // removed mid-dispatch is still called this time, and one added mid-dispatch is
                // not. An ID with no list is dropped silently.
                var arr = list.ToArray();
                for (int i = 0; i < arr.Length; i++)
                {
                    arr[i].handleEvent(evt);
                }
            }
        }
        /// <summary>
        /// 派发事件
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="sender"></param>
        /// <param name="content"></param>
        /// <param name="param"></param>
        public void SendEvent(string eventID, object sender = null, object content = null, int param = 0)
        {
            // Builds the message and uses the same dispatch as the other overload.
            Singleton<EventCenter>.Instance.SendEvent(new EventMessage(eventID, sender, content, param));
        }
    }
}
