/*
 * While the left pointer is held on a movable, rotatable target, a coroutine polls every 0.1 s for
 * other box-collider targets inside a slightly enlarged box around it. If exactly one newly
 * arrived target is found and the rotations differ by more than 1°, a message box asks whether to
 * copy its rotation. sime_others carries the seen targets between polls, so only arrivals count.
 */
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Targets;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Plugins.GalbevelObjectPlacement.Scripts.Rules
{
    /// <summary>
    /// 这个规则是 移动在地面上时自动旋转
    /// </summary>
    public class Rule_MoveOnGround_autorotating : Rule<Target_UnityBoxCollider>
    {
        bool isPointerDowning = false;//鼠标落下再进行此规则
        Coroutine coroutine;
        /// <summary>
        /// 自动旋转时用的其它目标
        /// </summary>
        List<Target_UnityBoxCollider> sime_others = new List<Target_UnityBoxCollider>();
        public Rule_MoveOnGround_autorotating(Target_UnityBoxCollider target) : base(target)
        {
            target.OnLeftPointerDownEvent += Target_OnPointerDownEvent;
            target.OnLeftPointerUpEvent += Target_OnPointerUpEvent;
        }



        IEnumerator Task()
        {
            while (isPointerDowning)
            {
                yield return new WaitForSeconds(0.1f);
                // The box is centred on the collider's world centre, with half extents scaled by
                // lossyScale plus 0.2: size (1,1,1) at scale 2 gives half extents of 1.2.
                Collider[] colliders = Physics.OverlapBox(target.transform.TransformPoint(target.m_boxCollider.center), Vector3.Scale(target.m_boxCollider.size / 2, target.transform.lossyScale) + new Vector3(0.2f, 0.2f, 0.2f), target.transform.rotation);
                List<Target_UnityBoxCollider> newothers = new List<Target_UnityBoxCollider>();
                List<Target_UnityBoxCollider> oldothers = new List<Target_UnityBoxCollider>();
                foreach (var v in colliders)
                {
                    var another = v.GetComponent<Target_UnityBoxCollider>();
                    if (another != null && another != target)
                    {
                        // Targets already seen on the last poll go to oldothers, so a neighbour
                        // that stays in range triggers the prompt only on the poll where it
                        // arrives.
                        if (!sime_others.Contains(another)) //只检测刚进入范围内的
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
                if (newothers.Count == 1)//唯有其中只有一个其它对象才进行此规则
                {
                    sime_others.Add(newothers[0]);
                    //如果旋转度>1
                    if (Quaternion.Angle(target.transform.rotation, newothers[0].transform.rotation) > 1)
                    {
                        var messagebox = Assets.Plugins.GalbevelUI.GalbevelUIDialogs.GalbevelUIDialog_MessageBox.ShowDefaultDialog("检测到一个其它类似对象  是否自动旋转到其它对象角度", "消息");
                        // Polling stops while the dialog waits for an answer. The rotation is
                        // copied only on a true result, and polling resumes afterwards if the
                        // pointer is still down.
                        yield return messagebox.WaitForDown;
                        if (messagebox.result == true)
                        {
                            target.transform.rotation = newothers[0].transform.rotation;
                        }
                    }
                }
            }
        }

        void Target_OnPointerUpEvent(object sender, EventArgs e)
        {
            if (target.CanMove == false)
                return;
            if (target.CanRotate == false)
                return;
            // The coroutine leaves its loop at the next top-of-loop check, finishing any poll
            // already in progress first.
            isPointerDowning = false;
        }

        void Target_OnPointerDownEvent(object sender, EventArgs e)
        {
            if (target.CanMove == false)
                return;
            if (target.CanRotate == false)
                return;
            isPointerDowning = true;
            // The flag is set before the Enable check, so a disabled rule records the press but
            // starts no coroutine.
            if (this.Enable == false)
            {
                return;
            }



            coroutine = target.StartCoroutine(Task());
        }
    }


}
