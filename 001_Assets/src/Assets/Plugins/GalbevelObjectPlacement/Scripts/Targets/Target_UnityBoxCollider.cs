/*
 * Lets an object with a BoxCollider be pointed at and selected in the scene, and keeps a set of
 * placement rules for it. Unity pointer callbacks are re-raised as per-instance events and as
 * static "any" events. A static handler on the any-pointer-down event makes the pressed target the
 * only selected one, using a shared static list. A per-frame static check deselects every target
 * in that list when a left-button release raycasts onto an object that lacks this component. Start
 * puts a PhysicsRaycaster on the main camera and registers the rules, which are kept in a
 * dictionary keyed by their concrete type.
 */
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Interface;
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Rules;
using RuntimeGizmos;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Plugins.GalbevelObjectPlacement.Scripts.Targets
{
    /// <summary>
    /// Pointer callbacks reach this object through the required BoxCollider, hit by the
    /// PhysicsRaycaster that Start ensures on the main camera.
    /// </summary>
    [RequireComponent(typeof(BoxCollider))]
    [RequireComponent(typeof(HighlightableObject))]
    public class Target_UnityBoxCollider : MonoBehaviour, ITarget, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {

        /// <summary>
        /// Backing flag for IsSelected; other code changes it only through the property so the
        /// select and deselect events stay in step.
        /// </summary>
        private bool isSelected;
        public BoxCollider m_boxCollider;
        public HighlightingEffect highlightingEffect;
        public UnityEngine.EventSystems.PhysicsRaycaster physicsRaycaster;
        /// <summary>
        /// Set by OnPointerEnter and cleared by OnPointerExit; the static pointer-down handler
        /// selects a target only while this is true.
        /// </summary>
        bool pointerEnter = false;

        /// <summary>
        /// Both flags start true and are only stored here; nothing in this class reads them.
        /// </summary>
        private bool canMove = true;
        private bool canRotate = true;

        public event EventHandler OnSelectedEvent;
        public event EventHandler OnDeSelectedEvent;
        /// <summary>
        /// Static events fire for every instance; the args carry the same target that is passed as
        /// sender.
        /// </summary>
        public static event EventHandler<SelecteEventArgs> OnAnySelectedEvent;
        public static event EventHandler<SelecteEventArgs> OnAnyDeSelectedEvent;
        public event EventHandler OnStartEvent;
        public event EventHandler OnUpdateEvent;
        public event EventHandler OnLaterUpdateEvent;
        public event EventHandler OnDestroyEvent;
        public event EventHandler OnPointerEnterEvent;
        public event EventHandler OnPointerExitEvent;
        public static event EventHandler OnAnyPointerEnterEvent;
        public static event EventHandler OnAnyPointerExitEvent;
        public event EventHandler OnPointerDownEvent;
        public event EventHandler OnPointerUpEvent;
        public static event EventHandler OnAnyPointerDownEvent;
        public static event EventHandler OnAnyPointerUpEvent;
        public event EventHandler OnLeftPointerDownEvent;
        public event EventHandler OnLeftPointerUpEvent;
        public event EventHandler OnRightPointerDownEvent;
        public event EventHandler OnRightPointerUpEvent;

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                // Only a real change raises events, so setting an already selected target to true
                // again raises nothing.
                if (isSelected != value)
                {
                    isSelected = value;
                    if (value)
                    {
                        OnSelected();
                    }
                    else
                    {
                        OnDeSelected();
                    }
                }
            }
        }

        public bool CanMove
        {
            get
            {
                return canMove;
            }

            set
            {
                canMove = value;
            }
        }

        public bool CanRotate
        {
            get
            {
                return canRotate;
            }

            set
            {
                canRotate = value;
            }
        }




        #region 静态宗量







        /// <summary>
        /// Targets selected through the pointer-down path; after a press it holds only the pressed
        /// target, because the list is cleared before that target is added.
        /// </summary>
        private static List<Target_UnityBoxCollider> allSelected = new List<Target_UnityBoxCollider>();




        /// <summary>
        /// Runs once at load with no instance, so one set of static handlers serves every target,
        /// including ones created later.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        private static void _init()
        {
            OnAnyPointerUpEvent += Target_UnityBoxCollider_OnAnyPointerUpEvent;

            OnAnyPointerDownEvent += Target_UnityBoxCollider_OnAnyPointerDownEvent;



            MainThread.OnUpdateEvent += MainThread_OnUpdateEvent;
        }

        private static void MainThread_OnUpdateEvent(object sender, EventArgs e)
        {
            // Skips the frame while the gizmo is dragging, so releasing the mouse after a move or
            // rotate does not drop the selection.
            if (TransformGizmo.instense == null)
            {
                return;
            }
            if (TransformGizmo.instense.IsTransforming)
            {
                return;
            }
            if (Input.GetMouseButtonUp(0))
            {
                var mainCamera = Camera.main;
                if (mainCamera == null)
                {
                    Debuger.LogError("mainCamera is null!");
                    return;
                }
                RaycastHit hitInfo;
                // Deselects only when the ray hits an object without this component; a release
                // over empty space, with no hit, or over any target keeps the selection.
                if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out hitInfo))
                {
                    var transform = hitInfo.transform;
                    if (transform.GetComponent<Target_UnityBoxCollider>() == null)
                    {
                        // The list is cleared after the loop, because changing it inside the
                        // foreach would throw.
                        foreach (var t in allSelected)
                        {
                            t.IsSelected = false;
                        }

                        allSelected.Clear();
                    }
                }
            }
        }

        private static void Target_UnityBoxCollider_OnAnyPointerUpEvent(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Subscribed in _init; sender is the target whose OnPointerDown raised the static event.
        /// </summary>
        private static void Target_UnityBoxCollider_OnAnyPointerDownEvent(object sender, EventArgs e)
        {
            var target_UnityBoxCollider = sender as Target_UnityBoxCollider;
            if (target_UnityBoxCollider.pointerEnter)
            {
                // Every other target is deselected first; the pressed target is skipped so that,
                // if it was already selected, it stays selected without raising OnSelected again.
                foreach (var t in allSelected)
                {
                    if (t != target_UnityBoxCollider)
                    {
                        t.IsSelected = false;
                    }
                }

                allSelected.Clear();

                target_UnityBoxCollider.IsSelected = true;
                allSelected.Add(target_UnityBoxCollider);

            }
        }

        public static void ClearAllSelected()
        {
            // Iterates a copy so that handlers of the deselect events can change allSelected
            // without breaking the loop.
            var array = allSelected.ToArray();
            foreach (var t in array)
            {
                t.IsSelected = false;
            }
        }
        #endregion




        public class SelecteEventArgs : EventArgs
        {
            public Target_UnityBoxCollider selected;

            public SelecteEventArgs(Target_UnityBoxCollider selected)
            {
                this.selected = selected;
            }
        }
        #region 构造函数



        // Use this for initialization
        void Start()
        {
            // EventSystem pointer callbacks on 3D colliders need a PhysicsRaycaster on the camera;
            // one is added only if the camera lacks it.
            var mainCamera = UnityEngine.Camera.main;
            physicsRaycaster = mainCamera.GetComponent<UnityEngine.EventSystems.PhysicsRaycaster>();
            if (physicsRaycaster == null)
            {
                physicsRaycaster = mainCamera.gameObject.AddComponent<UnityEngine.EventSystems.PhysicsRaycaster>();
            }
            m_boxCollider = GetComponent<BoxCollider>();

            // Each rule is stored under its concrete type, so each of these types can be added
            // only once per target.
            AddRule(new Rule_MoveOnGround_default(this));
            AddRule(new Rule_MoveOnGround_intelligent(this));


            AddRule(new Role_Selected_linebox(this));

            AddRule(new Role_Selected_linealignment(this));

            AddRule(new Rule_MoveOnGround_autorotating(this));
            AddRule(new Rule_MoveOnGround_autorotating_near(this));
        }

        // Update is called once per frame
        void Update()
        {
            if (OnUpdateEvent != null)
            {
                OnUpdateEvent(this, EventArgs.Empty);
            }
        }

        void OnDestroy()
        {
            // Removes the target from the shared list so later deselect loops do not reach a
            // destroyed object.
            allSelected.Remove(this);
            if (OnDestroyEvent != null)
            {
                OnDestroyEvent(this, EventArgs.Empty);
            }
        }



        #endregion

        #region 交互逻辑


        public void OnSelected()
        {
            // Order is log, then the instance event, then the static event.
            Debuger.Log("选中的物体是" + name);


            if (OnSelectedEvent != null)
            {
                OnSelectedEvent(this, EventArgs.Empty);
            }

            if (OnAnySelectedEvent != null)
            {
                OnAnySelectedEvent(this, new SelecteEventArgs(this));
            }


        }

        public void OnDeSelected()
        {
            if (OnDeSelectedEvent != null)
            {
                OnDeSelectedEvent(this, EventArgs.Empty);
            }
            if (OnAnyDeSelectedEvent != null)
            {
                OnAnyDeSelectedEvent(this, new SelecteEventArgs(this));
            }


        }
        #endregion




        #region IPointerHandler


        public void OnPointerEnter(PointerEventData eventData)
        {
            if (OnPointerEnterEvent != null)
            {
                OnPointerEnterEvent(this, EventArgs.Empty);
            }

            if (OnAnyPointerEnterEvent != null)
            {
                OnAnyPointerEnterEvent(this, EventArgs.Empty);
            }



            // The flag is set after the enter events are raised, so handlers of those events still
            // see it as false.
            pointerEnter = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (OnPointerExitEvent != null)
            {
                OnPointerExitEvent(this, EventArgs.Empty);
            }
            if (OnAnyPointerExitEvent != null)
            {
                OnAnyPointerExitEvent(this, EventArgs.Empty);
            }

            pointerEnter = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (OnPointerDownEvent != null)
            {
                OnPointerDownEvent(this, EventArgs.Empty);
            }
            // The static event is what changes the selection, so handlers on OnPointerDownEvent
            // run before the selection changes.
            if (OnAnyPointerDownEvent != null)
            {
                OnAnyPointerDownEvent(this, EventArgs.Empty);
            }

            // The middle button raises only the generic down events.
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                if (OnLeftPointerDownEvent != null)
                {
                    OnLeftPointerDownEvent(this, EventArgs.Empty);
                }
            }
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                if (OnRightPointerDownEvent != null)
                {
                    OnRightPointerDownEvent(this, EventArgs.Empty);
                }
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (OnPointerUpEvent != null)
            {
                OnPointerUpEvent(this, EventArgs.Empty);
            }
            if (OnAnyPointerUpEvent != null)
            {
                OnAnyPointerUpEvent(this, EventArgs.Empty);
            }

            if (eventData.button == PointerEventData.InputButton.Left)
            {
                if (OnLeftPointerUpEvent != null)
                {
                    OnLeftPointerUpEvent(this, EventArgs.Empty);
                }
            }
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                if (OnRightPointerUpEvent != null)
                {
                    OnRightPointerUpEvent(this, EventArgs.Empty);
                }
            }
        }
        #endregion

        #region IRuleable



        /// <summary>
        /// One rule per concrete type; GetRule and RemoveRule look up the exact type given.
        /// </summary>
        private Dictionary<Type, IRule> rules = new Dictionary<Type, IRule>();

        public Dictionary<Type, IRule> Rules
        {
            get
            {
                return rules;
            }
        }



        /// <summary>
        /// Removing a type that was never added does nothing.
        /// </summary>
        public void RemoveRule<T>()
        {
            Rules.Remove(typeof(T));
        }

        public void AddRule(IRule rule)
        {
            // Adding a second rule of the same concrete type throws, because Dictionary.Add
            // rejects duplicate keys.
            Rules.Add(rule.GetType(), rule);
        }

        public T GetRule<T>()
        {
            // T must be the exact registered type; a missing type throws KeyNotFoundException, and
            // a type that does not match the stored rule throws on the cast.
            return (T)Rules[typeof(T)];
        }
        #endregion
    }
}
