/*
 * Shows the AR scanning screen that sits over the AR camera. After its prefab loads, it wires the
 * back and camera buttons and shows or hides the iOS tip from a global flag. It also makes sure a
 * TrackerControl component is on the display. The back button clears BreakCard data, picks the
 * main scene as the next scene and shows LoadingUI. The camera button opens CameraUI and only
 * hides this screen, so it can be shown again. The tracker is stopped in DoBeforeRemove when the
 * screen is removed.
 */
using GalriLor;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


//----------------------------------------------------------------
// 打开AR线索交互的UI
//----------------------------------------------------------------
public class ScanUI : UIBase
{
    private TrackerControl m_trackerObj;
    private GameObject m_arCamera;

    public ScanUI() : base() { }

    protected override void PreLoadUI()
    {
        Singleton<ResourceManager>.Instance.AddLoadItem("UI/ScanUI", LoadBack, ResourceType.PREFAB);
    }

    /// <param name="item"></param>
    public void LoadBack(LoadItem item)
    {
        SetDisplay(item.ResAsset);
        AddChild(Singleton<UIManager>.Instance.GetUIRoot(), MyDisplay);
        MyDisplay.name = UIDefine.ScanUI;

        // 添加组件						
        InitCom();
    }

    private void InitCom()
    {
        // The camera is looked up by object name in the loaded scene, and the field stays null if
        // no object has that name.
        m_arCamera = GameObject.Find("AR Camera");
        //退出按钮
        FindComponent(UIDefine.ScanUI_BackBtn).ClickCallBack += OnBackBtnCallBack;
		//近处相机
        FindComponent(UIDefine.ScanUI_CameraBtn).ClickCallBack += OnCameraBtnCallBack;

        bool englishFlag = Singleton<GameDataManager>.Instance.GetSetData().GetEnglishFlag();
	
		// The tip's visibility mirrors IsShowIosTip, which StartUI's start button sets to false.
		if (!Singleton<GlobalData>.Instance.IsShowIosTip)
		{
			FindComponent(UIDefine.ScanUI_IosTip).UIGameObj.SetActive(false);
		}else{
			FindComponent(UIDefine.ScanUI_IosTip).UIGameObj.SetActive(true);		
		}
        // No event IDs are added, so this screen registers with an empty list and OnEvent has no
        // cases.
        listRst = new List<string>();
        RegisterEvent();

        // The existing TrackerControl is reused if the prefab already carries one, so a second
        // component is never added.
        m_trackerObj = MyDisplay.GetComponent<TrackerControl>();
        if (null == m_trackerObj)
        {
            m_trackerObj = MyDisplay.AddComponent<TrackerControl>();
        }
    }

    private void OnBackBtnCallBack(MonoBehaviour mono)
    {
        Singleton<BreakCard>.Instance.ClearData();
        Singleton<GlobalMark>.Instance.SceneName = GlobalString.MainScene;
        // Order matters: the target scene is set first, then LoadingUI is added, then this screen
        // is removed.
        Singleton<UIManager>.Instance.AddUI<LoadingUI>();
        Singleton<UIManager>.Instance.RemoveUI<ScanUI>();
    }
    private void OnCameraBtnCallBack(MonoBehaviour mono)
    {
        // CameraUI receives this screen's name.
        CameraUI ui = new CameraUI(UIDefine.ScanUI);
        Singleton<UIManager>.Instance.AddUI(ui);
        // This screen is hidden instead of removed, so this instance and its TrackerControl are
        // kept for when CameraUI closes.
        Singleton<UIManager>.Instance.SetActive<ScanUI>(false);
    }

    private void OnLanguageChanged(bool isOn)
    {
        DebugEx.Log("  " + isOn);
        // Stores the toggle state as the English flag in the settings data.
        Singleton<GameDataManager>.Instance.GetSetData().ChangeEnglishFlag(isOn);
    }

    /// <summary>
    /// After a scene finishes loading, this returns to StartUI and then clears the BreakCard data.
    /// </summary>
    private void LoadComplete(string sceneName)
    {
        Singleton<UIManager>.Instance.AddUI<StartUI>();
        Singleton<UIManager>.Instance.RemoveUI<ScanUI>();

        Singleton<BreakCard>.Instance.ClearData();

	}

    protected override void OnEvent(EventMessage evt)
    {
        base.OnEvent(evt);
        switch (evt.EventID)
        {

        }
    }

    protected override void DoBeforeRemove()
    {
        base.DoBeforeRemove();
        // Stops tracking before the display is removed, and clears the reference so a repeated
        // removal does nothing.
        if (m_trackerObj != null)
        {
            m_trackerObj.Stop();
            m_trackerObj = null;
        }
    }
}
