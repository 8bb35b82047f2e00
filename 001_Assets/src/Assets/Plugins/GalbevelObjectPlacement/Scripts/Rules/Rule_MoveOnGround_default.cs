/*
 * Drags a selected box-collider object across whatever surface lies under the mouse, and hands the
 * object to a runtime transform gizmo while it is selected. Left-button down starts a coroutine on
 * the target that keeps projecting the mouse into the scene, and left-button up stops it. A single
 * static gizmo on the main camera is shared by every instance of the rule. Selection events attach
 * the object to that gizmo or detach it, and gizmo manipulation takes priority over dragging.
 */
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Targets;
using RuntimeGizmos;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Plugins.GalbevelObjectPlacement.Scripts.Rules
{
    /// <summary>
    /// 默认规则，鼠标按下拖动
    /// </summary>
    public class Rule_MoveOnGround_default : Rule<Target_UnityBoxCollider>
    {
        /// <summary>
        /// Never read; dragging is controlled through the coroutine handle.
        /// </summary>
        bool isPointerDowning = false;

        Coroutine draging;


        public Rule_MoveOnGround_default(Target_UnityBoxCollider target) : base(target)
        {
            InitTransformGizmo();
            target.OnLeftPointerDownEvent += Target_OnPointerDownEvent;
            target.OnLeftPointerUpEvent += Target_OnPointerUpEvent;
            target.OnSelectedEvent += Target_OnSelectedEvent;
            target.OnDeSelectedEvent += Target_OnDeSelectedEvent;

        }

        /// <summary>
        /// Shared by every instance; each constructor calls InitTransformGizmo, which reuses the
        /// gizmo already on the main camera if there is one.
        /// </summary>
        public static TransformGizmo gizmo = null;

        public static void InitTransformGizmo()
        {

            Camera mainca = Camera.main;
            gizmo = mainca.GetComponent<RuntimeGizmos.TransformGizmo>();
            if (gizmo == null)
            {
                gizmo = mainca.gameObject.AddComponent<RuntimeGizmos.TransformGizmo>();
                // Local space is set only when the gizmo is first added, not when an existing one
                // is reused.
                gizmo.space = TransformSpace.Local;
            }
        }


        IEnumerator StartDrag()
        {
            //拖动



            Camera _maincamera = Camera.main;
            // Screen offset between the object and the grab point, so the object keeps its place
            // under the cursor: an object at screen (500,300) grabbed at (480,310) gives (20,-10),
            // and later rays use mouse + offset.
            Vector3 offset = _maincamera.WorldToScreenPoint(target.transform.position) - Input.mousePosition;

            while (Enable)
            {
                yield return new WaitForSeconds(0.03f);//降低实时性能

                if (target.IsSelected)
                {
                    // While the gizmo is being dragged, it alone moves the object, and this pass
                    // is skipped.
                    if (gizmo.IsTransforming)
                    {



                        continue;
                    }
                    Ray ray = _maincamera.ScreenPointToRay(Input.mousePosition + offset);

                    RaycastHit[] hits = Physics.RaycastAll(ray, 1000);//射一条直线灯光得碰撞点


                    if (hits.Length < 0)
                    {
                        yield break;
                    }


                    RaycastHit? myhit = null;
                    foreach (RaycastHit item in hits)
                    {

                        // Hits on the object itself, or on any transform that ForEach visits under
                        // it, are ignored so the object never lands on its own geometry.
                        if (item.collider.transform == target.transform) continue;
                        bool ischild = false;

                        target.transform.ForEach((child) =>
                        {
                            if (item.collider.transform == child)
                            {
                                ischild = true;
                            }
                        });

                        if (ischild) continue;

                        if (!myhit.HasValue)
                        {
                            myhit = item;
                        }

                        // Keeps the hit point closest to the camera, which is the first visible
                        // surface along the ray.
                        if (Vector3.Distance(item.point, _maincamera.transform.position) < Vector3.Distance(myhit.Value.point, _maincamera.transform.position))
                        {

                            myhit = item;
                        }

                    }
                    // With no usable surface the coroutine ends, so dragging stops until it is
                    // started again.
                    if (!myhit.HasValue) yield break;

                    // The tiny push along the surface normal keeps the object just above the
                    // surface.
                    target.transform.position = myhit.Value.point + (myhit.Value.normal * 0.0001f);
                }

            }
        }


        private void Target_OnDeSelectedEvent(object sender, System.EventArgs e)
        {
            gizmo.Target = null;
        }

        private void Target_OnSelectedEvent(object sender, System.EventArgs e)
        {
            if (target.CanMove)
            {
                // Objects that cannot move are never given to the gizmo, so it cannot move them
                // either.
                gizmo.Target = target.transform;
            }
        }


        /// <summary>
        /// 强制拖动开始   立刻开始拖动
        /// </summary>
        public void StartDragImmediate()
        {
            // Unlike the pointer handler, this skips the Enable, selection and CanMove checks, and
            // replaces any running drag.
            if (draging != null) target.StopCoroutine(draging);
            draging = target.StartCoroutine(StartDrag());
        }


        private void Target_OnPointerDownEvent(object sender, System.EventArgs e)
        {
            //1.检测功能是否被关闭 或者 没有选中


            if (!Enable)
            {
                return;
            }
            if (!target.IsSelected)
            {

                return;
            }

            //2. 检查是否能移动


            if (!target.CanMove)
            {

                return;
            }




            //3.如果能移动 开启拖动

            if (draging != null) target.StopCoroutine(draging);
            draging = target.StartCoroutine(StartDrag());

            Debuger.Log("鼠标按下");
        }

        private void Target_OnPointerUpEvent(object sender, System.EventArgs e)
        {
            if (draging != null)
            {
                target.StopCoroutine(draging);
            }

            Debuger.Log("鼠标抬起");
        }
    }
}
