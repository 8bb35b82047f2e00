/*
 * Watches the space around a box-collider object while the right pointer is held, and offers to
 * turn it to face a neighbour that has just come close. Right-button down starts a coroutine on
 * the target, and right-button up ends it by clearing a shared flag. Each frame the coroutine
 * finds overlapping boxes and keeps the list from the previous frame, so it can tell which
 * neighbours are new. When exactly one new neighbour appears, it compares the faces the two boxes
 * show each other. If they are not aligned, it asks the user through a message box and rotates the
 * target about the world up axis.
 */
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Targets;
using Assets.Plugins.GalbevelUI.GalbevelUIDialogs;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Assets.Plugins.GalbevelObjectPlacement.Scripts.Rules
{
    public class Rule_MoveOnGround_autorotating_near : Rule<Target_UnityBoxCollider>
    {
        /// <summary>
        /// Boxes that overlapped on the last frame. After each scan it holds this frame's newly
        /// found boxes first, then the boxes already seen, so index 0 is a new neighbour whenever
        /// there is one.
        /// </summary>
        List<Target_UnityBoxCollider> sime_others = new List<Target_UnityBoxCollider>();

        /// <summary>
        /// Written by both pointer handlers and read by Task; the loop stops at its next check once
        /// this is false.
        /// </summary>
        bool isPointerDowning = false;



        Coroutine coroutine;
        public Rule_MoveOnGround_autorotating_near(Target_UnityBoxCollider target) : base(target)
        {

            target.OnRightPointerDownEvent += Target_OnPointerDownEvent;
            target.OnRightPointerUpEvent += Target_OnPointerUpEvent;
        }

        IEnumerator Task()
        {

            while (isPointerDowning)
            {
                yield return null;

                // Half extents are half the collider size scaled to world size, plus 0.2 on each
                // axis, so neighbours just short of touching also count: a size (2,1,2) box at
                // scale 1 gives (1.2,0.7,1.2).
                Collider[] colliders = Physics.OverlapBox(target.transform.TransformPoint(target.m_boxCollider.center), Vector3.Scale(target.m_boxCollider.size / 2, target.transform.lossyScale) + new Vector3(0.2f, 0.2f, 0.2f), target.transform.rotation);

                List<Target_UnityBoxCollider> newothers = new List<Target_UnityBoxCollider>();
                List<Target_UnityBoxCollider> oldothers = new List<Target_UnityBoxCollider>();

                foreach (var item in colliders)
                {
                    Target_UnityBoxCollider another = item.GetComponent<Target_UnityBoxCollider>();
                    if (another != null && another != target)
                    {
                        if (!sime_others.Contains(another))
                        {
                            newothers.Add(another);
                        }
                        else
                        {
                            oldothers.Add(another);
                        }
                    }
                }

                sime_others.Clear();
                sime_others.AddRange(newothers);
                sime_others.AddRange(oldothers);
                // Reacts only when one new box appears this frame; sime_others[0] is then that box
                // because new boxes were added first.
                if (newothers.Count == 1)
                {
                    Target_UnityBoxCollider newother = sime_others[0];

                    Transform wo = target.transform;
                    Transform ni = newother.transform;

                    Vector3 wo_op = wo.position;
                    Vector3 ni_op = ni.position;

                    Vector3 wo_ov = ni_op - wo_op;
                    Vector3 ni_ov = wo_op - ni_op;

                    // Each ray starts 300 units behind its own object on the line joining the two
                    // centres, 0.2 higher, and points at the other object, so it meets the other
                    // object's facing side; a length of 1000 covers the offset plus the gap.
                    Ray wo_kan_ni = new Ray(wo_op - (wo_ov.normalized * 300) + Vector3.up * 0.2f, wo_ov.normalized);
                    Ray ni_kan_wo = new Ray(ni_op - (ni_ov.normalized * 300) + Vector3.up * 0.2f, ni_ov.normalized);


                    Debug.DrawRay(wo_op - (wo_ov.normalized * 30), wo_ov.normalized);
                    Vector3? vect_ni_kan_wo = target.m_boxCollider.GetNormalOnRay(ni_kan_wo, 1000);
                    Vector3? vect_wo_kan_ni = sime_others[0].m_boxCollider.GetNormalOnRay(wo_kan_ni, 1000);


                    if (vect_ni_kan_wo != null) Debug.DrawRay(wo.position, vect_ni_kan_wo.Value.normalized * 10, Color.red);
                    else
                        Debug.Log("找不到 vect_ni_kan_wo");
                    if (vect_wo_kan_ni != null) Debug.DrawRay(ni.position, vect_wo_kan_ni.Value.normalized * 10, Color.red);
                    else
                        Debug.Log("找不到 vect_wo_kan_ni");

                    // A missing normal skips the rest of this pass; the loop yields again before
                    // the next attempt.
                    if (vect_ni_kan_wo == null || vect_wo_kan_ni == null) continue;

                    // Facing sides are aligned when the target's normal equals the neighbour's
                    // normal reversed. For example, a target normal of (1,0,0) against a reversed
                    // neighbour normal of (0.707,0,-0.707) gives an angle of 45 and a y euler of
                    // 45.
                    float angle = Vector3.Angle(vect_ni_kan_wo.Value, vect_wo_kan_ni.Value * -1);
                    Quaternion fromTo = Quaternion.FromToRotation(vect_ni_kan_wo.Value, vect_wo_kan_ni.Value * -1);
                    Vector3 fromToEuler = fromTo.eulerAngles;
                    Debug.Log("agle=" + angle);


                    if (angle > 0)
                    {
                        GalbevelUIDialog_MessageBox messagebox = GalbevelUIDialog_MessageBox.ShowDefaultDialog("检测到一个其它类似对象  是否自动旋转到其它对象角度", "消息");


                        // Suspends the scan until the dialog reports a press, so no other overlaps
                        // are processed while it is open.
                        yield return messagebox.WaitForDown;

                        if (messagebox.result == true)
                        {
                            target.transform.Rotate(Vector3.up, fromToEuler.y);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 右边鼠标抬下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Target_OnPointerUpEvent(object sender, System.EventArgs e)
        {



            // Releasing the button ends the loop only when both moving and rotating are allowed.
            if (!target.CanMove)
            {

                return;
            }

            if (!target.CanRotate)
            {

                return;
            }

            isPointerDowning = false;
        }
        /// <summary>
        /// 右边鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Target_OnPointerDownEvent(object sender, System.EventArgs e)
        {

            if (!target.CanMove)
            {

                return;
            }

            if (!target.CanRotate)
            {

                return;
            }
            // The flag is set before the Enable check, so with the rule disabled the flag is true
            // but no loop runs.
            isPointerDowning = true;

            if (!Enable)
            {
                return;
            }

            coroutine = target.StartCoroutine(Task());
        }
    }
}
