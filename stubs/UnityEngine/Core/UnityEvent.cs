// Stand-in for Unity's UnityEvent: persistent calls (from a view) run first, then the listeners added at run time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>A call set in a view: a public method on a target, with a fixed argument or the event's own.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;
        /// <summary>The fixed argument when the method takes an Object (an asset or a scene object).</summary>
        public Object objectArgument;
        public bool hasArgument;

        internal MethodInfo FindMethod()
        {
            if (ReferenceEquals(target, null)) return null;
            return target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(m => m.Name == methodName && m.GetParameters().Length <= 1)
                .OrderBy(m => hasArgument ? -m.GetParameters().Length : m.GetParameters().Length).FirstOrDefault();
        }

        internal void Invoke(object[] args)
        {
            if (target == null) return;
            var m = FindMethod();
            if (m == null) return;
            var ps = m.GetParameters();
            object[] callArgs = null;
            if (ps.Length == 1)
            {
                var pt = ps[0].ParameterType;
                if (hasArgument)
                {
                    if (pt == typeof(string)) callArgs = new object[] { argument };
                    else if (pt == typeof(bool)) callArgs = new object[] { bool.Parse(argument) };
                    else if (pt.IsEnum) callArgs = new object[] { Enum.Parse(pt, argument) };
                    else if (typeof(Object).IsAssignableFrom(pt)) callArgs = new object[] { objectArgument };
                    else callArgs = new object[] { Convert.ChangeType(argument, pt, CultureInfo.InvariantCulture) };
                }
                else callArgs = new object[] { args.Length > 0 ? args[0] : null };
            }
            m.Invoke(target, callArgs);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> m_Listeners = new List<Delegate>();

        internal void AddPersistentCall(PersistentCall call) { m_PersistentCalls.Add(call); }
        public int GetPersistentEventCount() { return m_PersistentCalls.Count; }
        public string GetPersistentMethodName(int index) { return m_PersistentCalls[index].methodName; }
        public Object GetPersistentTarget(int index) { return m_PersistentCalls[index].target; }
        /// <summary>
        /// The state is ignored here, so every persistent call keeps running, unlike Unity, where
        /// Off stops a persistent call from being invoked.
        /// </summary>
        public void SetPersistentListenerState(int index, UnityEventCallState state) { }
        public void RemoveAllListeners() { Listeners.Clear(); }

        internal List<Delegate> Listeners { get { return m_Listeners ?? (m_Listeners = new List<Delegate>()); } }

        protected void InvokeAll(object[] args)
        {
            foreach (var call in m_PersistentCalls.ToArray()) call.Invoke(args);
            foreach (var d in Listeners.ToArray()) d.DynamicInvoke(args);
        }
    }

    public enum UnityEventCallState { Off, EditorAndRuntime, RuntimeOnly }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Listeners.Add(call); }
        /// <summary>
        /// List.Remove drops only the first equal delegate, so a listener added twice still runs
        /// once after one RemoveListener, here and in the generic events; Unity's RemoveListener
        /// removes every registration with that target and method.
        /// </summary>
        public void RemoveListener(UnityAction call) { Listeners.Remove(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }
    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Listeners.Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }
    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new object[] { arg0, arg1 }); }
    }
    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { Listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokeAll(new object[] { arg0, arg1, arg2 }); }
    }
}
