/*
 * Models a 2D line as a point and a direction. GetAngle folds the angle between two directions
 * into 0–90°. GetDistance reuses it to return 0 for lines more than 1° apart, and otherwise
 * measures the gap along the second line's normal.
 */
using UnityEngine;

namespace Assets.Plugins.GalbevelLineTools
{
	/// <summary>
    /// 直线
	/// </summary>
	public class StraightLine2D {


        public StraightLine2D(Vector2 pointOne, Vector2 direction)
		{
			this.PointOne = pointOne;
            this.Direction = direction; 
		}
		/// <summary>
		/// 直线上的一点
		/// </summary>
		public Vector2 PointOne;
		/// <summary>
		/// 方向
		/// </summary>
        public Vector2 Direction;

        /// <summary>
        /// 法向量
        /// </summary>
        public Vector2 Normal
        {
            get
            {
                // Rotates Direction by +90°, e.g. (1,0) becomes (0,1); its length equals
                // Direction's, so it is a unit normal only when Direction has unit length.
                return new Vector2(-Direction.y, Direction.x);
            }
        }

        public static float GetDistance (StraightLine2D a,StraightLine2D b)
        {
            if (GetAngle (a, b) > 1f)
                return 0.0f;
            Vector3 s1 = a.PointOne;
            Vector3 s2 = b.PointOne;
            Vector3 direction = s1 - s2;

            // This is the signed offset of a's point from b's line, scaled by b.Direction's
            // length. For example, a at (0,2) and b through (0,0) along (1,0) give (0,2)·(0,1) =
            // 2.
            return Vector2.Dot (direction, b.Normal);
        }

        public static float GetAngle (StraightLine2D a,StraightLine2D b)
        {
            float angle = Vector3.Angle (a.Direction, b.Direction);
            if (angle <= 90f) {
                return angle;
            }
            return 180f - angle;
        }
	}
}
