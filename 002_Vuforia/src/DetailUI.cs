/*
 * Detail panel for the current star. InitCom picks which buttons appear from
 * GlobalData.CurStarName and wires them to robot events, screen switches or the rocket launch. It
 * also binds the language toggle to the stored English flag. InitAudioList splits the star's audio
 * group into name clips and a playlist. After each MusicPlayFinish for a playlist clip or
 * "public01", the next playlist clip is queued, at once the first time and otherwise after a
 * 5-second wait counted in Update. Removing the panel stops its coroutines and tells the robot to
 * stop speaking.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GalriLor;
using UnityEngine.UI;

/// <summary>
/// 详情面板
/// </summary>
public class DetailUI : UIBase
{
    //倒计时间
    const float m_timeOutTime = 5f;
    //音乐列表
    List<string> m_audioList = new List<string>();

    string m_englishName = string.Empty;

    string m_chineseName = string.Empty;

    Toggle m_toggle;
    //开始倒计时标记
    float m_timeTick = 0f;
    //开始倒计时
    bool m_startTimeOut = false;
    string m_lastName = string.Empty;
    /// <summary>
    /// Playlist position: the next clip is m_index modulo the list length, and a negative value
    /// stops further playback.
    /// </summary>
    int m_index = 0;
    bool m_isEnglish = false;
    UIComponent m_readBtn;
    /// <summary>
    /// Set by the first fire press so the launch event goes out once per panel.
    /// </summary>
    bool m_isFired = false;

    /// <summary>
    /// Cleared on a read press and restored two seconds later by OnChangeReadState, so presses in
    /// between are ignored.
    /// </summary>
    bool m_isCanRead = true;

    public DetailUI()
    {
        m_lastName = string.Empty;
    }

    public DetailUI(string name)
    {
        m_lastName = name;
    }

    protected override void PreLoadUI()
    {
        Singleton<ResourceManager>.Instance.AddLoadItem("UI/DetailUI", LoadBack, ResourceType.ASSET_PREFAB);
    }

    public void LoadBack(LoadItem item)
    {
        SetDisplay(item.ResAsset);
        AddChild(Singleton<UIManager>.Instance.GetUIRoot(), MyDisplay);
        MyDisplay.name = UIDefine.DetailUI;
        InitCom();
    }

    void InitCom()
    {
        m_isEnglish = Singleton<GameDataManager>.Instance.GetSetData().GetEnglishFlag();

        FindComponent(UIDefine.DetailUI_BackBtn).ClickCallBack += OnBackBtnCallBack;
        FindComponent(UIDefine.DetailUI_CameraBtn).ClickCallBack += OnCameraBtnCallBack;
        FindComponent(UIDefine.DetailUI_BaikeBtn).ClickCallBack += OnBaikeBtnCallBack;

        UIComponent rsBtn = FindComponent(UIDefine.DetailUI_RishiBtn);
        UIComponent baikeuiBtn = FindComponent(UIDefine.DetailUI_BaikeBtn);
        UIComponent fireBtn = FindComponent(UIDefine.DetailUI_FireBtn);
        m_readBtn = FindComponent(UIDefine.DetailUI_ReadBtn);

        // SUN or MOON, in any letter case, shows the eclipse button.
        if (Singleton<GlobalData>.Instance.CurStarName.ToUpper().Equals("SUN")
        || Singleton<GlobalData>.Instance.CurStarName.ToUpper().Equals("MOON"))
        {
            rsBtn.UIGameObj.SetActive(true);
            rsBtn.ClickCallBack += OnRishiBtnCallBack;
        }
        else
        {
            rsBtn.UIGameObj.SetActive(false);
            rsBtn.ClickCallBack -= OnRishiBtnCallBack;
        }

        // ROCKET01 overrides the check above: of the eclipse, encyclopedia, fire and read buttons,
        // only fire stays visible.
        if (Singleton<GlobalData>.Instance.CurStarName.ToUpper().Equals("ROCKET01"))
        {
            rsBtn.UIGameObj.SetActive(false);
            rsBtn.ClickCallBack -= OnRishiBtnCallBack;

            baikeuiBtn.UIGameObj.SetActive(false);
            baikeuiBtn.ClickCallBack -= OnBaikeBtnCallBack;

            fireBtn.UIGameObj.SetActive(true);
            fireBtn.ClickCallBack += OnFireBtnCallBack;

            m_readBtn.UIGameObj.SetActive(false);
            m_readBtn.ClickCallBack -= OnReadBtnCallBack;
        }
        else
        {
            fireBtn.UIGameObj.SetActive(false);
            fireBtn.ClickCallBack -= OnFireBtnCallBack;
            m_readBtn.UIGameObj.SetActive(true);
            // The read button image depends on both the star and the language; OnLanguageChanged
            // refreshes it the same way.
            m_readBtn.SetImage(Singleton<GlobalData>.Instance.GetStarBtnSprite(Singleton<GlobalData>.Instance.CurStarName, m_isEnglish));
            m_readBtn.ClickCallBack += OnReadBtnCallBack;
            m_readBtn.IsPlayAudioEffect = false;

            // A panel opened from ScanUI skips this; any other previous name, including empty,
            // resumes the robot's speech.
            if (!m_lastName.Equals(UIDefine.ScanUI))
                SendEvent(EventIDDefine.Roboot_ResumSpeak);
        }
        m_toggle = (FindChildByPath(UIDefine.DetailUI_LanguageToggle)).GetComponent<Toggle>();
        if (m_toggle != null)
        {
            m_toggle.isOn = m_isEnglish;
            m_toggle.onValueChanged.AddListener(OnLanguageChanged);
        }

        
        
        listRst = new List<string>() { };
        RegisterEvent();
    }

    public void InitAudioList ()
    {
        // Cleared so a repeat call rebuilds the playlist rather than appending to it.
        m_audioList.Clear();
        List<AudioInfo> infos = null;
        AudioGroup gp = Singleton<GlobalData>.Instance.GetAudioGroup();
        if (Singleton<AudioManager>.Instance.StarAudio.TryGetValue(gp,out infos))
        {
            if (infos != null)
            {
                for (int i = 0; i < infos.Count; i++)
                {
                    // NAME-CN and NAME-EN clips, matched case-insensitively, are kept only as
                    // names; every other clip joins the playlist in group order.
                    if (infos[i].SubGroup.ToUpper().Equals("NAME-CN"))
                    {
                        m_chineseName = infos[i].GetName;
                    }
                    else if (infos[i].SubGroup.ToUpper().Equals("NAME-EN"))
                    {
                        m_englishName = infos[i].GetName;
                    }
                    else
                    {
                        m_audioList.Add(infos[i].GetName);
                    }
                    
                }
            }
        }
    }

    void OnReadBtnCallBack(MonoBehaviour mono)
    {
        if (!m_isCanRead)
        {
            return;
        }
        m_isCanRead = false;
        // The coroutine is tied to this panel so DoBeforeRemove can stop it.
        Singleton<EnumeratorManager>.Instance.StartCoroutine(OnChangeReadState(), this);
        // The current language flag travels with the read request.
        SendEvent(EventIDDefine.Roboot_Read, this, m_isEnglish);
    }

    IEnumerator OnChangeReadState ()
    {
        yield return new WaitForSeconds(2);
        m_isCanRead = true;
    }

    void OnBackBtnCallBack(MonoBehaviour mono)
    {
        Singleton<UIManager>.Instance.RemoveUI<DetailUI>();
        Singleton<UIManager>.Instance.AddUI<ScanUI>();
        Singleton<BreakCard>.Instance.BackBreakCard();
    }

    void OnCameraBtnCallBack(MonoBehaviour mono)
    {
        // CameraUI receives DetailUI's name so its back button re-adds a DetailUI.
        CameraUI ui = new CameraUI(UIDefine.DetailUI);
        Singleton<UIManager>.Instance.AddUI(ui);
        Singleton<UIManager>.Instance.RemoveUI<DetailUI>();
    }


    void OnBaikeBtnCallBack(MonoBehaviour mono)
    {
        Singleton<UIManager>.Instance.AddUI<BaikeUI>();
        Singleton<UIManager>.Instance.RemoveUI<DetailUI>();
    }

    void OnRishiBtnCallBack(MonoBehaviour mono)
    {
        Singleton<UIManager>.Instance.AddUI<EclipseUI>();
        Singleton<UIManager>.Instance.RemoveUI<DetailUI>();
    }

    void OnFireBtnCallBack(MonoBehaviour mono)
    {
        if (m_isFired)
        {
            return;
        }
        m_isFired = true;
        SendEvent(EventIDDefine.DetailUI_NotifyFireRocket);
    }

    void OnLanguageChanged(bool isOn)
    {
        DebugEx.Log("  " + isOn);
        m_isEnglish = isOn;
        // Persisted at once, because ChangeEnglishFlag writes PlayerPrefs.
        Singleton<GameDataManager>.Instance.GetSetData().ChangeEnglishFlag(isOn);
        if (m_readBtn != null)
        {
            m_readBtn.SetImage(Singleton<GlobalData>.Instance.GetStarBtnSprite(Singleton<GlobalData>.Instance.CurStarName, m_isEnglish));
        }
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        if (m_startTimeOut)
        {
            // The tick only grows while m_startTimeOut is set; at 5 seconds it resets and the next
            // clip plays.
            m_timeTick += Time.deltaTime;
        }
        if (m_timeTick >= m_timeOutTime)
        {
            m_timeTick = 0;
            m_startTimeOut = false;
            PlayMusic();
        }
    }

    protected override void OnEvent(EventMessage evt)
    {
        base.OnEvent(evt);
        switch (evt.EventID)
        {
            case EventIDDefine.MusicPlayFinish:
                OnStartTimeOut(evt);
                break;
            default:
                break;
        }
    }

    void OnStartTimeOut(EventMessage evt)
    {
        string name = evt.GetContent<string>();
        // Finishes of clips outside the playlist, other than "public01", are ignored, so name
        // clips do not advance playback.
        if (!m_audioList.Contains(name) 
            && !name.Equals("public01")
            )
        {
            return;
        }
        //开始
        m_startTimeOut = true;
        // With m_index at 0 nothing has played yet, so the first clip starts without the wait.
        if (m_index == 0)
        {
            m_startTimeOut = false;
            m_timeTick = 0;
            PlayMusic();
        }
    }
    void PlayMusic()
    {
        if (m_index < 0)
        {
            return;
        }
        int count = m_audioList.Count;
        if (count <= 0)
        {
            return;
        }
        // Example: with 3 clips and m_index 4, clip 1 plays and m_index becomes 5, so the playlist
        // loops.
        int i = m_index % count;
        Singleton<AudioManager>.Instance.AddMusic(m_audioList[i]);
        m_index += 1;
    }

    /// <summary>
    /// If "public01" is playing it is stopped and m_index becomes -1, so the early return skips the
    /// playlist clip. Otherwise the last queued clip, at m_index - 1, is stopped. Either way
    /// m_index ends at -1 and PlayMusic does nothing more.
    /// </summary>
    void StopMusic()
    {
        if (Singleton<AudioManager>.Instance.IsMusicPlaying("public01"))
        {
            m_index = -1;
            Singleton<AudioManager>.Instance.StopMusic("public01");
        }
        int i = m_index - 1;
        if (i < 0)
        {
            return;
        }
        string str = m_audioList[i % m_audioList.Count];
        if (Singleton<AudioManager>.Instance.IsMusicPlaying(str))
        {
            Singleton<AudioManager>.Instance.StopMusic(str);
        }
        m_index = -1;
    }

    bool IsMusicPlaying ()
    {
        if (Singleton<AudioManager>.Instance.IsMusicPlaying("public01"))
        {
            return true;
        }
        // m_index - 1 is the clip PlayMusic queued last; below 0 nothing has been queued.
        int i = m_index - 1;
        if (i >= 0)
        {
            string str = m_audioList[i % m_audioList.Count];
            if (Singleton<AudioManager>.Instance.IsMusicPlaying(str))
            {
                return true;
            }
        }
        return false;
    }

    protected override void DoBeforeRemove()
    {
        base.DoBeforeRemove();
        // Stopping coroutines here keeps OnChangeReadState from running on a removed panel.
        Singleton<EnumeratorManager>.Instance.StopAllCoroutines(this);
        SendEvent(EventIDDefine.Roboot_StopSpeak);
    }
}
