/*
 * Attaches to a UI GameObject to give code one handle on its widgets and pointer events. Awake, or
 * Init when called again, caches the Button, Image, RawImage, Text and Slider found on the object
 * or, failing that, among its children. The helper properties read or write these widgets, doing
 * nothing or returning a default when one is missing. Each EventTrigger handler forwards to a
 * matching C# event carrying this component, and a click can also play a sound.
 * UIBase.FindComponent and UIParent add this component on demand and call Init.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalriLor
{
    /// <summary>
    /// UI组件
    /// </summary>
    public class UIComponent : EventTrigger
    {
        /// <summary>
        /// These five references are overwritten on every Awake or Init call, so values assigned in
        /// the inspector are replaced by the lookup results.
        /// </summary>
        public Button _button;

        public Image _image;

        public RawImage _rawImage;

        public Text _text;

        public Slider _slider;

        //点击
        public event EventCallBack ClickCallBack;

        //按下
        public event EventCallBack DownCallBack;

        //抬起
        public event EventCallBack UpCallBack;

        //鼠标进入
        public event EventCallBack MouseEnterCallBack;

        //鼠标移出
        public event EventCallBack MouseExitCallBack;

        //选中
        public event EventCallBack SelectCallBack;

        //非选中
        public event EventCallBack DeSelectCallBack;

        //选中更新
        public event EventCallBack UpdateSelectCallBack;

        //拖拽
        public event EventCallBack DragCallBack;

        //结束拖拽
        public event EventCallBack EndDragCallBack;

        //UI放下
        public event EventCallBack DropCallBack;

        //面板滑动
        public event EventCallBack ScrollCallBack;

        //移动
        public event EventCallBack MoveCallBack;

        /// <summary>
        /// Only OnPointerClick reads this; it defaults to true, so every subscribed click plays the
        /// sound until turned off.
        /// </summary>
        private bool _isPlayAudioEffect = true;

        public bool IsPlayAudioEffect
        {
            get { return _isPlayAudioEffect; }
            set { _isPlayAudioEffect = value; }
        }

        /// <summary>
        /// Re-runs the Awake lookups, so a component just added by code, or one whose children have
        /// changed, picks up its current widgets.
        /// </summary>
        public void Init()
        {
            Awake();
        }

        private void Awake()
        {
            // Each lookup tries the object itself, then the first match among its children;
            // GetComponentInChildren skips inactive children by default.
            _button = gameObject.GetComponent<Button>();
            if (_button == null)
            {
                _button = gameObject.GetComponentInChildren<Button>();
            }

            _rawImage = gameObject.GetComponent<RawImage>();
            if (_rawImage == null)
            {
                _rawImage = gameObject.GetComponentInChildren<RawImage>();
            }

            _image = gameObject.GetComponent<Image>();
            if (_image == null)
            {
                _image = gameObject.GetComponentInChildren<Image>();
            }

            _text = gameObject.GetComponent<Text>();
            if (_text == null)
            {
                _text = gameObject.GetComponentInChildren<Text>();
            }

            _slider = gameObject.GetComponent<Slider>();
            if (_slider == null)
            {
                _slider = gameObject.GetComponentInChildren<Slider>();
            }
        }


        public GameObject UIGameObj
        {
            get { return gameObject; }
            set { }
        }

        /// <summary>
        /// get和set Text
        /// </summary>
        public string TextString
        {
            // Returns null when no Text was found, and setting does nothing in that case.
            get
            {
                if (_text != null)
                {
                    return _text.text;
                }
                return null;
            }
            set
            {
                if (_text != null)
                {
                    _text.text = value;
                }
            }
        }

        /// <summary>
        /// UI父对象
        /// </summary>
        public UIComponent UIParent
        {
            get
            {
                UIComponent component = null;
                // The root of a hierarchy has no parent, so this returns null there.
                if (gameObject.transform.parent != null && gameObject.transform.parent.gameObject != null)
                {
                    component = gameObject.transform.parent.gameObject.GetComponent<UIComponent>();
                    if (component == null)
                    {
                        // Reading this property may add a UIComponent to the parent as a side
                        // effect, and it calls Init on every access.
                        component = gameObject.transform.parent.gameObject.AddComponent<UIComponent>();
                    }
                    component.Init();
                }
                return component;
            }
        }

        /// <summary>
        /// Image的值
        /// </summary>
        public Sprite ImageSprite
        {
            // Returns null, and setting does nothing, when no Image was found.
            get
            {
                if (_image != null)
                {
                    return _image.sprite;
                }
                return null;
            }
            set
            {
                if (_image != null)
                {
                    _image.sprite = value;
                }
            }
        }

        /// <summary>
        /// image的Alpha
        /// </summary>
        public float ImageAlpha
        {
            get
            {
                // Unity's bool test on _image is also false for a destroyed Image, so reading
                // returns 0 then.
                if (_image)
                {
                    return _image.color.a;
                }
                return 0;
            }
            set
            {
                if (_image)
                {
                    // Color is a struct, so the alpha is changed on a copy and the whole color
                    // written back; _image.color.a cannot be assigned directly.
                    var color = _image.color;
                    color.a = value;
                    _image.color = color;
                }

            }
        }

        /// <summary>
        /// 设置Image
        /// </summary>
        /// <param name="sp"></param>
        public void SetImage(Sprite sp)
        {
            // Same effect as setting ImageSprite.
            if (_image != null)
            {
                _image.sprite = sp;
            }
        }

        /// <summary>
        /// 设置RawImage
        /// </summary>
        /// <param name="tex"></param>
        public void SetRawImage(RenderTexture tex)
        {
            // Expects a RenderTexture; does nothing when no RawImage was found.
            if (_rawImage)
            {
                _rawImage.texture = tex;
            }
        }

        /// <summary>
        /// Slider进度
        /// </summary>
        public float SliderProgress
        {
            get
            {
                // Reads 0 when no Slider was found.
                if (_slider)
                {
                    return _slider.value;
                }
                return 0;

            }
            set
            {
                if (_slider)
                {
                    // Slider clamps the assigned value to its min and max range.
                    _slider.value = value;
                }
            }
        }


        #region UIEvent

        /// <summary>
        /// None of these overrides call the base EventTrigger method, so entries in EventTrigger's
        /// own triggers list do not fire for these events. The click sound plays only when
        /// ClickCallBack has subscribers and IsPlayAudioEffect is true, and it plays before the
        /// callback runs.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            if (ClickCallBack != null)
            {
                if (_isPlayAudioEffect)
                {
                    // Asks AudioManager to play the clip named public02 once, passing this
                    // component.
                    Singleton<AudioManager>.Instance.AddAudioClip(this, "public02", AudioPlayType.one);
                }
                ClickCallBack(this);
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            // This and every handler below follow one pattern: invoke the event with this
            // component if it has subscribers, and ignore the event data.
            if (DownCallBack != null)
            {
                DownCallBack(this);
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (UpCallBack != null)
            {
                UpCallBack(this);
            }
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            if (MouseEnterCallBack != null)
            {
                MouseEnterCallBack(this);
            }
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            if (MouseExitCallBack != null)
            {
                MouseExitCallBack(this);
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            if (SelectCallBack != null)
            {
                SelectCallBack(this);
            }
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            if (DeSelectCallBack != null)
            {
                DeSelectCallBack(this);
            }
        }

        /// <summary>
        /// Called every frame while this object is selected, so UpdateSelectCallBack can fire each
        /// frame.
        /// </summary>
        public override void OnUpdateSelected(BaseEventData eventData)
        {
            if (UpdateSelectCallBack != null)
            {
                UpdateSelectCallBack(this);
            }
        }

        public override void OnDrag(PointerEventData eventData)
        {
            // Fires on each pointer movement during a drag.
            if (DragCallBack != null)
            {
                DragCallBack(this);
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if (EndDragCallBack != null)
            {
                EndDragCallBack(this);
            }
        }

        public override void OnDrop(PointerEventData eventData)
        {
            if (DropCallBack != null)
            {
                DropCallBack(this);
            }
        }

        public override void OnScroll(PointerEventData eventData)
        {
            // Fires on mouse wheel input over the object.
            if (ScrollCallBack != null)
            {
                ScrollCallBack(this);
            }
        }

        public override void OnMove(AxisEventData eventData)
        {
            // Receives navigation input as AxisEventData; the move direction is not passed on.
            if (MoveCallBack != null)
            {
                MoveCallBack(this);
            }
        }

        #endregion
    }
}
