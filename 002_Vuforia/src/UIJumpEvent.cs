/*
 * Listens on the shared EventCenter for three screen-change event IDs and switches screens through
 * UIManager when one arrives. Init must run first: it builds the ID list and then registers one
 * listener per ID, all routed to OnEvent. Each listener is kept in m_listeners under its ID, which
 * is how later calls find it again. OnEvent picks the matching transition, which adds the next
 * screen before removing the current one.
 */
using System.Collections.Generic;
using UnityEngine;
using GalriLor;
/// <summary>
/// UI间跳转的事件
/// </summary>
public class UIJumpEvent : Singleton<UIJumpEvent>
{

    /// <summary>
    /// 存储所有事件及对应的监听列表
    /// [key]eventID [value] EventListener
    /// </summary>
    private Dictionary<string, EventListener> m_listeners = new Dictionary<string, EventListener>();

    /// <summary>
    /// Stays null until Init runs, so RegisterEvent and UnRegisterEvent must not be reached before
    /// Init.
    /// </summary>
    private List<string> m_eventList;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        m_eventList = new List<string>()
        {
            EventIDDefine.ScanUI_JumpDetailUI,
            EventIDDefine.QRCodeUI_JumpLoadingUI,
            EventIDDefine.ShareUI_CloseSelf
        };
        RegisterEvent();
    }


    /// <summary>
    /// 根据事件列表注册事件监听
    /// </summary>
    private void RegisterEvent()
    {
        for (int i = 0; i < m_eventList.Count; i++)
        {
            // Because of this check, calling Init a second time adds no extra listener for an ID
            // that is already registered.
            if (!m_listeners.ContainsKey(m_eventList[i]))
            {
                EventListener listener = new EventListener(m_eventList[i], OnEvent, this);
                EventCenter.Instance.RegisterEvent(listener);
                m_listeners.Add(m_eventList[i], listener);
            }
        }
    }


    /// <summary>
    /// 取消注册事件
    /// </summary>
    private void UnRegisterEvent()
    {
        for (int i = 0; i < m_eventList.Count; i++)
        {
            if (m_listeners.ContainsKey(m_eventList[i]))
            {
                EventListener listener = m_listeners[m_eventList[i]];
                EventCenter.Instance.UnRegisterEvent(listener);
                m_listeners.Remove(m_eventList[i]);
            }
        }
        // Once the list is cleared, RegisterEvent has nothing to register until Init builds the
        // list again.
        m_eventList.Clear();
    }


    /// <summary>
    /// 事件通知，执行监听的方法
    /// </summary>
    /// <param name="evt">事件类型</param>
    private void OnEvent(EventMessage evt)
    {
        switch (evt.EventID)
        {
            case EventIDDefine.ScanUI_JumpDetailUI:
                ScanUI_to_DetailUI();
                break;

            case EventIDDefine.QRCodeUI_JumpLoadingUI:
                QRcodeUI_to_LoadingUI();
                break;

            case EventIDDefine.ShareUI_CloseSelf:
                ShareUI_CloseSelf();
                break;

            // Any other ID is ignored.
            default:

                break;
        }
    }





    /// <summary>
    /// 扫描界面跳详情界面
    /// </summary>
    private void ScanUI_to_DetailUI()
    {
        // The detail screen is built with the scan screen's name and added before the scan screen
        // is removed.
        DetailUI det = new DetailUI(UIDefine.ScanUI);
        UIManager.Instance.AddUI(det);
        //关闭当前界面
        UIManager.Instance.RemoveUI<ScanUI>();
    }


    /// <summary>
    /// 二维码界面跳加载界面
    /// </summary>
    private void QRcodeUI_to_LoadingUI()
    {
        // The scene name is stored in GlobalMark before the loading screen is added.
        GlobalMark.Instance.SceneName = GlobalString.ARScene;
        UIManager.Instance.AddUI<LoadingUI>();
        //关闭当前界面
        UIManager.Instance.RemoveUI<QRCodeUI>();
    }


    /// <summary>
    /// 分享界面关闭自己
    /// </summary>
    private void ShareUI_CloseSelf()
    {
        UIManager.Instance.RemoveUI<ShareUI>();
    }
}
