// Stand-in for the Umeng analytics SDK: records each call, with the app key and channel it started
// with, in Calls.
using System.Collections.Generic;

namespace Umeng
{
    public static class Analytics
    {
        public static readonly List<string> Calls = new List<string>();

        public static string AppKey { get; private set; }

        public static string ChannelId { get; private set; }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            AppKey = appKey;
            ChannelId = channelId;
            Calls.Add("start " + appKey + " " + channelId);
        }

        public static void onResume(string appKey, string channelId)
        {
            Calls.Add("resume " + appKey + " " + channelId);
        }

        public static void onPause()
        {
            Calls.Add("pause");
        }

        public static void onKillProcess()
        {
            Calls.Add("kill");
        }
    }
}
