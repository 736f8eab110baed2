/*
 * Builds the eclipse screen. It creates a render texture, loads a sun or moon eclipse prefab
 * chosen by the current star name along with the UI prefab, and shows the prefab camera's output
 * in the UI's raw image. Music-finished events are passed on as clip names to the prefab's eclipse
 * behaviour, which drives the sequence. Removing the screen destroys the prefab instance and the
 * texture.
 */
using GalriLor;
using UnityEngine;
using System.Collections.Generic;

public class EclipseUI : UIBase
{
    private RenderTexture m_renderTexture;
    private GameObject m_object;
    private EclipseMono m_eclipseMono;
    private MoonEclipseMono m_moonEclipseMono;
    private string m_name = string.Empty;
    private string m_resRishiName = "Eclipses/Rishi";
    private string m_resYueshiName = "Eclipses/Yueshi";

    /// <summary>
    /// A call with no argument binds to the parameterless constructor and leaves m_name empty.
    /// </summary>
    public EclipseUI(string name = "")
    {
        m_name = name;
    }

    public EclipseUI()
    {
    }

    protected override void PreLoadUI()
    {
        // Created before the loads are queued, because LoadResBack and InitCom both use it.
        m_renderTexture = new RenderTexture(1280, 720, 1);

        // A star name of "SUN", in any case, selects m_resRishiName; any other name selects
        // m_resYueshiName.
        if(Singleton<GlobalData>.Instance.CurStarName.ToUpper().Equals("SUN"))
        {
            Singleton<ResourceManager>.Instance.AddLoadItem(m_resRishiName, LoadResBack, ResourceType.GAMEOBJECT);
        }
        else
        {
            Singleton<ResourceManager>.Instance.AddLoadItem(m_resYueshiName, LoadResBack, ResourceType.GAMEOBJECT);
        }

        Singleton<ResourceManager>.Instance.AddLoadItem("UI/EclipseUI", LoadBack, ResourceType.GAMEOBJECT);
    }

    public void LoadResBack(LoadItem item)
    {
        if(null != item && null != item.ResAsset)
        {
            m_object = Object.Instantiate(item.ResAsset) as GameObject;

            Transform trans = m_object.transform;
            trans.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            trans.localScale = Vector3.one;
            trans.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

            // Only a camera on the prefab root is redirected into the texture.
            if(trans.GetComponent<Camera>() != null)
            {
                trans.GetComponent<Camera>().targetTexture = m_renderTexture;
            }

            // Repeats the test from PreLoadUI so it looks up the behaviour that matches the queued
            // prefab; the other field stays null.
            if(Singleton<GlobalData>.Instance.CurStarName.ToUpper().Equals("SUN"))
            {
                m_eclipseMono = m_object.GetComponent<EclipseMono>();
            }
            else
            {
                m_moonEclipseMono = m_object.GetComponent<MoonEclipseMono>();
            }
        }
    }

    public void LoadBack(LoadItem item)
    {
        SetDisplay(item.ResAsset);
        AddChild(Singleton<UIManager>.Instance.GetUIRoot(), MyDisplay);

        MyDisplay.name = UIDefine.EclipseUI;

        InitCom();
    }

    private void InitCom()
    {
        UIComponent arRawImgUc = FindComponent(UIDefine.EclipseUI_RawImg);
        arRawImgUc.SetRawImage(m_renderTexture);

        //Back按钮
        UIComponent backBtn = FindComponent(UIDefine.EclipseUI_BackBtn);
        backBtn.ClickCallBack += OnBackBtnCallBack;
        
        // Subscribes only to MusicPlayFinish, which OnEvent routes to OnMusicPlayEnd.
        listRst = new List<string> { EventIDDefine.MusicPlayFinish };
        RegisterEvent();
    }

    public void OnBackBtnCallBack(MonoBehaviour mono)
    {
        Singleton<UIManager>.Instance.RemoveUI(this);
        Singleton<UIManager>.Instance.AddUI<DetailUI>();
    }

    protected override void DoBeforeRemove()
    {
        base.DoBeforeRemove();

        if(m_object != null)
        {
            // Destroying the instance runs its OnDestroy, which stops its clips and coroutines.
            Object.Destroy(m_object);
            m_object = null;
        }
        // Each opening makes its own render texture, so it goes with the screen.
        Object.Destroy(m_renderTexture);
    }

    protected override void OnEvent(EventMessage evt)
    {
        base.OnEvent(evt);

        switch(evt.EventID)
        {
            case EventIDDefine.MusicPlayFinish:
                OnMusicPlayEnd(evt);
                break;
        }
    }

    private void OnMusicPlayEnd(EventMessage evt)
    {
        // The event content is the finished clip name. It goes to whichever behaviour was found,
        // and nothing happens when neither was found.
        string name = evt.GetContent<string>();

        if (m_eclipseMono != null)
        {
            m_eclipseMono.OnMusicPlayEnd(name);
        }

        if(m_moonEclipseMono != null)
        {
            m_moonEclipseMono.OnMusicPlayEnd(name);
        }
    }
}
