/*
 * While its box-collider target is selected and movable, this rule redraws guide lines along four
 * collider edges on every target update, each edge extended past both ends. Otherwise the line is
 * hidden, and it is destroyed when the target raises its destroy event. One Vectrosity line is
 * created lazily and reused.
 */
using System;
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Targets;
using RuntimeGizmos;
using UnityEngine;
using Vectrosity;

namespace Assets.Plugins.GalbevelObjectPlacement.Scripts.Rules
{
    public class Role_Selected_linealignment : Rule<Target_UnityBoxCollider>
    {
        VectorLine lineHelp;
        TransformGizmo gizmo;
        public Role_Selected_linealignment(Target_UnityBoxCollider target) : base(target)
        {
            target.OnUpdateEvent += Target_OnUpdateEvent;
            target.OnDestroyEvent += Target_OnDestroyEvent;
        }

        void DrawHelpLine(Color color)
        {
            // Edges run through the vertices at indices 4→5→6→7→4, so the vertex array from
            // BoxColliderEX must hold at least eight entries.
            var vertexPositions = BoxColliderEX.GetBoxColliderVertexPositions(target.m_boxCollider);

            if (lineHelp == null)
            {
                lineHelp = VectorLine.Create3DLine("lineHelp");
            }
            lineHelp.active = true;
            lineHelp.SetWidth(1);
            lineHelp.SetColor(color);
            // Points are cleared and rebuilt on every draw, so the guides follow the collider's
            // current vertices.
            lineHelp.points3.Clear();
            //up
            Vector3 vDirection = (vertexPositions[5] - vertexPositions[4]);
            Vector3 linePoint = vertexPositions[4];
            // Samples run from one edge length before the start vertex to about one edge length
            // past the end vertex, in 5% steps: roughly 60 points per edge.
            for (float i = -1; i < 2; i += 0.05f)
            {
                lineHelp.points3.Add(linePoint + vDirection * i);
            }
            // Float accumulation of 0.05 can add or drop a sample, so the running count is made
            // even before the next edge is appended, padding with the point two edge lengths
            // along.
            if (lineHelp.points3.Count % 2 != 0)
            {
                lineHelp.points3.Add(linePoint + vDirection * 2);
            }
            //right
            vDirection = (vertexPositions[6] - vertexPositions[5]);
            linePoint = vertexPositions[5];
            for (float i = -1; i < 2; i += 0.05f)
            {
                lineHelp.points3.Add(linePoint + vDirection * i);
            }
            if (lineHelp.points3.Count % 2 != 0)
            {
                lineHelp.points3.Add(linePoint + vDirection * 2);
            }

            //down
            vDirection = (vertexPositions[7] - vertexPositions[6]);
            linePoint = vertexPositions[6];
            for (float i = -1; i < 2; i += 0.05f)
            {
                lineHelp.points3.Add(linePoint + vDirection * i);
            }
            if (lineHelp.points3.Count % 2 != 0)
            {
                lineHelp.points3.Add(linePoint + vDirection * 2);
            }
            //left
            vDirection = (vertexPositions[4] - vertexPositions[7]);
            linePoint =  vertexPositions[7];
            for (float i = -1; i < 2; i += 0.05f)
            {
                lineHelp.points3.Add(linePoint + vDirection * i);
            }
            if (lineHelp.points3.Count % 2 != 0)
            {
                lineHelp.points3.Add(linePoint + vDirection * 2);
            }


            lineHelp.Draw();
        }

        void ClearHelpLine()
        {

            if (lineHelp != null)
            {
                // Hiding rather than destroying lets the next selection reuse the same line.
                lineHelp.active = false;
            }

        }

        void Target_OnDestroyEvent(object sender, EventArgs e)
        {
            if (lineHelp != null)
            {
                VectorLine.Destroy(ref lineHelp);
            }
        }

        void Target_OnUpdateEvent(object sender, EventArgs e)
        {
            // Both flags are read on every update, so the guides vanish as soon as the target is
            // deselected or loses its move permission.
            if (target.IsSelected && target.CanMove)
            {
                DrawHelpLine(Color.black);
            }
            else
            {
                ClearHelpLine();
            }
        }





    }
}
