using System.Collections.Generic;
using UnityEngine;

namespace GalriLor
{
    /// <summary>
    /// One resource to load: its ID and type, what the load gave, and every callback waiting for it.
    /// </summary>
    public class LoadItem
    {
        private ResourceType m_resType;
        private string m_resourceID;
        private Object m_resAsset;
        private WWW m_resWWW;
        private List<ResLoadCallBack> m_callBacks = new List<ResLoadCallBack>();

        public LoadItem(ResourceType resType, string resourceID, ResLoadCallBack callBack)
        {
            m_resType = resType;
            m_resourceID = resourceID;
            AddCallBack(callBack);
        }

        public string ResourceID
        {
            get { return m_resourceID; }
        }

        public ResourceType ResType
        {
            get { return m_resType; }
        }

        /// <summary>
        /// The loaded prefab, or the asset bundle of a download.
        /// </summary>
        public Object ResAsset
        {
            get { return m_resAsset; }
            set { m_resAsset = value; }
        }

        public WWW ResWWW
        {
            get { return m_resWWW; }
            set { m_resWWW = value; }
        }

        /// <summary>
        /// A request for a load that is still running waits here with the first one.
        /// </summary>
        public void AddCallBack(ResLoadCallBack callBack)
        {
            if (callBack != null)
            {
                m_callBacks.Add(callBack);
            }
        }

        /// <summary>
        /// Calls every waiting callback with this item, in the order they were added.
        /// </summary>
        public void CallBackFunc()
        {
            foreach (ResLoadCallBack callBack in m_callBacks.ToArray())
            {
                callBack(this);
            }
        }
    }
}
