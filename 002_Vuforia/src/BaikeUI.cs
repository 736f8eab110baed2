/*
 * Shows the encyclopedia panel: once the "UI/BaikeUI" prefab loads, LoadBack attaches it under the
 * UI root. InitCom then fills the content image with GlobalData's sprite and wires the back
 * button.
 */
using UnityEngine;
using GalriLor;
using UnityEngine.UI;
/// <summary>
/// 百科介绍界面
/// </summary>
public class BaikeUI : UIBase {
    protected override void PreLoadUI()
    {
        Singleton<ResourceManager>.Instance.AddLoadItem("UI/BaikeUI", LoadBack, ResourceType.ASSET_PREFAB);
    }

    public void LoadBack(LoadItem item)
    {
        SetDisplay(item.ResAsset);
        AddChild(Singleton<UIManager>.Instance.GetUIRoot(), MyDisplay);
        MyDisplay.name = UIDefine.BaikeUI;
        InitCom();
    }

    void InitCom ()
    {
        Transform con = FindChildByPath(UIDefine.BaikeUI_ScrollRect + "/" + UIDefine.BaikeUI_Grid + "/" + UIDefine.BaikeUI_Content);
        // The sprite is only set when the path resolves.
        if (con != null)
        {
            Image img = con.GetComponent<Image>();
            img.sprite = Singleton<GlobalData>.Instance.GetBaikeSprite();
        }
        FindComponent(UIDefine.BaikeUI_BackBtn).ClickCallBack += OnBackBtnCallBack;
    }

    public void OnBackBtnCallBack(MonoBehaviour mono)
    {
        // The DetailUI opened here has no previous-screen name, so it resumes the robot's speech
        // unless the star is ROCKET01.
        Singleton<UIManager>.Instance.AddUI<DetailUI>();
        Singleton<UIManager>.Instance.RemoveUI<BaikeUI>();
    }
}
