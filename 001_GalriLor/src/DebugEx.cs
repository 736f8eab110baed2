using UnityEngine;

namespace GalriLor
{
    /// <summary>
    /// 日志级别，从低到高
    /// </summary>
    public enum LogLevel
    {
        INFO,
        ERROR,
    }

    /// <summary>
    /// Log output filtered by level: a message is printed only when its level is at or above
    /// Loglevel.
    /// </summary>
    public static class DebugEx
    {
        private static LogLevel m_logLevel = LogLevel.INFO;

        public static LogLevel Loglevel
        {
            get { return m_logLevel; }
            set { m_logLevel = value; }
        }

        public static void Log(string message)
        {
            if (LogLevel.INFO >= m_logLevel)
            {
                Debug.Log(message);
            }
        }

        public static void LogError(string message)
        {
            if (LogLevel.ERROR >= m_logLevel)
            {
                Debug.LogError(message);
            }
        }
    }
}
