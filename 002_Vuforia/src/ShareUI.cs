/*
 * Shows a share dialog for a captured screenshot. The constructor stores the image's local path.
 * After the prefab loads, the close and share buttons are wired, and the sprite held by
 * ScreenCapture, if any, is set as the thumbnail. Sharing hands the stored path to the Android
 * activity's sharePictureToWX method through JNI, and closing simply removes the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using GalriLor;

//分享界面
public class ShareUI : UIBase
{
    //缩略图缩放比例
    Vector3 m_thumbScale;
    //图片本地路径
    private string m_picPath = string.Empty;

    public ShareUI(string path)
        : base()
    {
        m_thumbScale = new Vector3(0.562f, 0.562f, 0.562f);
        m_picPath = path;
    }

    /// <summary>
    /// 预加载UI资源
    /// </summary>
    protected override void PreLoadUI()
    {
        Singleton<ResourceManager>.Instance.AddLoadItem("UI/ShareUI", LoadBack, ResourceType.PREFAB);
    }

    public void LoadBack(LoadItem item)
    {
        SetDisplay(item.ResAsset);
        AddChild(Singleton<UIManager>.Instance.GetUIRoot(), MyDisplay);
        MyDisplay.name = UIDefine.ShareUI;       

		InitCom();
    }

	private void InitCom(){

        this.FindComponent(UIDefine.ShareUI_Fg + "/" + UIDefine.ShareUI_CloseBtn).ClickCallBack += OnCloseBtnCallBack;
        this.FindComponent(UIDefine.ShareUI_Fg + "/" + UIDefine.ShareUI_ShareBtn).ClickCallBack += OnShareBtnCallBack;

        //UIComponent UI_ThumbImg 为截图分享 需要通过预设的组件挂截图做缩略图 不需要重新生成
        //加载屏幕截图生成的图片到UI Image中
        Sprite sprite = Singleton<ScreenCapture>.Instance.GetSprite();
        // Without a captured sprite, the thumbnail keeps the image set in the prefab.
        if (sprite != null)
        {
            this.FindComponent(UIDefine.ShareUI_ThumbImg).SetImage(sprite);
        }
	}

    public void OnCloseBtnCallBack(MonoBehaviour mono)
    {
        DebugEx.Log("shareUI Close Button Click!!!");
        Singleton<UIManager>.Instance.RemoveUI<ShareUI>();
    }

    public void OnShareBtnCallBack(MonoBehaviour mono)
    {
        DebugEx.Log("shareUI Share Button Click!!!");

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // The path given to the constructor is passed unchanged; these JNI calls only work on
            // Android.
            jo.Call("sharePictureToWX", m_picPath);
        }
    }

    protected override void OnEvent(EventMessage evt)
    {
        base.OnEvent(evt);
        switch (evt.EventID)
        {
            default:
                break;
        }
    }
}
