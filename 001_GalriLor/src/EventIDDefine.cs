namespace GalriLor
{
    /// <summary>
    /// 自定义事件的影射关系ID
    /// </summary>
    public class EventIDDefine
    {
        /// <summary>
        /// 加载场景进度
        /// </summary>
        public const string LaunchUI_LoadSceneProcess = "LaunchUI_LoadSceneProcess";
        /// <summary>
        /// 加载场景完成
        /// </summary>
        public const string LaunchUI_LoadSceneComplete = "LaunchUI_LoadSceneComplete";
        /// <summary>
        /// ScanUI跳转到DetailUI
        /// </summary>
        public const string ScanUI_JumpDetailUI = "ScanUI_JumpDetailUI";
        /// <summary>
        /// 拍照完成
        /// </summary>
        public const string CameraUI_TakeComplete = "CameraUI_TakeComplete";
        /// <summary>
        /// 关闭拍照画面
        /// </summary>
        public const string CameraUI_CloseSelf = "CameraUI_CloseSelf";
        /// <summary>
        /// 关闭分享画面
        /// </summary>
        public const string ShareUI_CloseSelf = "ShareUI_CloseSelf";
        /// <summary>
        /// 刷新提示
        /// </summary>
        public const string QRCodeUI_RefreshTip = "QRCodeUI_RefreshTip";
        /// <summary>
        /// 二维码扫描跳转
        /// </summary>
        public const string QRCodeUI_JumpLoadingUI = "QRCodeUI_JumpLoadingUI";
        /// <summary>
        /// 音乐播放完成
        /// </summary>
        public const string MusicPlayFinish = "MusicPlayFinish";
        /// <summary>
        /// 更新进度条
        /// </summary>
        public const string LoadingUI_UpdateProgress = "LoadingUI_UpdateProgress";
        /// <summary>
        /// 通知发射火箭
        /// </summary>
        public const string DetailUI_NotifyFireRocket = "DetailUI_NotifyFireRocket";
        /// <summary>
        /// 口播结束
        /// </summary>
        public const string Roboot_StartPlayEnd = "Roboot_StartPlayEnd";
        /// <summary>
        /// 播报
        /// </summary>
        public const string Roboot_Read = "Roboot_Read";
        /// <summary>
        /// 暂停
        /// </summary>
        public const string Roboot_StopSpeak = "Roboot_StopSpeak";
        /// <summary>
        /// 继播
        /// </summary>
        public const string Roboot_ResumSpeak = "Roboot_ResumSpeak";
        /// <summary>
        /// 相机重置
        /// </summary>
        public const string Camera_Reset = "Camera_Reset";

        /// <summary>
        /// 火箭发射
        /// </summary>
        public const string Rocket_FireEnd = "Rocket_FireEnd";

        /// <summary>
        /// The constant's value equals its name, as with every other ID here.
        /// </summary>
        public const string RocketAnimator_End = "RocketAnimator_End";
    }
}
