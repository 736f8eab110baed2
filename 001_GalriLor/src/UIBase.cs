/*
 * Base for screens managed by UIManager. Each screen owns one root GameObject, MyDisplay, set
 * either by cloning a prefab or by adopting an existing object, and replacing it destroys the old
 * one. InitUI runs the subclass's PreLoadUI; RemoveUI unregisters events, runs DoBeforeRemove,
 * then destroys the display. FindComponent and FindChildByPath look up descendants of the display
 * by relative path.
 */
using UnityEngine;

namespace GalriLor
{
    public abstract class UIBase : EventBase
    {
        private GameObject m_myDisplay;
        public GameObject MyDisplay
        {
            get { return m_myDisplay; }
        }

        /// <summary>
        /// Clones initialDisplay; if the clone is not a GameObject the cast gives null and no
        /// display is kept, and passing null just clears the current display.
        /// </summary>
        public void SetDisplay(Object initialDisplay)
        {
            if (m_myDisplay != null)
            {
                Object.Destroy(m_myDisplay);
                m_myDisplay = null;
            }
            if (initialDisplay != null)
            {
                m_myDisplay = Object.Instantiate(initialDisplay) as GameObject;
            }
        }

        /// <summary>
        /// Adopts the given object as it is, without cloning it.
        /// </summary>
        public void SetDisPlay(GameObject initialDisplay)
        {
            if (m_myDisplay != null)
            {
                Object.Destroy(m_myDisplay);
                m_myDisplay = null;
            }
            m_myDisplay = initialDisplay;
        }

        public void AddChild(GameObject parent, GameObject child)
        {
            if (child != null && parent != null)
            {
                Transform tf = child.transform;
                tf.parent = parent.transform;
                tf.localPosition = Vector3.zero;
                tf.localRotation = Quaternion.identity;
                tf.localScale = Vector3.one;
                child.layer = parent.layer;
                // The child needs a RectTransform, since GetComponent is used here without a null
                // check; zero offsets put its edges on its anchors.
                tf.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                tf.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            }
        }

        public virtual void Update(float deltaTime)
        {

        }

        public UIComponent FindComponent(string path)
        {
            UIComponent component = null;
            if (m_myDisplay != null)
            {
                // Yields null when no display is set or the path matches no child.
                Transform child = m_myDisplay.transform.FindChild(path);
                if (child != null)
                {
                    component = child.gameObject.GetComponent<UIComponent>();
                    if (component == null)
                    {
                        component = child.gameObject.AddComponent<UIComponent>();
                    }

                }
            }
            // Init runs on every lookup, re-reading the child's Button, Image and other widget
            // references.
            if (component != null)
            {
                component.Init();
            }
            return component;
        }

        public Transform FindChildByPath(string path)
        {
            Transform child = null;
            if (m_myDisplay != null)
            {
                child = m_myDisplay.transform.FindChild(path);
            }
            return child;
        }

        public void InitUI()
        {
            PreLoadUI();
        }

        public void RemoveUI()
        {
            UnRegisterEvent();
            // DoBeforeRemove runs before the display is destroyed, so overrides can still use
            // MyDisplay.
            DoBeforeRemove();
            if (m_myDisplay != null)
            {
                Object.Destroy(m_myDisplay);
                m_myDisplay = null;
            }
        }

        protected virtual void DoBeforeRemove()
        {

        }

        protected abstract void PreLoadUI();
    }
}
