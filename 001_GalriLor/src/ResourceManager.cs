/*
 * Front door for loading resources: it checks the ResourceCacheManager cache, then ResourceMono's
 * in-flight asset loads, and only then starts a new load. Init must run first, since it fetches
 * the ResourceMono singleton and subscribes to its completion notice. Each finished load is then
 * cached by HandleLoadManagerNoticeEvent, so later requests for the same ID get the cached
 * LoadItem. XML loading, scene loading and scene progress pass straight through to Resources and
 * ResourceMono.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalriLor
{
    /// <summary>
    /// 资源管理类
    /// </summary>
    public class ResourceManager : Singleton<ResourceManager>
    {
        public bool IsInit { get { return m_isInit; } }
        private bool m_isInit;
        private GameObject m_resMgr;
        private ResourceMono m_resMono;

        private List<string> m_filterList = new List<string>();

        //初始化
        public void Init()
        {
            // m_resMono stays null until this runs, and AddLoadItem dereferences it without a
            // check.
            m_resMono = UnitySingleton<ResourceMono>.Instance;
            m_resMgr = m_resMono.gameObject;
            m_resMgr.name = "ResMgr";
            m_resMono.m_noticeBack += HandleLoadManagerNoticeEvent;
            m_isInit = true;
           
        }

        /// <summary>
        /// 委托函数
        /// </summary>
        /// <param name="item"></param>
        private void HandleLoadManagerNoticeEvent(LoadItem item)
        {
            // Runs after the item's own callbacks; from then on the ID is answered from the cache
            // by AddLoadItem.
            Singleton<ResourceCacheManager>.Instance.AddCacheRes(item.ResourceID, item);
            m_filterList.Remove(item.ResourceID);
            if (m_filterList.Count <= 0)
            {
            }
        }

        public void AddLoadItem(List<string> fileName, ResLoadCallBack funBack,
            ResourceType resType = ResourceType.PREFAB)
        {
            // Each name goes through the single-ID overload with the same callback and type, so a
            // repeated name is served from the cache or the in-flight task started by its first
            // occurrence.
            foreach (var v in fileName)
            {
                AddLoadItem(v, funBack, resType);
            }
        }

        /// <summary>
        /// 添加加载物体
        /// </summary>
        /// <param name="resourceID"></param>
        /// <param name="funBack"></param>
        public void AddLoadItem(string resourceID, ResLoadCallBack funBack,
            ResourceType resType = ResourceType.PREFAB)
        {
            // A cache hit goes through the pool's indexer and counts as a read, which lowers the
            // item's chance of eviction.
            LoadItem item = GetCacheRes(resourceID);
            // Three outcomes: a cached item calls funBack right away, an item still loading gets
            // funBack appended, and an unknown ID starts a new load of type resType.
            if (item == null)
            {
                // Only asset-bundle loads can be found here, since prefab loads finish
                // synchronously and are never registered as tasks.
                item = m_resMono.GetLoadItemTask(resourceID);
                if (item == null)
                {
                    item = new LoadItem(resType, resourceID, funBack);
                    // For PREFAB types the load, the callbacks and the caching all complete inside
                    // this call.
                    m_resMono.AddLoadItem(item);
                    m_filterList.Add(resourceID);
                }
                else
                {
                    item.AddCallBack(funBack);
                }
            }
            else
            {
                funBack(item);
            }
        }

        public LoadItem GetCacheRes(string resID)
        {
            return Singleton<ResourceCacheManager>.Instance.GetCacheRes(resID);
        }

        /// <summary>
        /// 加载xml
        /// </summary>
        /// <param name="xmlPath"></param>
        /// <param name="funback"></param>
        public void AddLoadXml(string xmlPath, XmlLoadCallBack funback)
        {
            if (funback != null)
            {
                // Resources.Load is synchronous and returns null when nothing exists at xmlPath,
                // so the callback runs before this method returns, possibly with null.
                funback(Resources.Load(xmlPath), xmlPath);
            }
        }

        /// <summary>
        /// 加载场景
        /// </summary>
        /// <param name="sceneName"></param>
        /// <param name="funback"></param>
        public void AddLoadScene(string sceneName, SceneLoadCallBack funback)
        {
            if (m_resMono)
            {
                m_resMono.LoadScene(sceneName, funback);
            }
        }

        /// <summary>
        /// 获取加载进度
        /// </summary>
        /// <returns></returns>
        public float GetLoadProcess()
        {
            // Reports the latest scene load's raw progress: 0 before any scene load, and held at
            // 0.9 while ResourceMono keeps activation off.
            if (m_resMono != null && m_resMono.Asyncop != null)
            {
                return m_resMono.Asyncop.progress;
            }
            return 0;
        }
    }
}
