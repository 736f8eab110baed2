/*
 * Binds an event ID to a handler delegate and an owner object; EventCenter files it under the ID
 * and calls handleEvent for each message with that ID.
 */
namespace GalriLor
{
    /// <summary>
    /// 事件处理对象
    /// </summary>
    public class EventListener
    {
        private string m_eventID;
        private EventHandle m_listenerFunc;
        private object m_owner;
        public EventListener(string eventID, EventHandle handle, object owner = null)
        {
            m_eventID = eventID;
            m_listenerFunc = handle;
            m_owner = owner;
        }
        public string EventID
        {
            get { return m_eventID; }
        }
        public EventHandle ListenerFunc
        {
            get { return m_listenerFunc; }
        }
        public object Owner
        {
            get { return m_owner; }
        }
        /// <summary>
        /// 处理事件
        /// </summary>
        /// <param name="evt"></param>
        public void handleEvent(EventMessage evt)
        {
            // A listener made with a null handler throws NullReferenceException here.
            m_listenerFunc(evt);
        }
    }
}
