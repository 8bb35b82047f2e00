/*
 * Plain data holder for a 3D line: one point and a direction.
 */
using UnityEngine;

namespace Assets.Plugins.GalbevelLineTools
{
    /// <summary>
    /// 描述一条线
    /// </summary>
    public class Line3D
    {
        public Vector3 PointO;
        public Vector3 Direction;
    }
}
