using UnityEngine;

public class UmengManager : MonoBehaviour
{
    private bool isPause = false;
    // Use this for initialization  
    void Start()
    {
        DontDestroyOnLoad(transform.gameObject);
        Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
    }


    /// <summary>
    /// The flag keeps the pause state that Unity gives. Unity also calls this with false as the
    /// object starts, so only a change is reported: a pause with onPause, a resume with onResume.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == isPause)
            return;
        isPause = pauseStatus;
        if (isPause)
        {
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
        }
    }

    void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }
}
