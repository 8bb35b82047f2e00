/*
 * GameObject helpers that walk a hierarchy and measure or reshape it from its renderers. The
 * bounds methods share one pattern. They save the root's position, rotation and local scale, then
 * move the root to the origin with no rotation and unit local scale, so renderer world bounds are
 * measured relative to the root. They collect renderers on the root and every descendant through
 * TransformEX.ForEach, merge their bounds, and restore the saved pose on every return path,
 * including the case with no renderers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;

namespace UnityEngine
{
    public static class GameObjectEX
    {
        /// <summary>
        /// Visits direct children only, in sibling order; grandchildren are not reached.
        /// </summary>
        public static void ForEachOnlyRootChildren(this GameObject parent, Action<GameObject> action)
        {
            var trans = parent.transform;
            for (int i = 0; i < trans.childCount; i++)
            {
                var item = trans.GetChild(i).gameObject;
                action(item);
            }
        }

        /// <summary>
        /// Goes depth-first over every descendant, each parent before its own children; the root
        /// itself is never passed to the action.
        /// </summary>
        public static void ForEachOnlyChildren(this GameObject parent, Action<GameObject> action)
        {
            var trans = parent.transform;
            for (int i = 0; i < trans.childCount; i++)
            {
                var item = trans.GetChild(i).gameObject;
                action(item);
                ForEachOnlyChildren(item, action);

            }
        }

        /// <summary>
        /// Uses the same order as ForEachOnlyChildren, but the root is visited first, so the action
        /// sees every object in the hierarchy.
        /// </summary>
        public static void ForEach(this GameObject parent, Action<GameObject> action)
        {
            action(parent);

            var trans = parent.transform;
            for (int i = 0; i < trans.childCount; i++)
            {
                var item = trans.GetChild(i).gameObject;
                ForEach(item, action);
            }

        }

        /// <summary>
        /// 添加一个碰撞器包含所有渲染器
        /// </summary>
        /// <param name="obj"></param>
        public static void CreateBoxCollider_OneBig(this GameObject obj)
        {
            // Builds one BoxCollider on the root that encloses all renderers of the hierarchy,
            // after removing every existing collider on the root and its descendants.
            var mTran = obj.transform;
            
            var mpos = mTran.position;
            var mrot = mTran.rotation;
            var mcale = mTran.localScale;
            // The reset pose lines the world-space renderer bounds up with the root, so they can
            // become the collider's center and size directly. Only the root is reset; children
            // keep their own local transforms.
            mTran.position = Vector3.zero;
            mTran.rotation = Quaternion.Euler(Vector3.zero);
            mTran.localScale = Vector3.one;

            mTran.ForEach(item => {
                var c = item.GetComponent<Collider>();
                if (c != null)
                {
                    // DestroyImmediate removes the collider at once, so the old colliders are gone
                    // before the new BoxCollider is added below.
                    Collider.DestroyImmediate(c);
                }
            });

            var center = Vector3.zero;
            var renders = new List<Renderer>();
            mTran.ForEach(item =>
            {
                var r = item.GetComponent<Renderer>();
                if (r != null)
                {
                    renders.Add(r);
                }
            });

            var rs = renders.ToArray();

            var i = 0;
            foreach (var r in rs)
            {
                i++;
                center+= r.bounds.center;
            }
            // With no renderers, no collider is added and the pose is restored, but the existing
            // colliders have already been removed by this point.
            if(rs.Length == 0)
            {
                mTran.position = mpos;
                mTran.rotation = mrot;
                mTran.localScale = mcale;
                return;
            }
            center /= rs.Length;
            // The seed is the mean of the renderer centers, which lies inside the merged box, so
            // it never widens the result. Example: centers (0,1,0) and (4,1,0), each of size 2,
            // give the seed (2,1,0), a merged min of (-1,0,-1), a max of (5,2,1) and a size of
            // (6,2,2).
            var bounds = new Bounds(center, Vector3.zero);
            foreach (var r in rs)
            {
                bounds.Encapsulate(r.bounds);
            }


            var box = mTran.gameObject.AddComponent<BoxCollider>();
            // The root sits at the origin here, so subtracting its position leaves the bounds
            // center unchanged as the collider's local center.
            box.center = bounds.center - mTran.position;
            box.size = bounds.size;
            mTran.position = mpos;
            mTran.rotation = mrot;
            mTran.localScale = mcale;
        }

        /// <summary>
        /// Adds a new BoxCollider to the root and to every descendant, depth-first, whether or not
        /// an object already has colliders.
        /// </summary>
        public static void CreatAllBoxColliders(this GameObject obj)
        {
            Transform m_tran = obj.transform;
            m_tran.gameObject.AddComponent<BoxCollider>();
            for (int i = 0; i < m_tran.childCount; i++)
            {
                CreatAllBoxColliders(m_tran.GetChild(i).gameObject);
            }
        }

        public static void ClearAllColliders(this GameObject obj)
        {
            Transform m_tran = obj.transform;
            var colliders = m_tran.gameObject.GetComponents<Collider>();
            foreach (var item in colliders)
            {
                // The second argument lets DestroyImmediate remove colliders even when they belong
                // to an asset.
                Collider.DestroyImmediate(item, true);
            }
            for (int i = 0; i < m_tran.childCount; i++)
            {
                ClearAllColliders(m_tran.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Reports whether the lowest point of the merged renderer bounds, measured in the reset
        /// pose, lies within precise of the root's height. A hierarchy with no renderers counts as
        /// true.
        /// </summary>
        public static bool IsCenterOfGravity(this GameObject obj, float precise = 1.0f)
        {
            var mTran = obj.transform;

            var mpos = mTran.position;
            var mrot = mTran.rotation;
            var mcale = mTran.localScale;
            mTran.position = Vector3.zero;
            mTran.rotation = Quaternion.Euler(Vector3.zero);
            mTran.localScale = Vector3.one;

            var center = Vector3.zero;
            var renders = new List<Renderer>();
            mTran.ForEach(item =>
            {
                var r = item.GetComponent<Renderer>();
                if (r != null)
                {
                    renders.Add(r);
                }
            });

            var rs = renders.ToArray();

            var i = 0;
            foreach (var r in rs)
            {
                i++;
                center += r.bounds.center;
            }
            if (rs.Length == 0)
            {
                mTran.position = mpos;
                mTran.rotation = mrot;
                mTran.localScale = mcale;
                return true;
            }
            center /= rs.Length;
            var bounds = new Bounds(center, Vector3.zero);
            foreach (var r in rs)
            {
                bounds.Encapsulate(r.bounds);
            }

            var offsetY = bounds.min.y;
            mTran.position = mpos;
            mTran.rotation = mrot;
            mTran.localScale = mcale;
            // The comparison is strict: with the default precise of 1.0, a bottom at y = -0.4
            // passes, while one at exactly 1.0 fails.
            if (Mathf.Abs(offsetY) <precise)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves the hierarchy's content so that the bottom of its merged renderer bounds sits at
        /// the root's height. The root's own transform ends up as it was saved.
        /// </summary>
        public static void SetCenterOfGravity(this GameObject obj)
        {
            var mTran = obj.transform;

            var mpos = mTran.position;
            var mrot = mTran.rotation;
            var mcale = mTran.localScale;
            mTran.position = Vector3.zero;
            mTran.rotation = Quaternion.Euler(Vector3.zero);
            mTran.localScale = Vector3.one;

            var center = Vector3.zero;
            var renders = new List<Renderer>();
            mTran.ForEach(item =>
            {
                var r = item.GetComponent<Renderer>();
                if (r != null)
                {
                    renders.Add(r);
                }
            });

            var rs = renders.ToArray();

            var i = 0;
            foreach (var r in rs)
            {
                i++;
                center += r.bounds.center;
            }
            if (rs.Length == 0)
            {
                mTran.position = mpos;
                mTran.rotation = mrot;
                mTran.localScale = mcale;
                return;
            }
            center /= rs.Length;
            var bounds = new Bounds(center, Vector3.zero);
            foreach (var r in rs)
            {
                bounds.Encapsulate(r.bounds);
            }

            var offsetY = bounds.min.y;
            mTran.ForEachOnlyRootChildren(child =>
            {
                // Shifting the direct children carries their subtrees along. Translate defaults to
                // Space.Self, so each child moves along its own y axis by -offsetY. For example, a
                // bottom at y = 0.5 moves each child by -0.5.
                child.Translate(0, -offsetY, 0);
            });
            mTran.position = mpos;
            mTran.rotation = mrot;
            mTran.localScale = mcale;
        }

        /// <summary>
        /// Returns the merged renderer bounds of the root and all its descendants, measured in the
        /// reset pose rather than the root's real world placement.
        /// </summary>
        public static Bounds GetBoundsIncludeChildren(this GameObject obj)
        {
            var mTran = obj.transform;

            var mpos = mTran.position;
            var mrot = mTran.rotation;
            var mcale = mTran.localScale;
            mTran.position = Vector3.zero;
            mTran.rotation = Quaternion.Euler(Vector3.zero);
            mTran.localScale = Vector3.one;

            var center = Vector3.zero;
            var renders = new List<Renderer>();
            mTran.ForEach(item =>
            {
                var r = item.GetComponent<Renderer>();
                if (r != null)
                {
                    renders.Add(r);
                }
            });

            var rs = renders.ToArray();

            var i = 0;
            foreach (var r in rs)
            {
                i++;
                center += r.bounds.center;
            }
            // With no renderers, the result is a zero-size box at the origin.
            if (rs.Length == 0)
            {
                mTran.position = mpos;
                mTran.rotation = mrot;
                mTran.localScale = mcale;
                return new Bounds(Vector3.zero,Vector3.zero);
            }
            center /= rs.Length;
            var bounds = new Bounds(center, Vector3.zero);
            foreach (var r in rs)
            {
                bounds.Encapsulate(r.bounds);
            }
            mTran.position = mpos;
            mTran.rotation = mrot;
            mTran.localScale = mcale;
            return bounds;
        }
    }
}
