/*
 * Caches objects by key with a size cap, pairing each object with a ReadFlag in an ElementBuffer.
 * Reads through GetTobject or the indexer raise the entry's read count and stamp its read time.
 * SaveToCache adds only new keys and, once more than ObjectCount entries exist, evicts one first.
 * Eviction prefers the first entry not read within LoseTime seconds, otherwise the one with the
 * fewest reads, and Remove disposes IDisposable objects as they leave.
 */
using System;
using System.Collections.Generic;

namespace GalriLor
{
    /// <summary>
    /// 对象池管理
    /// </summary>
    public class ObjectPoolManager<TKey, Tobject>
    {
        private ElementBuffer<TKey, Tobject> buffer = new ElementBuffer<TKey, Tobject>();
        private object locker = new object();
        /// <summary>
        /// With the default 6, eviction starts once 7 entries are stored: adding an 8th key drops
        /// one first, so the pool settles at 7.
        /// </summary>
        private int objectCount = 6;

        /// <summary>
        /// LoseTime时间差之前的最新对象不会被清掉
        /// </summary>
        private int loseTime = 30;

        public ObjectPoolManager()
        {
        }

        public int ObjectCount
        {
            get { return objectCount; }
            set { objectCount = value; }
        }

        public int LoseTime
        {
            get { return loseTime; }
            set { loseTime = value; }
        }

        /// <summary>
        /// Assigning through the indexer goes through SaveToCache, so assigning to a key that is
        /// already cached does not replace its object.
        /// </summary>
        public Tobject this[TKey key]
        {
            get { return GetTobject(key); }
            set { SaveToCache(key, value); }
        }

        /// <summary>
        /// 得到一个TKey
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Tobject GetTobject(TKey key)
        {
            // A missing key yields default(Tobject), such as null for reference types, and touches
            // no access record.
            Tobject obj = default(Tobject);
            if (buffer.ReadFlagBuffer.ContainsKey(key) && buffer.ObjectBuffer.TryGetValue(key, out obj))
            {
                lock (locker)
                {
                    buffer.ReadFlagBuffer[key].ReadCount++;
                    buffer.ReadFlagBuffer[key].LastReadTime = DateTime.Now;
                }
            }
            return obj;
        }

        /// <summary>
        /// 不存在就保存
        /// </summary>
        /// <param name="key"></param>
        /// <param name="obj"></param>
        public void SaveToCache(TKey key, Tobject obj)
        {
            lock (locker)
            {
                Tobject cacheObj = default(Tobject);

                // A key that is already cached makes the call return early, leaving the stored
                // object and its access record unchanged.
                if (buffer.ReadFlagBuffer.ContainsKey(key) && buffer.ObjectBuffer.TryGetValue(key, out cacheObj))
                {
                    cacheObj = obj;
                    return;
                }
                if (buffer.ReadFlagBuffer.Count > objectCount) // 检查数量 
                {
                    TKey nKeyFlag = default(TKey);
                    TKey[] list_keys = new TKey[buffer.ReadFlagBuffer.Keys.Count];
                    buffer.ReadFlagBuffer.Keys.CopyTo(list_keys, 0);
                    // The first key is the starting candidate; because the comparison below is
                    // strict, the earliest key among equal read counts stays the victim.
                    nKeyFlag = list_keys[0];

                    foreach (TKey var in buffer.ReadFlagBuffer.Keys)
                    {
                        // Example with LoseTime 30: an entry last read 45 seconds ago fails this
                        // check and is chosen at once, ahead of any read-count comparison with
                        // later entries.
                        if (buffer.ReadFlagBuffer[var].LastReadTime.AddSeconds(LoseTime).CompareTo(DateTime.Now) < 0)
                        {
                            nKeyFlag = var;
                            break; // 如果发现LoseTime秒之前的读取的，立马清掉
                        }

                        if (buffer.ReadFlagBuffer[var].ReadCount < buffer.ReadFlagBuffer[nKeyFlag].ReadCount)
                        {
                            nKeyFlag = var; // 寻找最近访问最少的
                        }
                    }
                    Remove(nKeyFlag);
                }
                ReadFlag flag = new ReadFlag(DateTime.Now);
                buffer.ReadFlagBuffer.Add(key, flag);
                buffer.ObjectBuffer.Add(key, obj);
            }
        }

        public void Remove(TKey key)
        {
            lock (locker)
            {
                // The key must be present, since the dictionary indexer throws
                // KeyNotFoundException for a missing key; IDisposable objects are disposed before
                // both maps drop the key.
                if (buffer.ObjectBuffer[key] is IDisposable)
                {
                    (buffer.ObjectBuffer[key] as IDisposable).Dispose();
                }
                buffer.ObjectBuffer.Remove(key);
                buffer.ReadFlagBuffer.Remove(key);
            }
        }
    }
}
