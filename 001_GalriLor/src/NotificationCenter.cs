namespace GalriLor
{
    public interface IEventDispather
    {
        /// <summary>
        /// 注册事件
        /// </summary>
        /// <param name="listener"></param>
        void RegisterEvent(EventListener listener);

        /// <summary>
        /// 取消注册
        /// </summary>
        /// <param name="listener"></param>
        void UnRegisterEvent(EventListener listener);

        /// <summary>
        /// 发送一个事件
        /// </summary>
        /// <param name="evt"></param>
        void SendEvent(EventMessage evt);
    }

    /// <summary>
    /// Handler for a message sent through an IEventDispather.
    /// </summary>
    public delegate void EventHandle(EventMessage msg);

    /// <summary>
    /// UIComponent events pass the component that raised them.
    /// </summary>
    public delegate void EventCallBack(UnityEngine.MonoBehaviour mono);
}
