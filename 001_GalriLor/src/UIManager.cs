/*
 * Keeps the list of live UIBase screens. AddUI creates or accepts a screen, stores it and calls
 * InitUI; SetActive and RemoveUI act on every stored screen whose runtime type is exactly T;
 * OnUpdate forwards the frame time to each screen. GetUIRoot finds and caches the object tagged
 * UIRoot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalriLor
{
    /// <summary>
    /// ui管理类，根据不同的窗体进行相应的操作
    /// </summary>
    public class UIManager : Singleton<UIManager>
    {
        private GameObject m_uiRoot;

        /// <summary>
        /// Typed as object, but every method casts its entries to UIBase.
        /// </summary>
        private List<object> m_uiList = new List<object>();

        /// <summary>
        /// 添加UI界面
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T AddUI<T>() where T : class
        {
            // CreateInstance needs a public parameterless constructor; if T is not a UIBase the
            // cast gives null and the InitUI call throws.
            T t = Activator.CreateInstance<T>();
            UIBase ui = t as UIBase;
            // The screen is listed before InitUI, so it is already in m_uiList while PreLoadUI
            // runs.
            m_uiList.Add(ui);
            ui.InitUI();
            return t;
        }

        /// <summary>
        /// 添加单例界面
        /// </summary>
        /// <param name="ui"></param>
        public void AddUI(UIBase ui)
        {
            m_uiList.Add(ui);
            ui.InitUI();
        }

        /// <summary>
        /// 设置UI界面的显示及隐藏
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="active"></param>
        public void SetActive<T>(bool active)
        {
            List<UIBase> list = new List<UIBase>();
            foreach (UIBase vb in m_uiList)
            {
                // Exact type match, so screens of a subclass of T are not affected; each match
                // must have a display, since MyDisplay is used without a null check.
                if (typeof(T).Equals(vb.GetType()))
                {
                    list.Add(vb);
                }
            }
            foreach (UIBase vb in list)
            {
                vb.MyDisplay.SetActive(active);
            }
        }

        public void RemoveUI<T>() where T : class
        {
            List<UIBase> list = new List<UIBase>();
            foreach (UIBase vb in m_uiList)
            {
                // Matches are gathered first because RemoveUI(vb) edits m_uiList, which would
                // break a foreach over it.
                if (typeof(T).Equals(vb.GetType()))
                {
                    list.Add(vb);
                }
            }
            foreach (UIBase vb in list)
            {
                RemoveUI(vb);
            }
        }

        /// <summary>
        /// 如果是UIBase实例，不调用delete释放
        /// </summary>
        /// <param name="ui"></param>
        public void RemoveUI(UIBase ui)
        {
            ui.RemoveUI();

            m_uiList.Remove(ui);
            ui = null;
        }

        public GameObject GetUIRoot()
        {
            if (m_uiRoot == null)
            {
                // Cached once found; while nothing carries the tag, the lookup repeats on each
                // call and null is returned.
                m_uiRoot = GameObject.FindGameObjectWithTag("UIRoot");
                if (m_uiRoot == null)
                    DebugEx.LogError("TAG UIRoot not found!!!");
            }
            return m_uiRoot;
        }

        /// <summary>
        /// 更新ui中的时间
        /// </summary>
        /// <param name="deltaTime"></param>
        public void OnUpdate(float deltaTime)
        {
            // Iterating a snapshot lets a screen's Update add or remove screens without breaking
            // the loop; a screen removed mid-pass still gets its Update if it comes later in the
            // snapshot.
            object[] tmpList = m_uiList.ToArray();
            int len = tmpList.Length;
            for (int i = 0; i < len; i++)
            {
                if (tmpList[i] != null)
                {
                    UIBase ui = tmpList[i] as UIBase;
                    ui.Update(deltaTime);
                }
            }
        }
    }
}
