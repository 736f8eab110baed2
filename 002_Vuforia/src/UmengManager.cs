using UnityEngine;

public class UmengManager : MonoBehaviour
{
    private bool isPause = true;
    // Use this for initialization  
    void Start()
    {
        DontDestroyOnLoad(transform.gameObject);
        Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
    }


    /// <summary>
    /// The flag takes no pause state from Unity. Each call just flips it, so after Start's onResume
    /// the calls go onPause, onResume, and so on.
    /// </summary>
    void OnApplicationPause()
    {
        if (isPause)
        {
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
        }
        isPause = !isPause;
    }

    void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }
}
