/*
 * Carries one event: an ID used for routing, plus an optional sender, content object and integer,
 * all set in the constructor and read through getters only.
 */
namespace GalriLor
{
    /// <summary>
    /// 事件对象
    /// </summary>
    public class EventMessage
    {
        /// <summary>
        /// 空消息
        /// </summary>
        public static EventMessage EmptyMsg = new EventMessage(string.Empty, null, null, 0);
        private string m_eventID;
        private object m_sender;
        private object m_content;
        private int m_parama;
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="sender"></param>
        /// <param name="content"></param>
        /// <param name="parama"></param>
        public EventMessage(string eventID, object sender = null, object content = null, int parama = 0)
        {
            m_eventID = eventID;
            m_sender = sender;
            m_content = content;
            m_parama = parama;
        }
        public string EventID
        {
            get { return m_eventID; }
        }
        public object Sender
        {
            get { return m_sender; }
        }
        public object Content
        {
            get { return m_content; }
        }
        public int Parama
        {
            get { return m_parama; }
        }
        /// <summary>
        /// 获取改对象类型的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetContent<T>()
        {
            //发送的类型和接收的类型一致
            if (m_content != null && (m_content is T))
            {
                return (T)m_content;
            }
            // Content of another type, or null content, gives the type's default instead of
            // throwing. A string content read with GetContent<int>() returns 0, and with
            // GetContent<string>() returns the string.
            return default(T);
        }
    }
}
