// Stand-in for Unity's GameObject: components, hierarchy, active state, tags, layers, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        /// <summary>Every GameObject not yet destroyed, in creation order: scene objects and assets alike.</summary>
        internal static readonly List<GameObject> AllObjects = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        /// <summary>The scene of a root object; null for an asset (prefab, bundle content), which never runs.</summary>
        internal SceneData m_scene;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, SceneManager.ActiveData) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            m_scene = scene;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            components.Add(m_transform);
            AllObjects.Add(this);
        }

        /// <summary>An object outside every scene, as a prefab in Resources or in a bundle is.</summary>
        internal static GameObject CreateAsset(string name) { return new GameObject(name, (SceneData)null); }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !m_activeSelf) return false;
                var p = m_transform.parent;
                if (p != null) return p.gameObject.activeInHierarchy;
                return m_scene != null && m_scene.isLoaded;
            }
        }
        [Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool isStatic { get; set; }
        /// <summary>
        /// Any value is kept here; Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag only compares strings; Unity throws
        /// when an undefined tag is set and logs an error when one is passed to CompareTag.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value; } }
        public bool CompareTag(string tag) { return m_tag == tag; }

        /// <summary>The scene this object runs in, or null for an asset.</summary>
        internal SceneData RootScene { get { return m_transform.root.gameObject.m_scene; } }
        public Scene scene { get { return new Scene(RootScene); } }
        internal bool IsLive { get { var s = RootScene; return s != null && s.isLoaded; } }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            HeadlessPlayer.RefreshHierarchy(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = HeadlessPlayer.CreateComponent(componentType);
            AttachComponent(c);
            HeadlessPlayer.RefreshComponent(c);
            return c;
        }

        /// <summary>Adds a made component; RectTransform takes the Transform's place as in Unity.</summary>
        internal void AttachComponent(Component c)
        {
            c.m_gameObject = this;
            var rt = c as RectTransform;
            if (rt != null && !(m_transform is RectTransform))
            {
                rt.CopyFrom(m_transform);
                components[components.IndexOf(m_transform)] = rt;
                m_transform.destroyed = true;
                m_transform = rt;
                return;
            }
            components.Add(c);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>()
        {
            foreach (var c in components) if (!c.destroyed && c is T) return (T)(object)c;
            return default(T);
        }
        public Component GetComponent(string type)
        {
            foreach (var c in components) if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> result) { GetComponentsInChildren(false, result); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.m_activeSelf) return;
            list.AddRange(go.GetComponents(type));
            foreach (var child in go.m_transform.children.ToArray()) Collect(child.gameObject, type, includeInactive, list);
        }
        public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
        public Component GetComponentInParent(Type type) { return GetComponentsInParent(type, false).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            for (var t = m_transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy || !IsLive) list.AddRange(t.gameObject.GetComponents(type));
            return list.ToArray();
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            // Messages are not sent to inactive objects.
            foreach (var c in activeInHierarchy ? components.ToArray() : new Component[0])
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                received |= HeadlessPlayer.InvokeMessage(mb, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            // Here each object gets the message with DontRequireReceiver, and options is only
            // passed on to the children, so no error is logged even with RequireReceiver; Unity
            // logs one when no object received the message.
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (var child in m_transform.children.ToArray()) child.gameObject.BroadcastMessage(methodName, parameter, options);
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (var t = m_transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components.ToArray())
                    {
                        var mb = c as MonoBehaviour;
                        if (mb != null && !mb.destroyed) received |= HeadlessPlayer.InvokeMessage(mb, methodName, value);
                    }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- finding ----
        /// <summary>A name, or a path "a/b/c" ("/a/b" from a root); active objects only.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split('/');
                foreach (var root in SceneManager.LiveRoots())
                {
                    if (root.name != parts[0] || !root.activeInHierarchy) continue;
                    var t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return AllObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// An undefined tag finds nothing here, while Unity throws a UnityException for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return AllObjects.FirstOrDefault(g => g.m_tag == tag && g.activeInHierarchy); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return AllObjects.Where(g => g.m_tag == tag && g.activeInHierarchy).ToArray(); }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = Mesh.Primitive(type);
            go.AddComponent<MeshRenderer>();
            // Only the cube gets a collider here; Unity gives the sphere a SphereCollider, the
            // capsule and cylinder a CapsuleCollider, and the plane and quad a MeshCollider.
            if (type == PrimitiveType.Cube) go.AddComponent<BoxCollider>();
            return go;
        }

        internal override void DestroyNow() { HeadlessPlayer.DestroyGameObject(this); }
    }
}
