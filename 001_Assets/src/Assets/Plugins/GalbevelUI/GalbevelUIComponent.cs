/*
 * Concrete UI base that adds canvas-based show and hide and forwards pointer callbacks as events.
 * Init caches the CanvasGroup and CanvasRenderer. Hide, Show, SetActive and Delete queue their
 * work through MainThread.Invok. IsPointerDowning lives in the inherited value bag, so subclasses
 * share it. GalbevelUIButton keeps Text in the same bag and copies it to its Text view in
 * UpdateUI.
 */
using Assets.Plugins.GalbevelUI.Interface;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Plugins.GalbevelUI
{

    [AddComponentMenu("GalbevelUI/GalbevelUIComponent")]
    [RequireComponent(typeof(CanvasRenderer))]
    [RequireComponent(typeof(CanvasGroup))]
    public class GalbevelUIComponent : GalbevelUI, IGalbevelUIComponent, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [NonSerialized]
        private GalbevelUIComponent father;


        private CanvasRenderer canvasRenderer;
        private CanvasGroup canvasGroup;


        /// <summary>
        /// Kept in the value bag rather than a field; the first read stores false so that the bool
        /// cast never meets null.
        /// </summary>
        public bool IsPointerDowning
        {
            set{
                this["IsPointerDowning"] = value;
            }
            get{
                if (this["IsPointerDowning"] == null){
                    this["IsPointerDowning"] = false;
                }
                return (bool)this["IsPointerDowning"];
            }
        }
        /// <summary>
        /// 可见性
        /// </summary>
        private bool visitable = false;
        /// <summary>
        /// Plain flag; the setter changes no canvas state. Hide and Show update it when their
        /// queued work runs.
        /// </summary>
        public bool Visitable
        {
            get{
                return visitable;
            }
            set
            {
                visitable = value;
            }
        }

        /// <summary>
        /// RequireComponent normally adds both components already; they are added here only if one
        /// is still missing.
        /// </summary>
        public override void Init()
        {
            canvasRenderer = GetComponent<CanvasRenderer>();
            canvasGroup = GetComponent<CanvasGroup>();

            if (canvasGroup == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }

            if (canvasRenderer == null)
            {
                canvasRenderer = gameObject.AddComponent<CanvasRenderer>();
            }
        }

        #region IGalbevelUIComponent

        /// <summary>
        /// The GameObject stays active; it only becomes fully transparent and stops blocking
        /// raycasts, so pointer events pass through it.
        /// </summary>
        public virtual void Hide(float speed = 0f, Action callback = null)
        {
            MainThread.Invok(() =>
            {
                // Unity's bool test on the component is false if it is null or has been destroyed,
                // so queued work on a deleted UI does nothing.
                if (canvasGroup)
                {
                    canvasGroup.alpha = 0;
                    canvasGroup.blocksRaycasts = false;
                    visitable = false;
                }

            });
        }

        public virtual void Show(float speed = 0f, Action callback = null)
        {
            // Activation happens at once on the calling path, while the alpha and raycast changes
            // run later through MainThread.Invok.
            gameObject.SetActive(true);
            MainThread.Invok(() =>
            {
                if (canvasGroup)
                {
                    canvasGroup.alpha = 1;
                    canvasGroup.blocksRaycasts = true;
                    visitable = true;
                }
            });
        }

        /// <summary>
        /// MainThread调用
        /// </summary>
        /// <param name="value"></param>
        public virtual void SetActive(bool value)
        {
            // Queued through MainThread.Invok, like Delete below.
            MainThread.Invok(() =>
            {
                gameObject.SetActive(value);
            });
        }

        /// <summary>
        /// MainThread调用
        /// </summary>
        public virtual void Delete()
        {
            MainThread.Invok(() =>
            {
                DestroyObject(gameObject);
            });
        }

        public virtual void Animate(string name)
        {
        }

        public virtual void Animate_FadeIn(float speed = 0.3f, Action callback = null)
        {
        }

        public virtual void Animate_FadeOut(float speed = 0.3f, Action callback = null)
        {
        }

        public virtual void Animate_FadeToggle(float speed = 0.3f, Action callback = null)
        {
        }

        public virtual void Animate_FadeTo(float opacity, float speed = 0.3f, Action callback = null)
        {
        }

        public virtual void Animate_Slide(float x, float y, float speed = 0.3f, Action callback = null)
        {
        }

        public virtual void Animate_SlideTo(float x, float y, float speed = 0.3f, Action callback = null)
        {
        }




        #endregion

        #region Events
        /// <summary>
        /// field: puts NonSerialized on each event's hidden delegate field, so subscribers are not
        /// serialized with the component.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler OnPointerClickEvent;

        [field: NonSerialized]
        public event EventHandler OnPointerEnterEvent;

        [field: NonSerialized]
        public event EventHandler OnPointerExitEvent;

        [field: NonSerialized]
        public event EventHandler OnPointerDownEvent;

        [field: NonSerialized]
        public event EventHandler OnPointerUpEvent;
        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnPointerClickEvent != null)
            {
                OnPointerClickEvent(this, EventArgs.Empty);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (OnPointerEnterEvent != null)
            {
                OnPointerEnterEvent(this, EventArgs.Empty);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (OnPointerExitEvent != null)
            {
                OnPointerExitEvent(this, EventArgs.Empty);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // The flag is set before the event is raised, so handlers already see the press.
            IsPointerDowning = true;

            if (OnPointerDownEvent != null)
            {
                OnPointerDownEvent(this, EventArgs.Empty);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            IsPointerDowning = false;

            if (OnPointerUpEvent != null)
            {
                OnPointerUpEvent(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}

namespace Assets.Plugins.GalbevelUI.GalbevelUIComponents
{
    /// <summary>
    /// Button whose Text lives in the value bag and is mirrored onto an optional Text view.
    /// </summary>
    [AddComponentMenu("GalbevelUI/GalbevelUIButton")]
    /// <summary>
    /// 可以带有各类事件判定的Button
    /// </summary>
    public class GalbevelUIButton : GalbevelUIComponent
    {
        [SerializeField]
        UnityEngine.UI.Image imageView;

        [SerializeField]
        UnityEngine.UI.Text textView;

        public override void Init()
        {
            base.Init();
            // The base Init must run first; the view's initial text is then copied into the bag,
            // and the Text setter queues an UpdateUI.
            if (textView != null)
            {
                this.Text = textView.text;
            }
        }
        public string Text
        {
            get
            {
                // Until Text is set, this returns null.
                return (string)this["Text"];
            }

            set
            {
                // The bag is updated at once, while the view is refreshed later through
                // MainThread.Invok.
                this["Text"] = value;

                MainThread.Invok(()=> {
                    UpdateUI();
                });
            }
        }

        public override void UpdateUI()
        {
            base.UpdateUI();
            // A button without a text view keeps Text in the bag only.
            if (textView != null)
            {
                textView.text = Text;
            }
        }
    }
}
