using UnityEngine;

/// <summary>
/// UI界面定义
/// </summary>
public static class UIDefine
{

    /// <summary>
    /// start界面
    /// </summary>
    public static readonly string StartUI = "StartUI";
    //start界面-开始按钮
    public static readonly string StartUI_StartBtn = "StartUI_StartBtn";
    //start界面-帮助按钮
    public static readonly string StartUI_HelpBtn = "StartUI_HelpBtn";
    //start界面-退出按钮
    public static readonly string StartUI_QuitImg = "StartUI_QuitImg";



    /// <summary>
    /// 加载界面
    /// </summary>
    public static readonly string LoadingUI = "LoadingUI";
    //进度条
    public static readonly string LoadingUI_Slider = "LoadingUI_Slider";



    /// <summary>
    /// 扫描界面
    /// </summary>
    public static readonly string ScanUI = "ScanUI";
    //返回按钮
    public static readonly string ScanUI_BackBtn = "ScanUI_BackBtn";
    //相机按钮
    public static readonly string ScanUI_CameraBtn = "ScanUI_CameraBtn";
    //英语切换按钮
    public static readonly string ScanUI_LanguageToggle = "ScanUI_LanguageToggle";
    //ios提示
    public static readonly string ScanUI_IosTip = "ScanUI_IosTip";



    /// <summary>
    /// 详情界面
    /// </summary>
    public static readonly string DetailUI = "DetailUI";
    //详情界面-返回按钮
    public static readonly string DetailUI_BackBtn = "DetailUI_BackBtn";
    //详情界面-相机按钮
    public static readonly string DetailUI_CameraBtn = "DetailUI_CameraBtn";
    //详情界面-百科按钮
    public static readonly string DetailUI_BaikeBtn = "DetailUI_BaikeBtn";
    //详情界面-日食按钮
    public static readonly string DetailUI_RishiBtn = "DetailUI_RishiBtn";
    //详情界面-火焰按钮
    public static readonly string DetailUI_FireBtn = "DetailUI_FireBtn";
    //详情界面-阅读按钮
    public static readonly string DetailUI_ReadBtn = "DetailUI_ReadBtn";
    //英语切换按钮
    public static readonly string DetailUI_LanguageToggle = "DetailUI_LanguageToggle";




    /// <summary>
    /// 相机界面
    /// </summary>
    public static readonly string CameraUI = "CameraUI";
    //返回按钮
    public static readonly string CameraUI_BackBtn = "CameraUI_BackBtn";
    //拍照按鈕
    public static readonly string CameraUI_TakeBtn = "CameraUI_TakeBtn";




    /// <summary>
    /// 分享界面
    /// </summary>
    public static readonly string ShareUI = "ShareUI";
    //界面背景
    public static readonly string ShareUI_Fg = "ShareUI_Fg";
    //图片缩略图
    public static readonly string ShareUI_ThumbImg = "ShareUI_ThumbImg";
    //界面关闭按钮
    public static readonly string ShareUI_CloseBtn = "ShareUI_CloseBtn";
    //分享按钮
    public static readonly string ShareUI_ShareBtn = "ShareUI_ShareBtn";




    /// <summary>
    /// 百科界面
    /// </summary>
    public static readonly string BaikeUI = "BaikeUI";
    //滑动面板
    public static readonly string BaikeUI_ScrollRect = "BaikeUI_ScrollRect";
    //滑动面板-网格
    public static readonly string BaikeUI_Grid = "BaikeUI_Grid";
    //滑动面板-内容
    public static readonly string BaikeUI_Content = "BaikeUI_Content";
    //百科界面-返回按钮
    public static readonly string BaikeUI_BackBtn = "BaikeUI_BackBtn";



    /// <summary>
    /// QR码界面
    /// </summary>
    public static readonly string QRCodeUI = "QRCodeUI";
    //qrcode摄像机
    public static readonly string QRCodeUI_Box = "QRCodeUI_Box";
    //qrcode背景图片
    public static readonly string QRCodeUI_RawImageBg = "QRCodeUI_RawImageBg";
    //尝试其他功能提示文字
    public static readonly string QRCodeUI_TipText = "QRCodeUI_TipText";
    //返回按钮
    public static readonly string QRCodeUI_BackBtn = "QRCodeUI_BackBtn";



    /// <summary>
    /// 日食界面
    /// </summary>
    public static readonly string EclipseUI = "EclipseUI";
    //界面背景图片
    public static readonly string EclipseUI_RawImg = "EclipseUI_RawImg";
    //返回按钮
    public static readonly string EclipseUI_BackBtn = "EclipseUI_BackBtn";



    /// <summary>
    /// 阅读界面
    /// </summary>
    public static readonly string HelpUI = "HelpUI";
    //整张图片
    public static readonly string HelpUI_Img = "HelpUI_Img";
    //设定图片对应ui展示大小的图片
    public static readonly string HelpUI_TempImg = "HelpUI_TempImg";
    //返回按钮
    public static readonly string HelpUI_BackBtn = "HelpUI_BackBtn";
    //上一页按钮
    public static readonly string HelpUI_LastBtn = "HelpUI_LastBtn";
    //下一页按钮
    public static readonly string HelpUI_NextBtn = "HelpUI_NextBtn";
}
