/*
 * Plain data holder for a 2D segment's start and end points.
 */
using UnityEngine;

namespace Assets.Plugins.GalbevelLineTools
{
    /// <summary>
    /// 线段
    /// </summary>
    public class Line2D
    {
        public Vector2 StartPoint;
        public Vector2 EndPoint;
    }
}
