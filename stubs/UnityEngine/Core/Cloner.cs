// Stand-in for Unity's Instantiate: a deep copy of a hierarchy that copies what Unity serializes (public and
// [SerializeField] fields of serializable types), remaps references inside the copy and leaves other fields at their initial values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject;
            if (go == null && original is Component) go = ((Component)original).gameObject;
            if (go == null) return original.CloneAsset();

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CopyObjects(go, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.name = go.name + "(Clone)";

            var t = copy.transform;
            if (position.HasValue) { t.localPosition = position.Value; t.localRotation = rotation.Value; }
            if (parent != null)
            {
                if (worldSpace && !position.HasValue)
                {
                    var src = go.transform;
                    Attach(t, parent);
                    t.position = src.position; t.rotation = src.rotation;
                }
                else if (position.HasValue)
                {
                    Attach(t, parent);
                    t.position = position.Value; t.rotation = rotation.Value;
                }
                else Attach(t, parent);
            }
            else copy.m_scene = SceneManager.ActiveData;
            HeadlessPlayer.RefreshHierarchy(copy);
            return original is GameObject ? copy : map[original];
        }

        static void Attach(Transform t, Transform parent)
        {
            t.m_parent = parent;
            parent.children.Add(t);
        }

        /// <summary>Makes the objects and components of the copy, without running anything.</summary>
        static GameObject CopyObjects(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = GameObject.CreateAsset(src.name);
            map[src] = dst;
            dst.m_activeSelf = src.m_activeSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.hideFlags = src.hideFlags;
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                Component nc;
                if (c is Transform && !(c is RectTransform)) nc = dst.transform;
                else
                {
                    nc = HeadlessPlayer.CreateComponent(c.GetType());
                    dst.AttachComponent(nc);
                }
                map[c] = nc;
                var b = c as Behaviour;
                if (b != null) ((Behaviour)nc).m_enabled = b.m_enabled;
            }
            var st = src.transform; var dt = dst.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            foreach (var child in st.children)
            {
                var cc = CopyObjects(child.gameObject, map);
                Attach(cc.transform, dt);
            }
            return dst;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, 0));
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields Unity serializes on a type: public or [SerializeField], not static, readonly or [NonSerialized], of a serializable type.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] result;
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out result)) return result;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        if (!IsSerializable(f.FieldType)) continue;
                        list.Add(f);
                    }
                result = list.ToArray();
                fieldCache[type] = result;
            }
            return result;
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
            if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && (t.IsValueType || t.IsClass) && t.Namespace != "System" && !t.FullName.StartsWith("System.");
        }
        static bool IsSerializableElement(Type t)
        {
            return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t);
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            var o = value as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            var vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string) return value;
            if (vt.IsArray)
            {
                var arr = (Array)value;
                var et = vt.GetElementType();
                var copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), et, map, depth), i);
                return copy;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = vt.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)value) list.Add(CopyValue(item, et, map, depth));
                return list;
            }
            if (vt.IsValueType && vt.Namespace == "UnityEngine") return value;
            // A nested serializable class past depth 7 is copied as null here, whereas Unity's
            // serializer stops at a depth limit of 10.
            if (depth > 7) return null;
            var inst = vt.IsValueType ? Activator.CreateInstance(vt) : Activator.CreateInstance(vt, true);
            foreach (var f in SerializedFields(vt)) f.SetValue(inst, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
            return inst;
        }
    }

    public partial class Object
    {
        /// <summary>A copy of an asset that is not a GameObject (a material, texture, data object).</summary>
        internal virtual Object CloneAsset()
        {
            // A shallow copy: arrays, lists and other reference fields stay shared with the
            // original, whereas Unity's Instantiate gives the copy its own serialized data.
            var copy = (Object)MemberwiseClone();
            copy.NewIdentity();
            copy.name = name + "(Clone)";
            return copy;
        }
    }
}
