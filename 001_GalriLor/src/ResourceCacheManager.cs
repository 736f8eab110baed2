/*
 * Wraps one string-keyed ObjectPoolManager of LoadItems as a singleton, so loaded resources are
 * cached under its size limit and eviction rules.
 */
namespace GalriLor
{
    public class ResourceCacheManager : Singleton<ResourceCacheManager>
    {
        /// <summary>
        /// 缓存池 
        /// </summary>
        private ObjectPoolManager<string, LoadItem> m_cacheManager = new ObjectPoolManager<string, LoadItem>();

        public void AddCacheRes(string resID, LoadItem item)
        {
            m_cacheManager[resID] = item;
        }

        public LoadItem GetCacheRes(string resID)
        {
            return m_cacheManager[resID];
        }

        /// <summary>
        /// The resource ID must be cached; the pool's Remove throws otherwise.
        /// </summary>
        public void RemoveCacheRes(string resID)
        {
            m_cacheManager.Remove(resID);
        }
    }
}
