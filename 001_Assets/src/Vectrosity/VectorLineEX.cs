/*
 * Extension methods that refill a 3D VectorLine's point list. One traces a BoxCollider's eight
 * corners as a single continuous path, and three build an arrow along a transform's local X, Y or
 * Z axis as a shaft plus a cone of spokes. Each method throws for 2D lines, clears points3 and
 * sets the line to Continuous before adding points, so earlier points are replaced. None of them
 * draws the line.
 */
using Vectrosity;
using UnityEngine;

namespace Vectrosity
{
    public static class VectorLineEX
    {
        /// <summary>
        /// 以一个box collider 的 box 作为参照 制作线条
        /// </summary>
        public static void MakeBoxCollider(this VectorLine line, BoxCollider boxCollider)
        {
            // Only points3 is filled, so a 2D line is rejected before anything on it changes.
            if ( line.is2D )
            {
                throw new System.Exception("2D 线 " +  " 无法创建 boxCollider");
            }

            // Indexes 0 to 7 are read below, so the returned array must hold at least eight
            // positions.
            Vector3[] ints = boxCollider.GetBoxColliderVertexPositions();
            line.points3.Clear();
            // Continuous joins each consecutive pair of points, so the 30 points below form one
            // unbroken stroke. It covers twelve distinct corner pairs, several of them walked more
            // than once.
            line.lineType = LineType.Continuous;
            line.points3.Add(ints[0]);
            line.points3.Add(ints[1]);
            line.points3.Add(ints[2]);
            line.points3.Add(ints[3]);
            line.points3.Add(ints[0]);
            line.points3.Add(ints[4]);
            line.points3.Add(ints[5]);
            line.points3.Add(ints[6]);
            line.points3.Add(ints[7]);
            line.points3.Add(ints[4]);
            line.points3.Add(ints[5]);
            line.points3.Add(ints[6]);
            line.points3.Add(ints[2]);
            line.points3.Add(ints[1]);
            line.points3.Add(ints[5]);
            line.points3.Add(ints[4]);
            line.points3.Add(ints[7]);
            line.points3.Add(ints[3]);
            line.points3.Add(ints[0]);
            line.points3.Add(ints[4]);
            line.points3.Add(ints[7]);
            line.points3.Add(ints[6]);
            line.points3.Add(ints[2]);
            line.points3.Add(ints[3]);
            line.points3.Add(ints[7]);
            line.points3.Add(ints[4]);
            line.points3.Add(ints[0]);
            line.points3.Add(ints[1]);
            line.points3.Add(ints[2]);
            line.points3.Add(ints[6]);


        }        
        /// <summary>
        /// Builds an arrow along the transform's local X axis, one local unit long, in the given
        /// color and width.
        /// </summary>
        public static void MakeTransformArrowX(this VectorLine line, Transform transform, Color color, float width = 10f)
        {
            if (line.is2D)
            {
                throw new System.Exception("2D 线 " + " 无法创建 boxCollider");
            }

            line.SetColor(color);
            line.SetWidth(width);
            line.points3.Clear();
            line.lineType = LineType.Continuous;

            float radius = 0.2f;

            // The shaft runs from the transform's position to local (1, 0, 0), so the transform's
            // scale and rotation apply to it.
            line.points3.Add(transform.position);
            line.points3.Add(transform.TransformPoint(Vector3.right));
            
            // The angle steps by 2π/100, giving about 100 spokes around the cone.
            for (float theta = 0; theta < 2 * Mathf.PI; theta += 2 * Mathf.PI / 100)
            {
                var x = radius * Mathf.Cos(theta);
                var y = radius * Mathf.Sin(theta);
                // The tip is repeated before each rim point, so the continuous path zigzags tip,
                // rim, tip, rim, drawing the cone's sides.
                line.points3.Add(transform.TransformPoint(Vector3.right)); 
                // Rim points lie on a circle of radius 0.2 at local x = 0.8. For example, theta =
                // 0 gives (0.8, 0.2, 0).
                line.points3.Add(transform.TransformPoint(new Vector3(0.8f, x, y)));
            }
        }

        /// <summary>
        /// Same as the X arrow, but the shaft ends at local (0, 1, 0) and the rim circle lies at
        /// local y = 0.8.
        /// </summary>
        public static void MakeTransformArrowY(this VectorLine line, Transform transform, Color color, float width = 10f)
        {
            if (line.is2D)
            {
                throw new System.Exception("2D 线 " + " 无法创建 boxCollider");
            }

            line.SetColor(color);
            line.SetWidth(width);
            line.points3.Clear();
            line.lineType = LineType.Continuous;

            float radius = 0.2f;
            line.points3.Add(transform.position);
            line.points3.Add(transform.TransformPoint(Vector3.up));
            for (float theta = 0; theta < 2 * Mathf.PI; theta += 2 * Mathf.PI / 100)
            {
                var x = radius * Mathf.Cos(theta);
                var y = radius * Mathf.Sin(theta);
                line.points3.Add(transform.TransformPoint(Vector3.up));
                line.points3.Add(transform.TransformPoint(new Vector3(x, 0.8f , y)));

            }
        }

        /// <summary>
        /// Same as the X arrow, but the shaft ends at local (0, 0, 1) and the rim circle lies at
        /// local z = 0.8.
        /// </summary>
        public static void MakeTransformArrowZ(this VectorLine line, Transform transform, Color color, float width = 10f)
        {
            if (line.is2D)
            {
                throw new System.Exception("2D 线 " + " 无法创建 boxCollider");
            }
            // Width and color are assigned through the lineWidth and color properties here, while
            // the X and Y versions call SetWidth and SetColor.
            line.lineWidth = width;
            line.color = color;
            line.points3.Clear();
            line.lineType = LineType.Continuous;

            float radius = 0.2f;
            line.points3.Add(transform.position);
            line.points3.Add(transform.TransformPoint(Vector3.forward));

            for (float theta = 0; theta < 2 * Mathf.PI; theta += 2 * Mathf.PI / 100)
            {
                var x = radius * Mathf.Cos(theta);
                var y = radius * Mathf.Sin(theta);

                line.points3.Add(transform.TransformPoint(Vector3.forward));
                line.points3.Add(transform.TransformPoint(new Vector3(x, y, 0.8f)));

            }
        }



    }


}
