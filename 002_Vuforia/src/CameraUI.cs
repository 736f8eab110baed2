/*
 * Photo screen: the take button asks ScreenCapture to capture the main camera, and the
 * CameraUI_TakeComplete event carries the path that opens a ShareUI. The name given to the
 * constructor decides where the back button returns. m_isTaking is set by the take button and
 * cleared only in TakeComplete, so both buttons do nothing while a capture is pending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GalriLor;
/// <summary>
/// 照相界面
/// </summary>
public class CameraUI : UIBase {

    bool m_isTaking = false;
    string m_lastUIName = string.Empty;
    public CameraUI(string name)
    {
        m_lastUIName = name;
    }
    protected override void PreLoadUI()
    {
        Singleton<ResourceManager>.Instance.AddLoadItem("UI/CameraUI", LoadBack, ResourceType.ASSET_PREFAB);
    }

    public void LoadBack(LoadItem item)
    {
        SetDisplay(item.ResAsset);
        AddChild(Singleton<UIManager>.Instance.GetUIRoot(), MyDisplay);
        MyDisplay.name = UIDefine.CameraUI;
        InitCom();
        // The event list is filled before RegisterEvent so the take-complete event is included.
        listRst = new List<string> { EventIDDefine.CameraUI_TakeComplete };
        RegisterEvent();
    }

    void InitCom ()
    {
        (FindComponent(UIDefine.CameraUI_TakeBtn)).ClickCallBack += OnTakeBtnCallBack;
        (FindComponent(UIDefine.CameraUI_BackBtn)).ClickCallBack += OnBackBtnCallBack;
    }

    void OnBackBtnCallBack(MonoBehaviour mono)
    {
        if (m_isTaking)
        {
            return;
        }
        // ScanUI is shown again with SetActive, while DetailUI is rebuilt with AddUI; any other
        // name just closes this screen.
        if (m_lastUIName.Equals(UIDefine.ScanUI))
        {
            Singleton<UIManager>.Instance.SetActive<ScanUI>(true);
        }
        else if (m_lastUIName.Equals(UIDefine.DetailUI))
        {
            Singleton<UIManager>.Instance.AddUI<DetailUI>();
        }
        Singleton<UIManager>.Instance.RemoveUI(this);
    }

    void OnTakeBtnCallBack(MonoBehaviour mono)
    {
        if (m_isTaking)
        {
            return;
        }
        m_isTaking = true;
        Singleton<ScreenCapture>.Instance.CaptureByCamera(Camera.main);
        
    }

    protected override void OnEvent(EventMessage evt)
    {
        base.OnEvent(evt);

        switch (evt.EventID)
        {
            case EventIDDefine.CameraUI_TakeComplete:
                TakeComplete(evt);
                break;
            default:
                break;
        }
    }

    void TakeComplete(EventMessage evt)
    {
        // The event content is read as the captured image's path string.
        string path = evt.GetContent<string>();

        ShareUI ui = new ShareUI(path);
        Singleton<UIManager>.Instance.AddUI(ui);

        m_isTaking = false;
    }
}
