/*
 * Help screen that pages through numbered images using previous and next buttons. InitCom hides
 * the placeholder images, collects the numbered pages into m_imgList and wires up the buttons;
 * UpdateDisplay then shows only the page at m_index.
 */
using GalriLor;
using UnityEngine;
using System.Collections.Generic;

public class HelpUI : UIBase
{
    private int m_index = 0;

    private List<UIComponent> m_imgList = new List<UIComponent>();

    protected override void PreLoadUI()
    {
        Singleton<ResourceManager>.Instance.AddLoadItem("UI/HelpUI", LoadBack, ResourceType.GAMEOBJECT);
    }

    public void LoadBack(LoadItem item)
    {
        SetDisplay(item.ResAsset);
        AddChild(Singleton<UIManager>.Instance.GetUIRoot(), MyDisplay);

        MyDisplay.name = UIDefine.HelpUI;

        InitCom();
    }

    private void InitCom()
    {
        m_index = 0;

        // Names run from suffix 01 up to 98, since D2 formats 1 as "01". The first missing name
        // ends the scan, so the numbering must have no gaps.
        for (int i = 1; i < 99; i++)
        {
            string name = UIDefine.HelpUI_TempImg + string.Format("{0:D2}", i);
            UIComponent imgTempUc = FindComponent(name);
            if (null == imgTempUc)
            {
                break;
            }

            imgTempUc.UIGameObj.SetActive(false);
        }


        for (int i = 1; i < 99; i++)
        {
            string name = UIDefine.HelpUI_Img + string.Format("{0:D2}", i);
            UIComponent imgUc = FindComponent(name);
            if (null == imgUc)
            {
                break;
            }

            // Pages are activated here, but UpdateDisplay hides all except the first right
            // afterwards.
            imgUc.UIGameObj.SetActive(true);

            m_imgList.Add(imgUc);
        }

        UIComponent backBtn = FindComponent(UIDefine.HelpUI_BackBtn);
        backBtn.ClickCallBack += OnBackBtnCallBack;

        //上一条帮助
        UIComponent lastBtn = FindComponent(UIDefine.HelpUI_LastBtn);
        lastBtn.ClickCallBack += OnLastBtnCallBack;

        //下一条帮助
        UIComponent nextBtn = FindComponent(UIDefine.HelpUI_NextBtn);
        nextBtn.ClickCallBack += OnNextBtnCallBack;

        UpdateDisplay();
    }

    private void UpdateDisplay()
    {
        // An out-of-range index is clamped back and the method returns without changing what is
        // shown. For example, pressing next on the last of 5 pages moves m_index to 5, it is set
        // back to 4, and the fifth page stays visible.
        if (m_index < 0)
        {
            m_index = 0;
            return;
        }

        // With no pages, m_index becomes -1.
        if (m_index >= m_imgList.Count)
        {
            m_index = m_imgList.Count - 1;
            return;
        }

        for (int i = 0; i < m_imgList.Count; i++)
        {
            if (i == m_index)
            {
                m_imgList[i].UIGameObj.SetActive(true);
            }
            else
            {
                m_imgList[i].UIGameObj.SetActive(false);
            }
        }
    }

    private void OnBackBtnCallBack(MonoBehaviour mono)
    {
        Singleton<UIManager>.Instance.RemoveUI<HelpUI>();
        Singleton<UIManager>.Instance.AddUI<StartUI>();
    }

    private void OnLastBtnCallBack(MonoBehaviour mono)
    {
        m_index -= 1;

        UpdateDisplay();
    }

    private void OnNextBtnCallBack(MonoBehaviour mono)
    {
        m_index += 1;

        UpdateDisplay();
    }
}
