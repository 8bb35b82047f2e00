/*
 * Three walkers over a Transform hierarchy that call an action. One covers direct children only,
 * one covers all descendants depth-first without the root, and one covers the root and then all
 * descendants depth-first.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

namespace UnityEngine
{
    public static class TransformEX
    {
        public static void ForEachOnlyRootChildren(this Transform parent, Action<Transform> action)
        {
            
            for (int i = 0; i < parent.childCount; i++)
            {
                var item = parent.GetChild(i);
                action(item);
            }
        }

        public static void ForEachOnlyChildren(this Transform parent, Action<Transform> action)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                var item = parent.GetChild(i);
                action(item);
                ForEachOnlyChildren(item, action);
            }
        }

        /// <summary>
        /// This is a pre-order walk: each parent is visited before its children. GameObjectEX's
        /// bounds helpers use it to collect renderers, including the one on the root.
        /// </summary>
        public static void ForEach(this Transform parent, Action<Transform> action)
        {
            action(parent);
            for (int i = 0; i < parent.childCount; i++)
            {
                var item = parent.GetChild(i);
                ForEach(item, action);
            }

        }
    }
}
