/*
 * Shows the QR-code scanning screen and connects it to a ScanningQRCode component on the same
 * display object. When the prefab has loaded, the screen is attached under the UI root. The
 * scanner component is reused if present or added if not, and it is given the preview image, the
 * scan box and two text labels. The scanner reports progress by sending tip strings as
 * QRCodeUI_RefreshTip events, and OnEvent writes them into the tip label. The back button shuts
 * the scanner down and swaps this screen for StartUI, except while a server check is pending.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GalriLor;

/// <summary>
/// 二维码UI
/// </summary>
public class QRCodeUI : UIBase
{
    private RawImage m_rawImageBg;
    private Image m_imageScan;

    private ScanningQRCode m_scanQRcode;

    private UIComponent m_tipText;

    public QRCodeUI() : base() { }


    /// <summary>
    /// 预加载UI资源
    /// </summary>
    protected override void PreLoadUI()
    {
        // Loading is asynchronous, so nothing on this screen exists until LoadBack runs with the
        // prefab.
        Singleton<ResourceManager>.Instance.AddLoadItem("UI/QRCodeUI", LoadBack, ResourceType.PREFAB);
    }

    public void LoadBack(LoadItem item)
    {
        SetDisplay(item.ResAsset);
        AddChild(Singleton<UIManager>.Instance.GetUIRoot(), MyDisplay);
        MyDisplay.name = UIDefine.QRCodeUI;

        // 添加组件						
        InitCom();
    }

    private void InitCom()
    {
        m_rawImageBg = FindChildByPath(UIDefine.QRCodeUI_RawImageBg).GetComponent<RawImage>();
        m_imageScan = FindChildByPath(UIDefine.QRCodeUI_RawImageBg + "/" + UIDefine.QRCodeUI_Box).GetComponent<Image>();
        m_tipText = this.FindComponent(UIDefine.QRCodeUI_RawImageBg + "/" + UIDefine.QRCodeUI_TipText);
        // Shows the scan prompt before the scanner has sent any tip.
        OnRefreshTipText(GlobalString.ScanStr);

        m_scanQRcode = MyDisplay.GetComponent<ScanningQRCode>();
        if (null == m_scanQRcode)
        {
            m_scanQRcode = MyDisplay.AddComponent<ScanningQRCode>();
        }
        // The scanner's camera coroutine uses these two images to size its decode crop, so they
        // are handed over right after the component is obtained.
        m_scanQRcode.SetRawImage(m_rawImageBg, m_imageScan);
        m_scanQRcode.SetText(FindChildByPath("Text").GetComponent<Text>(), FindChildByPath("deviceInfo").GetComponent<Text>());

        this.FindComponent(UIDefine.QRCodeUI_BackBtn).ClickCallBack += OnBackBtnCallBack;

        //侦听UI消息 
        listRst = new List<string>();
        // This is the only event ID added before RegisterEvent, and OnEvent below handles it.
        listRst.Add(EventIDDefine.QRCodeUI_RefreshTip);

        RegisterEvent();
    }

    private void OnBackBtnCallBack(MonoBehaviour mono)
    {
        // While IsChecking is true, the press is ignored, and the user must wait for the server
        // reply to finish.
        if (m_scanQRcode && m_scanQRcode.IsChecking)
        {
            return;
        }

        if (m_scanQRcode != null)
        {
            // The camera is released before this screen goes away, and the reference is cleared so
            // a second press cannot quit it again.
            m_scanQRcode.OnQuit();
            m_scanQRcode = null;
        }

        Singleton<UIManager>.Instance.AddUI<StartUI>();
        Singleton<UIManager>.Instance.RemoveUI<QRCodeUI>();
    }

    protected override void OnEvent(EventMessage evt)
    {
        base.OnEvent(evt);
        switch (evt.EventID)
        {
            case EventIDDefine.QRCodeUI_RefreshTip:
                // The scanner sends the tip text as a string content.
                string strTip = evt.GetContent<string>();
                OnRefreshTipText(strTip);
                break;
        }
    }

    private void OnRefreshTipText(string str)
    {
        // A tip that arrives before InitCom has found the label is dropped instead of throwing.
        if (m_tipText != null)
        {
            m_tipText.TextString = str;
        }
    }

    private void OnCloseSelf()
    {
        Singleton<UIManager>.Instance.RemoveUI<QRCodeUI>();
        Singleton<UIManager>.Instance.AddUI<LoadingUI>();
    }
}
