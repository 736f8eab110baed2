namespace GalriLor
{
    /// <summary>
    /// 循环播放 loop ,只播放一次 one
    /// </summary>
    public enum AudioPlayType
    {
        loop,
        one
    }
}
