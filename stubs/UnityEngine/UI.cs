// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// the widgets' values and the event handlers that a click reaches. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            m_listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_listeners.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        /// <summary>
        /// Reading material with none set creates a new Material and keeps it in this stub, whereas
        /// Unity returns the shared default material without storing it.
        /// </summary>
        public Color color = Color.white;
        private Material m_material;

        public Material material
        {
            get { return m_material ?? (m_material = new Material()); }
            set { m_material = value; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);

        public Texture mainTexture { get { return texture; } }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// A plain field in this stub, so values are neither clamped nor reported to listeners,
        /// unlike Unity's Slider.
        /// </summary>
        public float value;
    }

    public class Button : Behaviour { }

    public class Toggle : Behaviour
    {
        public class ToggleEvent : Events.UnityEvent<bool> { }

        private bool m_isOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>A change of value calls the listeners.</summary>
        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value)
                    return;
                m_isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        internal override void OnCloned() { onValueChanged = new ToggleEvent(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
    }

    public class AxisEventData : BaseEventData { }

    /// <summary>Receives the host's clicks on its object, as Unity's event system delivers them.</summary>
    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnPointerClick(PointerEventData eventData) { }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
        public virtual void OnUpdateSelected(BaseEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnDrop(PointerEventData eventData) { }
        public virtual void OnScroll(PointerEventData eventData) { }
        public virtual void OnMove(AxisEventData eventData) { }
    }
}
