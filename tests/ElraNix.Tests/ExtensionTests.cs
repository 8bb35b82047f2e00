/*
 * Tests the GameObject, Transform, collider, dictionary and VectorLine extension helpers against
 * small scenes built in a fresh World. Tree builds a four-node hierarchy for the traversal test.
 * Model builds a moved, rotated and doubled root over one meshed child, so the bounds and collider
 * helpers can be checked for measuring in unscaled local units and for putting the transform back.
 * Each test calls World.Start before it builds any objects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vectrosity;
using Xunit;

namespace ElraNix.Tests
{
    public class ExtensionTests
    {
        /// <summary>
        /// a is the root with children b and d, and c sits under b. A depth-first walk from a
        /// therefore reads a, b, c, d, while a breadth-first walk would read a, b, d, c.
        /// </summary>
        static GameObject Tree()
        {
            var a = new GameObject("a");
            var b = new GameObject("b"); b.transform.SetParent(a.transform);
            var c = new GameObject("c"); c.transform.SetParent(b.transform);
            var d = new GameObject("d"); d.transform.SetParent(a.transform);
            return a;
        }

        /// <summary>
        /// The mesh box is centred at meshCenter in the part's local space. The root is then placed
        /// at (5,0,0), turned 90° about Y and scaled by 2, so any result still carrying that
        /// offset, turn or doubling would fail the asserts below.
        /// </summary>
        static GameObject Model(Vector3 meshCenter, Vector3 meshSize)
        {
            var root = new GameObject("model");
            var part = new GameObject("part");
            part.transform.SetParent(root.transform);
            part.AddComponent<MeshFilter>().sharedMesh = Mesh.Box(meshCenter, meshSize);
            part.AddComponent<MeshRenderer>();
            root.transform.position = new Vector3(5, 0, 0);
            root.transform.rotation = Quaternion.Euler(0, 90, 0);
            root.transform.localScale = Vector3.one * 2;
            return root;
        }

        [Fact]
        public void ForEachVisitsInDepthFirstOrder()
        {
            World.Start();
            var a = Tree();
            var names = new List<string>();
            a.ForEach(g => names.Add(g.name));
            a.ForEachOnlyChildren(g => names.Add(g.name));
            a.ForEachOnlyRootChildren(g => names.Add(g.name));
            a.transform.ForEach(t => names.Add(t.name));
            // Group sizes as asserted: ForEach gives abcd (root included, depth first),
            // ForEachOnlyChildren gives bcd (root left out), ForEachOnlyRootChildren gives bd
            // (direct children only), and Transform.ForEach gives abcd again. The list is cut at
            // 4, 7 and 9 to match.
            Assert.Equal("abcd bcd bd abcd", string.Concat(names.Take(4)) + " " + string.Concat(names.Skip(4).Take(3)) + " "
                + string.Concat(names.Skip(7).Take(2)) + " " + string.Concat(names.Skip(9)));
        }

        [Fact]
        public void ColliderAndBoundsHelpersMeasureUnscaledAndPutTheTransformBack()
        {
            World.Start();
            var model = Model(new Vector3(0, 0.5f, 0), new Vector3(1, 3, 1));
            // The bounds come back in the model's own unscaled frame: centre (0,0.5,0) and size
            // (1,3,1), neither doubled nor shifted by the root's (5,0,0).
            var bounds = model.GetBoundsIncludeChildren();
            Assert.Equal(new Vector3(0, 0.5f, 0), bounds.center);
            Assert.Equal(new Vector3(1, 3, 1), bounds.size);
            // Position, scale and rotation must be as they were before the call. Rotation is
            // compared by angle because a quaternion round trip need not be bit-equal.
            Assert.Equal(new Vector3(5, 0, 0), model.transform.position);
            Assert.Equal(Vector3.one * 2, model.transform.localScale);
            Assert.True(Quaternion.Angle(Quaternion.Euler(0, 90, 0), model.transform.rotation) < 0.01f);

            // The box centre sits at y 0.5, so the model is not yet centred, and the check itself
            // must not move the root.
            Assert.False(model.IsCenterOfGravity());
            Assert.Equal(new Vector3(5, 0, 0), model.transform.position);
            model.SetCenterOfGravity();
            Assert.True(model.IsCenterOfGravity(0.01f));
            // SetCenterOfGravity moves the child, not the root. The part ends at local y 1, which
            // lifts the box (centre 0.5, height 3) to span y 0 to 3, so its bottom sits on the
            // root's origin.
            Assert.Equal(1f, model.transform.Find("part").localPosition.y, 3);
            Assert.Equal(Vector3.one * 2, model.transform.localScale);

            model.CreateBoxCollider_OneBig();
            var box = model.GetComponent<BoxCollider>();
            // The root's collider covers the lifted box in unscaled units: centre 0.5 + 1 = 1.5,
            // size unchanged.
            Assert.Equal(new Vector3(0, 1.5f, 0), box.center);
            Assert.Equal(new Vector3(1, 3, 1), box.size);
            Assert.Equal(new Vector3(5, 0, 0), model.transform.position);

            model.CreatAllBoxColliders();
            Assert.Equal(2, model.GetComponents<BoxCollider>().Length);
            model.ClearAllColliders();
            // GetComponentsInChildren checks the root and the part alike, so none may be left on
            // either.
            Assert.Empty(model.GetComponentsInChildren<Collider>());
        }

        [Fact]
        public void ColliderNormalCornersDictionaryAndLinesHelpers()
        {
            World.Start();
            var box = new GameObject("box").AddComponent<BoxCollider>();
            box.transform.position = new Vector3(0, 1, 0);
            // A default BoxCollider is a unit cube. Moved to y 1 it spans z -0.5 to 0.5, so a ray
            // along +z from z -5 meets the front face, whose normal points along -z.
            Assert.Equal(new Vector3(0, 0, -1), box.GetNormalOnRay(new Ray(new Vector3(0, 1, -5), Vector3.forward)));
            // At x 3 the ray passes beside the cube, and a miss gives null.
            Assert.Null(box.GetNormalOnRay(new Ray(new Vector3(3, 1, -5), Vector3.forward)));
            // The face lies 4.5 along the ray, beyond the limit of 2, so the result is null again.
            Assert.Null(box.GetNormalOnRay(new Ray(new Vector3(0, 1, -5), Vector3.forward), 2));

            var corners = BoxColliderEX.GetBoxColliderVertexPositions(box);
            // The corners are world positions. Index 0 is the corner with the lowest x, y and z,
            // index 4 is the corner one unit above it, and index 6 is the opposite highest corner.
            Assert.Equal(new Vector3(-0.5f, 0.5f, -0.5f), corners[0]);
            Assert.Equal(corners[0] + Vector3.up, corners[4]);
            Assert.Equal(new Vector3(0.5f, 1.5f, 0.5f), corners[6]);

            var keys = new Dictionary<string, int> { { "sofa", 1 } };
            // A string built from the characters is a separate instance with equal text, so the
            // lookup must match by string equality rather than by reference.
            Assert.True(keys.ContainsEqualsKey(new string("sofa".ToCharArray())));
            Assert.False(keys.ContainsEqualsKey("bed"));

            var line = VectorLine.Create3DLine("outline");
            line.MakeBoxCollider(box);
            // The outline is 30 points in one continuous strip. That makes 29 steps along the
            // box's twelve edges, so some edges are drawn more than once.
            Assert.Equal(30, line.points3.Count);
            Assert.Equal(LineType.Continuous, line.lineType);
            Assert.Equal(corners[4], line.points3[5]);
            // each join runs along an edge: its two corners differ along one axis only
            for (int i = 1; i < 30; i++)
                Assert.Single(new[] { 0, 1, 2 }, k => line.points3[i][k] != line.points3[i - 1][k]);
            // MakeTransformArrowY replaces the outline: it starts at the transform position
            // (0,1,0), its second point is one unit up at (0,2,0), and it takes the given colour
            // and width. Its point count is only bounded.
            line.MakeTransformArrowY(box.transform, Color.green, 4);
            Assert.Equal(box.transform.position, line.points3[0]);
            Assert.Equal(new Vector3(0, 2, 0), line.points3[1]);
            Assert.Equal(Color.green, line.color);
            Assert.Equal(4f, line.lineWidth);
            Assert.InRange(line.points3.Count, 202, 204);
            var flat = new VectorLine("flat", new List<Vector2>(), 1, LineType.Discrete);
            // A line of Vector2 points with Discrete type is refused with an exception.
            Assert.Throws<System.Exception>(() => flat.MakeBoxCollider(box));
        }
    }
}
