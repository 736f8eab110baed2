/*
 * Loading screen that loads the scene named in GlobalMark and drives a progress slider from
 * progress events. When loading completes, it opens the next UI and removes itself.
 */
using GalriLor;
using UnityEngine;
using System.Collections.Generic;

public class LoadingUI : UIBase
{
    private UIComponent m_progressSlider;

    private string m_SceneName = string.Empty;

    protected override void PreLoadUI()
    {
        Singleton<ResourceManager>.Instance.AddLoadItem("UI/LoadingUI", LoadBack, ResourceType.GAMEOBJECT);
    }

    public void LoadBack(LoadItem item)
    {
        SetDisplay(item.ResAsset);
        AddChild(Singleton<UIManager>.Instance.GetUIRoot(), MyDisplay);

        MyDisplay.name = UIDefine.LoadingUI;

        InitCom();
    }

    private void InitCom()
    {
        m_progressSlider = FindComponent(UIDefine.LoadingUI_Slider);
        m_progressSlider.SliderProgress = 0.01f;

        listRst = new List<string> { EventIDDefine.LoadingUI_UpdateProgress };
        RegisterEvent();

        // The scene name is read once here and kept for ChangeScene.
        m_SceneName = Singleton<GlobalMark>.Instance.SceneName;

        Singleton<ResourceManager>.Instance.AddLoadScene(m_SceneName, LoadComplete);
    }

    /// <summary>
    /// Callback from AddLoadScene; it fills the slider, swaps the UI, then logs.
    /// </summary>
    public void LoadComplete(string sceneName)
    {
        if(null != m_progressSlider)
        {
            m_progressSlider.SliderProgress = 1.0f;
        }

        ChangeScene();

        DebugEx.Log("scene " + sceneName + "  load finish!!!");
    }

    public void UpdateProgress(float progress)
    {
        if(null != m_progressSlider)
        {
            m_progressSlider.SliderProgress = progress;
        }
    }

    protected override void OnEvent(EventMessage evt)
    {
        base.OnEvent(evt);

        switch(evt.EventID)
        {
            case EventIDDefine.LoadingUI_UpdateProgress:
                // Progress arrives as an integer percent, so 45 becomes a slider value of 0.45.
                float data = evt.GetContent<int>() / 100.0f;
                UpdateProgress(data);
                break;
        }
    }

    /// <summary>
    /// The next screen is added before this one is removed. A scene name other than MainScene or
    /// ARScene changes no UI and leaves the loading screen up.
    /// </summary>
    private void ChangeScene()
    {
        switch (m_SceneName)
        {
            case GlobalString.MainScene:
                Singleton<UIManager>.Instance.AddUI<StartUI>();
                Singleton<UIManager>.Instance.RemoveUI<LoadingUI>();
                break;

            case GlobalString.ARScene:
                Singleton<UIManager>.Instance.AddUI<ScanUI>();
                Singleton<UIManager>.Instance.RemoveUI<LoadingUI>();
                break;
        }
    }
}
