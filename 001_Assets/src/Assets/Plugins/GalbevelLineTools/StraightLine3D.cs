/*
 * Models a 3D line as a point and a direction, with static measures between two nearly parallel
 * lines. GetDistance, GetOffset and GetPlanNormal each first reject pairs whose folded angle
 * exceeds 1°. They then build the plane through the first line's point and the second line, and
 * work from that plane's normal.
 */
using System;
using UnityEngine;

namespace Assets.Plugins.GalbevelLineTools
{
    /// <summary>
    /// 直线
    /// </summary>
    public class StraightLine3D
    {


        public StraightLine3D(Vector3 pointOne, Vector3 direction)
        {
            this.PointOne = pointOne;
            this.Direction = direction;
        }
        /// <summary>
        /// 直线上的一点
        /// </summary>
        public Vector3 PointOne;
        /// <summary>
        /// 方向
        /// </summary>
        public Vector3 Direction;
        public override string ToString()
        {
            return "StraightLine3D{p(" + PointOne + "),v(" + Direction + ")}";
        }
        /// <summary>
        /// 计算两直线之间的距离
        /// </summary>
        /// <param name="one"></param>
        /// <param name="two"></param>
        /// <returns></returns>
        public static float GetDistance(StraightLine3D one, StraightLine3D two)
        {
            float angle_c = StraightLine3D.GetDirectionAngle(one, two);
            // GetDirectionAngle never exceeds 90, so only the 1° bound decides: a pair 2° apart
            // throws, while a pair 0.5° apart proceeds.
            if (angle_c > 1 && angle_c < 179)
                throw new Exception("非共面直线   无法计算");
                

            Vector3 pointA = one.PointOne;
            Vector3 pointB = two.PointOne;
            Vector3 pointC = two.PointOne + two.Direction;

            Vector3 AB = pointB - pointA;
            Vector3 AC = pointC - pointA;
            Vector3 BC = pointC - pointB;
            // A is one's point, and B and C lie on line two. The cross product is normal to the
            // plane holding A and line two, and it is zero when A lies on line two.
            Vector3 planeNormal = Vector3.Cross(AB, AC);
            // Crossing line two's direction with that normal gives a unit vector in the plane,
            // perpendicular to line two. A zero normal normalizes to zero, so the distance then
            // becomes 0.
            Vector3 distance_AB = Vector3.Cross(BC, planeNormal).normalized;

            // Worked example: A=(0,0,0), B=(0,1,0) and direction (1,0,0) give normal (0,0,-1),
            // unit vector (0,1,0) and distance AB·(0,1,0) = 1.
            return Vector3.Dot(AB, distance_AB);
        }
        /// <summary>
        /// 需要移动another才能使它们相交
        /// </summary>
        /// <param name="one"></param>
        /// <param name="two"></param>
        /// <returns></returns>
        public static Vector3 GetOffset(StraightLine3D one, StraightLine3D two)
        {
            float angle_c = StraightLine3D.GetDirectionAngle(one, two);
            if (angle_c > 1 && angle_c < 179)
                throw new Exception("非共面直线   无法计算");


            Vector3 pointA = one.PointOne;
            Vector3 pointB = two.PointOne;
            Vector3 pointC = two.PointOne + two.Direction;

            Vector3 AB = pointB - pointA;
            Vector3 AC = pointC - pointA;
            Vector3 BC = pointC - pointB;
            Vector3 planeNormal = Vector3.Cross(AB, AC);
            Vector3 distance_AB = Vector3.Cross(BC, planeNormal).normalized;

            float distance = Vector3.Dot(AB, distance_AB);
            // This is the projection of AB onto the in-plane perpendicular, so one.PointOne plus
            // this vector lands on line two; in the example above it is (0,1,0).
            distance_AB = distance_AB.normalized * distance;
            return distance_AB;
        }

        public static Vector3 GetPlanNormal(StraightLine3D one,StraightLine3D two)
        {
            float angle_c = StraightLine3D.GetDirectionAngle(one, two);
            if (angle_c > 1 && angle_c < 179)
                throw new Exception("非共面直线   无法计算");


            Vector3 pointA = one.PointOne;
            Vector3 pointB = two.PointOne;
            Vector3 pointC = two.PointOne + two.Direction;

            Vector3 AB = pointB - pointA;
            Vector3 AC = pointC - pointA;

            // The normal is left unnormalized, so its length grows with the gap and with
            // two.Direction's length, e.g. (0,0,-1) in the GetDistance example.
            Vector3 planeNormal = Vector3.Cross(AB, AC);

            return planeNormal;
        }

        /// <summary>
        /// 两个直线之间的夹角 范围在(0-90度)
        /// </summary>
        /// <param name="one"></param>
        /// <param name="two"></param>
        /// <returns></returns>
        public static float GetDirectionAngle(StraightLine3D one,StraightLine3D two)
        {
            float angle = Vector3.Angle(one.Direction, two.Direction);
            angle = Mathf.Abs(angle);
            // Vector3.Angle already returns 0–180, so folding maps e.g. 135° to 45° and treats
            // opposite directions as parallel.
            if (angle <= 90f)
            {
                return angle;
            }
            return 180f - angle;
        }
    }
}
