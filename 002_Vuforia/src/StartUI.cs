/*
 * Shows the start screen with start and help buttons and handles the Android back key. The start
 * button opens the QR-code screen until the Universe-SolarSystem activation is recorded. After
 * that, it selects the AR scene and shows LoadingUI instead. Pressing back once shows a quit hint
 * that fades over one second. A second press before the fade ends quits the application.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GalriLor;
using LitJson;
using System.Collections;

//-----------------------------------------------
//文件名：StartUI.cs
//摘 要：游戏开始的UI
//-----------------------------------------------

public class StartUI : UIBase {
    /// <summary>
    /// Set from the time service reply, and stays 0 if the request fails or the value does not
    /// parse.
    /// </summary>
    private long m_timeStamp = 0;
    //点击退出的次数
    private int m_quitClickCnt;

    public StartUI() : base() {
        
    }

	/// <summary>
	/// 预加载UI资源
	/// </summary>
	protected override void PreLoadUI()
	{
        Singleton<ResourceManager>.Instance.AddLoadItem("UI/StartUI", LoadBack, ResourceType.PREFAB);
	}
    public void LoadBack(LoadItem item) {
        SetDisplay(item.ResAsset);
        AddChild(Singleton<UIManager>.Instance.GetUIRoot(), MyDisplay);
        MyDisplay.name = UIDefine.StartUI;

        // 添加组件						
        InitCom();
    }

    private void InitCom() {
        //添加事件监听器

        this.FindComponent(UIDefine.StartUI_StartBtn).ClickCallBack += OnStartBtnCallBack;
        this.FindComponent(UIDefine.StartUI_HelpBtn).ClickCallBack += OnHelpBtnCallBack;
        
    }

    //获取网络时间
    private IEnumerator GetNetTime() {
        string url = "http://api.k780.com:88/?app=life.time&appkey=YOUR_APPKEY&sign=YOUR_SIGN&format=json";
        WWW www = new WWW(url);
        yield return www;

        // Only a finished request with no error is parsed, and missing keys leave m_timeStamp
        // unchanged.
        if(www.isDone && string.IsNullOrEmpty(www.error)) {
            JsonData js = JsonMapper.ToObject(www.text);

            if(js.ContainsKey("result")) {
                if(js["result"].ContainsKey("timestamp")) {
                    try {
                        // A value that does not parse as a long resets the timestamp to 0.
                        m_timeStamp = long.Parse(js["result"]["timestamp"].ToString());
                    } catch {
                        m_timeStamp = 0;
                    }
                }
            }
        }
    }
    
    private void OnStartBtnCallBack(MonoBehaviour mono) {
        DebugEx.Log("StartUI start button click!!!");

        //ios审核
        Singleton<GlobalData>.Instance.IsShowIosTip = false;

        // This is the same key that CheckQRCode records after a successful server check, so once
        // it is set, the QR screen is skipped.
        if (!Singleton<GameDataManager>.Instance.GetActiveData().GetActive("Universe-SolarSystem"))
        {
            Singleton<UIManager>.Instance.RemoveUI<StartUI>();
            Singleton<UIManager>.Instance.AddUI<QRCodeUI>();
        }
        else
        {
            Singleton<UIManager>.Instance.RemoveUI<StartUI>();
            Singleton<GlobalMark>.Instance.SceneName = GlobalString.ARScene;
            Singleton<UIManager>.Instance.AddUI<LoadingUI>();
        }
    }

    private void OnHelpBtnCallBack(MonoBehaviour mono) {
		Debug.Log(">>>" + Singleton<GlobalData>.Instance.TimeStamp);
    	Singleton<UIManager>.Instance.RemoveUI<StartUI>();
        Singleton<UIManager>.Instance.AddUI<HelpUI>();
    }

    /// <summary>
    /// Adds ScanUI first and then removes this screen.
    /// </summary>
    public void LoadComplete(string sceneName) {
		ChangeScene();
        DebugEx.Log("scene " + sceneName + "  load finish!!!");
    }

    private void ChangeScene() {
        //最后再加载完场景再切换UI
        Singleton<UIManager>.Instance.AddUI<ScanUI>();

        //移除掉当前界面
        Singleton<UIManager>.Instance.RemoveUI<StartUI>();
    }

    public override void Update(float deltaTime) {
        base.Update(deltaTime);
        
        // On Android, Escape is the back key.
        if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)) {
            ++ m_quitClickCnt;
            // 启动倒计时协程
            if(m_quitClickCnt == 1) {
                // Only the first press shows the hint and starts the fade, and the coroutine runs
                // through EnumeratorManager with this screen as owner.
                FindComponent(UIDefine.StartUI_QuitImg).ImageAlpha = 1;
                Singleton<EnumeratorManager>.Instance.StartCoroutine(SureQuit(1), this);
            }
        }

        // Checked outside the key test; reaching 2 means the second press came before SureQuit
        // reset the counter.
        if(m_quitClickCnt == 2) {
            m_quitClickCnt = 0;
            Application.Quit();
        }
    }

    public IEnumerator SureQuit(float time) {
        float tmpTime = 0;
        float spriteAlpha = 1;

        // Alpha drops by deltaTime / time each frame: with time = 1 at 60 fps it loses about
        // 0.0167 per frame and reaches about 0 after one second.
        while(tmpTime <= time) {
            tmpTime += Time.deltaTime;
            spriteAlpha -= Time.deltaTime / time;
            FindComponent(UIDefine.StartUI_QuitImg).ImageAlpha = spriteAlpha;
            yield return null;
        }

        // Forced to exactly 0 because the last step can leave it slightly off, and then the
        // counter resets so the next press starts over.
        FindComponent(UIDefine.StartUI_QuitImg).ImageAlpha = 0;
        m_quitClickCnt = 0;
    }
}
