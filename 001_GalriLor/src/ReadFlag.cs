/*
 * Records how often and how recently a cache entry was read; ObjectPoolManager raises ReadCount
 * and stamps LastReadTime on each hit and picks eviction victims from these values.
 */
using System;

namespace GalriLor
{
    /// <summary>
    /// 访问记录
    /// </summary>
    public class ReadFlag
    {
        private int readCount;
        private DateTime lastReadTime;

        /// <summary>
        /// A new record starts at zero reads, with its creation time standing in as the last read.
        /// </summary>
        public ReadFlag(DateTime birthTime)
        {
            readCount = 0;
            lastReadTime = birthTime;
        }

        /// <summary>
        /// 访问次数
        /// </summary>
        public int ReadCount
        {
            get { return readCount; }
            set { readCount = value; }
        }

        /// <summary>
        /// 上次访问时间
        /// </summary>
        public DateTime LastReadTime
        {
            get { return lastReadTime; }
            set { lastReadTime = value; }
        }
    }
}
