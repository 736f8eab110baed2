/*
 * Runs the actual loads on a Unity singleton MonoBehaviour. Asset-bundle items download in a
 * coroutine and are tracked by resource ID while in flight, so ResourceManager can attach extra
 * callbacks instead of loading twice; prefab items load synchronously from Resources. On
 * completion each item's callbacks run and then m_noticeBack, which ResourceManager uses to cache
 * it. Scene loads run in a coroutine that holds activation back and raises a progress event for
 * each percent, one per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GalriLor
{
    /// <summary>
    /// 资源管理 挂接到Mono上
    /// </summary>
    public class ResourceMono : UnitySingleton<ResourceMono>
    {
        /// <summary>
        /// Multicast delegate invoked with every finished item, after the item's own callbacks;
        /// ResourceManager.Init subscribes to it.
        /// </summary>
        public ResLoadCallBack m_noticeBack;

        private AsyncOperation m_asyncOp;

        public AsyncOperation Asyncop
        {
            get { return m_asyncOp; }
        }

        /// <summary>
        /// 维护一个加载队列
        /// </summary>
        private Dictionary<string, LoadItem> m_loadTask = new Dictionary<string, LoadItem>();

        /// <summary>
        /// 加载item
        /// </summary>
        /// <param name="item"></param>
        public void AddLoadItem(LoadItem item)
        {
            if (item == null)
            {
                return;
            }

            // ASSET_PREFAB and GAMEOBJECT share PREFAB's value, so they take the Resources.Load
            // path.
            if (item.ResType == ResourceType.ASSET) //ab包
            {
                StartCoroutine(LoadAsset(item));
            }
            else if (item.ResType == ResourceType.PREFAB) //unity自带
            {
                LoadPrefab(item);
            }
        }

        private IEnumerator LoadAsset(LoadItem item)
        {
            // Registering before the first yield makes the task visible to GetLoadItemTask as soon
            // as StartCoroutine returns; Add throws if the same ID is already in flight.
            m_loadTask.Add(item.ResourceID, item);
            // The request path is the string from Config.GetPath with the resource ID appended.
            string path = Config.GetPath + item.ResourceID;
            WWW myWWW = new WWW(path);
            yield return myWWW;
            // Dropping the task, storing the results, running the callbacks and notifying all
            // happen in the same frame once the download finishes.
            m_loadTask.Remove(item.ResourceID);
            item.ResWWW = myWWW;
            item.ResAsset = myWWW.assetBundle;
            item.CallBackFunc();
            if (m_noticeBack != null)
            {
                m_noticeBack(item);
            }
        }

        private void LoadPrefab(LoadItem item)
        {
            if (item == null)
            {
                return;
            }
            // Resources.Load returns null for a missing path, and the callbacks still run with
            // ResAsset null.
            Object obj = Resources.Load(item.ResourceID);
            item.ResAsset = obj;
            item.CallBackFunc();
            if (m_noticeBack != null)
            {
                m_noticeBack(item);
            }
        }

        /// <summary>
        /// 返回LOADITEM
        /// </summary>
        /// <param name="resID"></param>
        /// <returns></returns>
        public LoadItem GetLoadItemTask(string resID)
        {
            LoadItem item = null;
            if (m_loadTask.TryGetValue(resID, out item))
            {
                return item;
            }
            return null;
        }

        /// <summary>
        /// 场景id不要有重复的。。。
        /// </summary>
        public void LoadScene(string sceneName, SceneLoadCallBack funback)
        {
            StartCoroutine(startScene(sceneName, funback));
        }

        private IEnumerator startScene(string sceneName, SceneLoadCallBack funback)
        {
            // Each call replaces m_asyncOp, so Asyncop and GetLoadProcess follow the most recent
            // scene load.
            m_asyncOp = SceneManager.LoadSceneAsync(sceneName);
            int toProgress = 0;
            int displayProgress = 0;
            // Unity holds progress at 0.9 while activation is off, so the first loop ends there
            // and the bar is finished by hand.
            m_asyncOp.allowSceneActivation = false;
            while (m_asyncOp.progress < 0.9f)
            {
                // Example: progress 0.45 gives toProgress 45, while progress 0 is raised to 1 so
                // the bar moves before loading reports anything; displayProgress then climbs one
                // step per frame, sending an event for each value.
                toProgress = (int) (m_asyncOp.progress * 100) < 1 ? 1 : (int) (m_asyncOp.progress * 100);
                while (displayProgress < toProgress)
                {
                    displayProgress++;
                    Singleton<EventCenter>.Instance.SendEvent(EventIDDefine.LoadingUI_UpdateProgress, this, displayProgress);
                    yield return new WaitForEndOfFrame();
                }
                yield return new WaitForEndOfFrame();
            }

            // The remaining steps up to 100 are shown one per frame before the scene is allowed to
            // activate.
            toProgress = 100;
            while (displayProgress < toProgress)
            {
                displayProgress++;
                Singleton<EventCenter>.Instance.SendEvent(EventIDDefine.LoadingUI_UpdateProgress, this, displayProgress);
                yield return new WaitForEndOfFrame();
            }
            m_asyncOp.allowSceneActivation = true;
            // funback runs right after activation is allowed, without waiting for m_asyncOp to
            // finish.
            if (funback != null)
            {
               
                funback(sceneName);
            }
        }
    }
}
