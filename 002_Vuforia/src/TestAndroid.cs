/*
 * Test buttons that call into the Android Java side: each handler fetches the current Unity player
 * activity over JNI and calls a method on it or a static method on a Java class. Start loads a
 * sprite atlas asset whose table OnClickOpenWX later uses to swap its button sprite, so Start must
 * have run before that click.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestAndroid : MonoBehaviour
{
    int frameCount = 0;

    public GameObject buttonopenWX;

    SpriteScriptableObject sso;

    // Use this for initialization
    void Start ()
    {
        sso = Resources.Load<SpriteScriptableObject>("UI/PicAtlas");
        sso.Init();
    }

    // Update is called once per frame
    void Update ()
    {
        frameCount++;
        // frameCount just cycles from 0 to 49 and back to 0, and nothing in this class reads it.
        if (frameCount >= 50)
        {
            frameCount = 0;
        }
	}

    public void onScannerMessage(string str)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Calls the static colseSelf method on that Java class and then disposes the
                // wrapper; the incoming string is not used.
                AndroidJavaClass p = new AndroidJavaClass("com.lucky.arposter.Camera.CameraActivity");

                if (p!= null)
                {
                    p.CallStatic("colseSelf");
                    p.Dispose();
                }
                else
                {
                    Debug.LogError("android 类获取失败");
                }
            }
        }
    }

    public void OnClickOpenWX()
    {
        Debug.Log("开始调用android");

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            Debug.Log("我起！！！！！！！！！！！！！！！！！");
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                Debug.Log("！！！！！！！！！！！！");
                jo.Call("openWX");
            }
        }

        if (buttonopenWX != null)
        {
            // Takes the sprite stored under "02-stars" in the atlas loaded in Start.
            buttonopenWX.GetComponent<Image>().sprite = sso.nameSpriteDir["02-stars"];
        }
    }

    //分享图片到微信
    public void OnClickShare()
    {
        Debug.Log("开始调用分享图片----1");

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            Debug.Log("开始调用分享图片----2");
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                Debug.Log("开始调用分享图片----3");

                jo.Call("sharePictureToWX", "test");
            }
        }
    }

    //扫描图片
    public void OnScanPic()
    {
        Debug.Log("开始调用扫描二维码----1");

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            Debug.Log("开始调用扫描二维码----2");

            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                Debug.Log("开始调用扫描二维码----3");

                AndroidJavaClass p = new AndroidJavaClass("com.lucky.arposter.ScannerActivity");

                Debug.Log("开始调用扫描二维码----4");

                if (p != null)
                {
                    Debug.Log("二维码类 被调取成功");

                    // The activity is passed as the first argument, followed by the flag, title,
                    // number and flag arguments that launchScannerImpl takes on the Java side.
                    p.CallStatic("launchScannerImpl", jo, true, "扫描二维码", 0, true);
                }
                else
                {
                    Debug.Log("android 类获取失败");
                }
            }
        }
    }

    public void OnClickQuit()
    {
        Application.Quit();
    }
}
