/*
 * init starts Umeng analytics on Android, taking the channel ID from the current Unity activity's
 * GetUmengChannelID method.
 */
using UnityEngine;
using GalriLor;

public class SdkManager : Singleton<SdkManager> {

	public void init()
	{
		initUmengSdk();
    }

	void initUmengSdk ()
    {
        string channelID = string.Empty;
        // The using blocks dispose the Java class and activity references once the channel ID is
        // read.
        using (AndroidJavaClass jc=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                channelID = jo.Call<string>("GetUmengChannelID");
            }
        }
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", channelID);
    }

}
