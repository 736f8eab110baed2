/*
 * Drives an animated character through speak, idle and walk cycles tied to audio events. Each
 * enable resets state, loads the clip list for the current audio group, queues the intro clip
 * "public01" and plays the start-then-speak animations. When "public01" finishes, it notifies
 * listeners and speaks the first clip. When a listed clip finishes, the character idles on its
 * current side, and ten seconds later, or on a tap, walks to the other side, where ToLeftFinish or
 * ToRightFinsh speaks the next clip. Stop and resume events set and clear m_isChangeDisplay, which
 * halts speech and timers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GalriLor;

public class RobootControl : MonoBase
{
    private List<string> m_audioList = new List<string>();
    /// <summary>
    /// Counts clips spoken; Speak wraps it over the list length.
    /// </summary>
    private int m_index;                   //语音下标
    private Animation m_robootAnimation;
    private string m_englishName = string.Empty;
    private string m_chineseName = string.Empty;
    /// <summary>
    /// Phase of the cycle. Only the two idle states accept taps and read requests.
    /// </summary>
    private RobootState m_robootState = RobootState.State_StartAndSpeak;
    /// <summary>
    /// Pause flag, set by the stop event and cleared by resume. While it is set, Speak does nothing
    /// and finished walks end in idle.
    /// </summary>
    private bool m_isChangeDisplay = false;

    private void Awake()
    {
        m_robootAnimation = transform.GetComponent<Animation>();
        // Registration happens once here, while the state reset lives in OnEnable, so each
        // reactivation restarts the cycle without registering twice.
        this.RegisterMessage(EventIDDefine.MusicPlayFinish, OnEvent);
        this.RegisterMessage(EventIDDefine.Roboot_Read, OnEvent);
        this.RegisterMessage(EventIDDefine.Roboot_StopSpeak, OnEvent);
        this.RegisterMessage(EventIDDefine.Roboot_ResumSpeak, OnEvent);
    }

    private void OnEnable()
    {
        m_robootState = RobootState.State_StartAndSpeak;
        m_isChangeDisplay = false;
        m_index = 0;
        InitAudioList();
        StartAudio();
        StartAndSpeak();
    }

    // Use this for initialization
    void Start()
    {

    }

    private void InitAudioList()
    {
        m_audioList.Clear();
        List<AudioInfo> _audioInfoList = null;
        AudioGroup _group = Singleton<GlobalData>.Instance.GetAudioGroup();
        if (Singleton<AudioManager>.Instance.StarAudio.TryGetValue(_group, out _audioInfoList))
        {
            if (_audioInfoList != null)
            {
                for (int i = 0; i < _audioInfoList.Count; i++)
                {
                    // Subgroups are matched case-insensitively. The two name clips are kept apart
                    // for OnRead, and every other clip joins the spoken list in source order. If
                    // the group has no entry, the list stays empty and Speak plays nothing.
                    if (_audioInfoList[i].SubGroup.ToUpper().Equals("NAME-CN"))
                    {
                        m_chineseName = _audioInfoList[i].GetName;
                    }
                    else if (_audioInfoList[i].SubGroup.ToUpper().Equals("NAME-EN"))
                    {
                        m_englishName = _audioInfoList[i].GetName;
                    }
                    else
                    {
                        m_audioList.Add(_audioInfoList[i].GetName);
                    }
                }
            }
        }
    }

    /// <summary>
    ///  机器人跳出来的时候的广播的开头
    /// </summary>
    private void StartAudio()
    {
        Singleton<AudioManager>.Instance.AddMusic("public01");
    }

    //起飞和开始说话
    private void StartAndSpeak()
    {
        m_robootAnimation.Play("start");
        // The speak clip is queued to cross-fade in once start ends.
        m_robootAnimation.CrossFadeQueued("speak");
        m_robootState = RobootState.State_StartAndSpeak;
    }

    //去左边
    private void ToLeft()
    {
        Debug.Log("left start!!!!!!!!!!!!!!!");
        m_robootAnimation.Play("toleft");
        // SetState later reads this walking state to pick the matching idle side.
        m_robootState = RobootState.State_ToLeftAndSpeak;
        Singleton<AudioManager>.Instance.AddMusic("roobot");    //走路声音
    }

    //去右边
    private void ToRight()
    {
        Debug.Log("right Start!!!!!");
        m_robootAnimation.Play("toright");
        m_robootState = RobootState.State_ToRightAndSpeak;
        Singleton<AudioManager>.Instance.AddMusic("roobot");
    }

    //待机(左)
    private void IdleLeft()
    {
        m_robootAnimation.Play("daijileft");
        m_robootState = RobootState.State_IdleLeft;
    }

    //待机(右)
    private void IdleRight()
    {
        m_robootAnimation.Play("daiji");
        m_robootState = RobootState.State_IdleRight;
    }

    //去左边结束
    public void ToLeftFinish()
    {
        Debug.Log("left end!!!!!!!!!!!!!!!");
        // While paused, the character settles into the left idle pose instead of speaking.
        if (!m_isChangeDisplay)
        {
            Speak();
            m_robootAnimation.Play("speakleft");
        }
        else
        {
            IdleLeft();
        }
    }

    //去右结束
    public void ToRightFinsh()
    {
        Debug.Log("right end!!!!!!!!!!!!!!!");
        if (!m_isChangeDisplay)
        {
            Speak();
            m_robootAnimation.Play("speak");
        }
        else
        {
            IdleRight();
        }
    }

    /// <summary>
    /// If paused at start, the coroutine ends after one frame. Otherwise, after t seconds it walks
    /// from the current idle side to the other, and does nothing if the state is no longer idle.
    /// </summary>
    private IEnumerator DelayTime(float t)
    {
        if(m_isChangeDisplay)
        {
            yield return null;
            yield break;
        }
        yield return new WaitForSeconds(t);
        if (m_robootState == RobootState.State_IdleLeft)
        {
            ToRight();
        }
        else if (m_robootState == RobootState.State_IdleRight)
        {
            ToLeft();
        }
    }

    //开始说话
    private void Speak()
    {
        if (m_isChangeDisplay)
        {
            return;
        }
        if (m_audioList.Count <= 0)
        {
            return;
        }
        // Example: with three clips and m_index 4, clip 1 is queued and m_index becomes 5.
        int _index = m_index % m_audioList.Count;
        Singleton<AudioManager>.Instance.AddMusic(m_audioList[_index]);
        m_index++;
    }


    /// <summary>
    /// 监听事件
    /// </summary>
    /// <param name="evt"></param>
    public void OnEvent(EventMessage evt)
    {
        if (evt == null)
        {
            return;
        }
        switch (evt.EventID)
        {
            case EventIDDefine.MusicPlayFinish:
                OnSpeakOver(evt);
                break;
            case EventIDDefine.Roboot_Read:
                OnRead(evt);
                break;
            case EventIDDefine.Roboot_StopSpeak:
                OnStopSpeak(evt);
                break;
            case EventIDDefine.Roboot_ResumSpeak:
                OnResumSpeak(evt);
                break;
        }
    }

    /// <summary>
    /// 说话结束事件
    /// </summary>
    /// <param name="message"></param>
    private void OnSpeakOver(EventMessage evt)
    {
        if (this.gameObject != null)
        {
            if (!this.gameObject.active)
            {
                return;
            }
        }

        string _name = evt.GetContent<string>();
        int count = m_audioList.Count;
        // Finish events for unrelated clips are ignored.
        if (!m_audioList.Contains(_name) && !_name.Equals("public01"))
        {
            return;
        }
        if (_name.Equals("public01"))
        {
            Singleton<EventCenter>.Instance.SendEvent(new EventMessage(EventIDDefine.Roboot_StartPlayEnd));  //通知火箭自由
            // Restarting at zero makes the list's first entry the first spoken clip.
            m_index = 0;
            Speak();
        }
        else
        {
            // A spoken clip has ended, so the character idles and the ten-second timer starts
            // toward the next walk.
            SetState();     //设置起飞后的状态
            StartCoroutine(DelayTime(10f));
        }
    }

    /// <summary>
    /// 文本朗读
    /// </summary>
    /// <param name="evt"></param>
    private void OnRead(EventMessage evt)
    {
        bool _isEnglish = evt.GetContent<bool>();
        // Outside the idle states the read request is dropped.
        if (m_robootState == RobootState.State_IdleLeft || m_robootState == RobootState.State_IdleRight)
        {
            if (_isEnglish)
            {
                Singleton<AudioManager>.Instance.AddMusic(m_englishName);
            }
            else
            {
                Singleton<AudioManager>.Instance.AddMusic(m_chineseName);
            }
        }
    }

    //停止
    private void OnStopSpeak(EventMessage evt)
    {
        m_isChangeDisplay = true;
        // Cancels a pending DelayTime so no walk starts while paused.
        StopAllCoroutines();
        if (Singleton<AudioManager>.Instance.IsMusicPlaying("public01"))
        {
            Singleton<AudioManager>.Instance.StopMusic("public01");
        }
        // m_index − 1 is the clip Speak queued last, and a value below zero means nothing has been
        // spoken. Example: m_index 5 with three clips stops clip 1.
        int _index = m_index - 1;
        if (_index < 0)
        {
            return;
        }
        string _name = m_audioList[_index % m_audioList.Count];
        if (Singleton<AudioManager>.Instance.IsMusicPlaying(_name))
        {
            Singleton<AudioManager>.Instance.StopMusic(_name);
        }
    }

    //继续播放
    private void OnResumSpeak(EventMessage evt)
    {
        m_isChangeDisplay = false;
        // Resuming idles on the side implied by the last state and restarts the timer.
        SetState();
        StartCoroutine(DelayTime(10f));
    }

    private void SetState()
    {
        // Maps the phase to an idle pose: the start and right-walk phases idle on the right, the
        // left walk idles on the left, and idle states stay as they are.
        switch (m_robootState)
        {
            case RobootState.State_StartAndSpeak:                      //说明还没说话，肯定是播放的 "public01"。
            case RobootState.State_ToRightAndSpeak:
                IdleRight();
                break;
            case RobootState.State_ToLeftAndSpeak:
                IdleLeft();
                break;
        }
    }


    // Update is called once per frame
    void Update()
    {
        if (m_robootState == RobootState.State_IdleLeft || m_robootState == RobootState.State_IdleRight)
        {
            MobilePick();       //待机状态才能响应
        }
    }

    // 处理手机端触摸
    private void MobilePick()
    {
        if (Input.touchCount != 1)
        {
            return;
        }
        if (Input.GetTouch(0).phase == TouchPhase.Ended && Camera.main != null)
        {
            RaycastHit _hit;
            Ray _ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
            if (Physics.Raycast(_ray, out _hit))
            {
                // A tap counts only on the character's tag, once a break card is active, and not
                // while paused.
                if (_hit.transform != null && _hit.transform.tag.Equals(Singleton<GlobalData>.Instance.RobootTag) && Singleton<GlobalMark>.Instance.IsBreakCard && !m_isChangeDisplay)
                {
                    OnClickRoboot();        //当机器人被点击后
                }
            }
        }
    }

    // 处理PC端鼠标点击
    private void MousePick()
    {
        if (Input.GetMouseButtonUp(0) && Camera.main != null)
        {
            Ray _ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit _hit;
            if (Physics.Raycast(_ray, out _hit))
            {
                if (_hit.transform != null && _hit.transform.tag.Equals(Singleton<GlobalData>.Instance.RobootTag) && Singleton<GlobalMark>.Instance.IsBreakCard && !m_isChangeDisplay)
                {
                    OnClickRoboot();        //当机器人被点击后
                }
            }
        }
    }

    private void OnClickRoboot()
    {
        Debug.Log("nihao@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
        if (m_robootState == RobootState.State_IdleLeft)
        {
            // Cancels the pending timer so it can't trigger a second walk after this one.
            StopAllCoroutines();
            ToRight();
        }
        else if (m_robootState == RobootState.State_IdleRight)
        {
            StopAllCoroutines();
            ToLeft();
        }
    }

    private void OnDisable()
    {
        Debug.Log("--> OnDisable!!!!!");
    }
}
