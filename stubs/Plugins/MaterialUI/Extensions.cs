// Stand-in for the MaterialUI plugin's extension methods: Component.rectTransform(), GetAddComponent and InvokeIfNotNull.
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>In the global namespace, as callers use rectTransform() without importing MaterialUI.</summary>
public static class MaterialUIExtensions
{
    /// <summary>The component's RectTransform, or null when its object has a plain Transform.</summary>
    public static RectTransform rectTransform(this Component component)
    {
        return component == null ? null : component.transform as RectTransform;
    }
}

namespace MaterialUI
{
    public static class ExtensionMethods
    {
        /// <summary>The T on the component's object, added first when it has none.</summary>
        public static T GetAddComponent<T>(this Component component) where T : Component
        {
            var found = component.GetComponent<T>();
            return found != null ? found : component.gameObject.AddComponent<T>();
        }
    }

    public static class UnityEventExtension
    {
        public static void InvokeIfNotNull(this UnityEvent unityEvent)
        {
            if (unityEvent != null) unityEvent.Invoke();
        }

        public static void InvokeIfNotNull(this Action action)
        {
            if (action != null) action();
        }
    }
}
