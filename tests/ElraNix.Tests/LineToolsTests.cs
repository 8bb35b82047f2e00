/*
 * Checks the 2D and 3D straight-line helpers: normals, angles that treat opposite directions as
 * the same, signed distances, and 3D measures that only work for parallel lines.
 */
using System;
using Assets.Plugins.GalbevelLineTools;
using UnityEngine;
using Xunit;

namespace ElraNix.Tests
{
    public class LineToolsTests
    {
        [Fact]
        public void StraightLine2DGivesSignedDistanceAlongTheNormalAndFoldedAngle()
        {
            // Line a runs along +x through y 3, and line b runs along −x through y 1. Their
            // opposite directions give an angle of 0, and the 2-unit gap between them comes back
            // signed as −2.
            var a = new StraightLine2D(new Vector2(0, 3), new Vector2(1, 0));
            var b = new StraightLine2D(new Vector2(5, 1), new Vector2(-1, 0));
            Assert.Equal(new Vector2(-0f, -1f), b.Normal);
            Assert.Equal(0f, StraightLine2D.GetAngle(a, b));
            Assert.Equal(-2f, StraightLine2D.GetDistance(a, b), 4);
            // A line at 45° through the origin crosses a, so the angle is 45 and the distance is
            // 0.
            var crossing = new StraightLine2D(Vector2.zero, new Vector2(1, 1));
            Assert.Equal(45f, StraightLine2D.GetAngle(a, crossing), 3);
            Assert.Equal(0f, StraightLine2D.GetDistance(a, crossing));
        }

        [Fact]
        public void StraightLine3DMeasuresParallelLinesAndRefusesOthers()
        {
            // Line one runs along x at z 2, and line two runs backwards along x through the
            // origin, 2 units away. The asserted plane normal (0, 2, 0) is not unit length.
            var one = new StraightLine3D(new Vector3(0, 0, 2), Vector3.right);
            var two = new StraightLine3D(new Vector3(4, 0, 0), Vector3.left);
            Assert.Equal(0f, StraightLine3D.GetDirectionAngle(one, two));
            Assert.Equal(2f, Math.Abs(StraightLine3D.GetDistance(one, two)), 4);
            var offset = StraightLine3D.GetOffset(one, two);
            // The offset moves one's first point onto the origin, which lies on line two.
            Assert.True(Vector3.Distance(one.PointOne + offset, Vector3.zero) < 1e-4f, offset.ToString());
            Assert.True(Vector3.Distance(StraightLine3D.GetPlanNormal(one, two), new Vector3(0, 2, 0)) < 1e-4f);
            var skew = new StraightLine3D(Vector3.zero, Vector3.up);
            // Assert.Throws requires exactly System.Exception, not a subclass. Line one and the
            // y-axis line are neither parallel nor crossing.
            Assert.Throws<Exception>(() => StraightLine3D.GetDistance(one, skew));
            Assert.Throws<Exception>(() => StraightLine3D.GetOffset(one, skew));
            Assert.Equal(90f, StraightLine3D.GetDirectionAngle(one, skew), 3);
        }
    }
}
