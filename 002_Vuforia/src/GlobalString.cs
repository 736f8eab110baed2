/// <summary>
/// Holds scene-name constants and user-facing activation messages. SuccessStr has two format
/// placeholders, {0} and {1}, to fill with string.Format.
/// </summary>
public static class GlobalString
{
    // scene name
	public const string MainScene = "Main";
    public const string ARScene = "ARScene";

    public static string ScanStr = "请扫描说明书上激活码以激活应用";
    public static string InvalidStr = "激活码无效，请扫描说明书上激活码";
    public static string TimeOutStr =  "验证失败，请检查网络并重新扫描";
    public static string SuccessStr =  "激活成功，您已激活{0}/{1}台设备";
    public static string FailStr =  "激活失败，该激活码次数已达上限";
    public static string KefuStr =  "激活失败，请联系客服：support@arcards.example";
}
