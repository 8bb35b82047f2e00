/*
 * Outlines the target's box collider in white whenever the target is selected, redrawing on each
 * target update. When the target is deselected the line is only hidden, and it is destroyed when
 * the target raises its destroy event. The line is created lazily and then reused.
 */
using System;
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Targets;
using UnityEngine;
using Vectrosity;

namespace Assets.Plugins.GalbevelObjectPlacement.Scripts.Rules
{
    /// <summary>
    /// 当目标被选中时 的规则
    /// </summary>
    class Role_Selected_linebox : Rule<Target_UnityBoxCollider>
    {
        VectorLine lineBoxCollider;
        public Role_Selected_linebox(Target_UnityBoxCollider target):base(target)
        {
            target.OnUpdateEvent += Target_OnUpdateEvent;
            target.OnDestroyEvent += Target_OnDestroyEvent;
        }



        void DrawBoxColliderLine(Color color)
        {
            if (lineBoxCollider == null)
            {
                lineBoxCollider = VectorLine.Create3DLine("BoxCollider");
            }
            lineBoxCollider.active = true;
            lineBoxCollider.SetColor(color);
            // This is re-run on every draw with the target's current collider, rather than once at
            // creation.
            lineBoxCollider.MakeBoxCollider(target.m_boxCollider);
            lineBoxCollider.Draw3D();
        }

        void ClearBoxColliderLine()
        {
            if(lineBoxCollider != null)
            {
                lineBoxCollider.active = false;
            }
        }
        void Target_OnUpdateEvent(object sender, EventArgs e)
        {
            if (target.IsSelected)
            {
                DrawBoxColliderLine(Color.white);
            }
            else
            {
                ClearBoxColliderLine();
            }
        }

        void Target_OnDestroyEvent(object sender, EventArgs e)
        {
            if (lineBoxCollider != null)
            {
                VectorLine.Destroy(ref lineBoxCollider);
            }
        }
    }
}
