/*
 * Bootstraps the app from the first GameMain to wake. It keeps that object alive across scene
 * loads, initializes the shared managers in order, attaches the UI root and pick scripts, opens
 * the start UI, starts background music and disables screen sleep, while any later copy destroys
 * itself. Each frame it passes the frame time to the UI manager.
 */
using GalriLor;
using UnityEngine;

public class GameMain : MonoBehaviour
{
    private static GameMain m_instance = null;

    void Awake()
    {
        DonotDestroy();
    }

    void DonotDestroy()
    {
        // The static instance is the guard: only the first GameMain runs the setup, so loading a
        // scene that holds another copy doesn't repeat it.
        if (m_instance == null)
        {
            //全局控制日志输出级别
            DebugEx.Loglevel = LogLevel.INFO;

            DontDestroyOnLoad(this.gameObject);
            m_instance = this;

            // The resource manager is initialized first because the audio loader on the next line
            // is handed that instance.
            Singleton<ResourceManager>.Instance.Init();
            Singleton<AudioManager>.Instance.LoadAudio("Xml/Audio", Singleton<ResourceManager>.Instance);
            Singleton<GlobalData>.Instance.Init();
            Singleton<GameDataManager>.Instance.ReadData();
            Singleton<SdkManager>.Instance.init();

            if (Singleton<UIManager>.Instance.GetUIRoot().GetComponent<UIRoot>() == null)
            {
                Singleton<UIManager>.Instance.GetUIRoot().AddComponent<UIRoot>();
            }

            //扫描等的点击脚本
            if (this.gameObject.GetComponent<PickObject>() == null)
            {
                this.gameObject.AddComponent<PickObject>();
            }

            Singleton<UIManager>.Instance.AddUI<StartUI>();

            //加载背景音乐
            if (!Singleton<AudioManager>.Instance.IsMusicPlaying("appbg"))
            {
                Singleton<AudioManager>.Instance.AddMusic(this.gameObject, "appbg");
            }

            SetNotLockScreen();
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    // Use this for initialization
    void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
        Singleton<UIManager>.Instance.OnUpdate(Time.deltaTime);
    }

    public void onShareResultMessage(string msg)
    {
        if (msg == "success")
        {
            Singleton<EventCenter>.Instance.SendEvent(EventIDDefine.ShareUI_CloseSelf);
        }
    }

    void SetNotLockScreen()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
}
