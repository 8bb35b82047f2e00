// Stand-in for the MaterialUI plugin's screen plumbing: the canvas its dialogs, toasts and snackbars go on, the uGUI objects they are made of, and the one-at-a-time queue of toasts and snackbars.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MaterialUI
{
    internal static class MaterialScreen
    {
        /// <summary>The first active root canvas (a screen-space one before a world-space one), or a new overlay canvas when there is none.</summary>
        public static Canvas FindCanvas()
        {
            Canvas worldSpace = null;
            foreach (var c in UnityEngine.Object.FindObjectsOfType<Canvas>())
            {
                if (!c.enabled || !c.isRootCanvas) continue;
                if (c.renderMode != RenderMode.WorldSpace) return c;
                if (worldSpace == null) worldSpace = c;
            }
            if (worldSpace != null) return worldSpace;
            var go = new GameObject("MaterialUI Canvas", typeof(RectTransform));
            var canvas = go.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.sortingOrder = 100;
            go.AddComponent<CanvasScaler>();
            go.AddComponent<GraphicRaycaster>();
            return canvas;
        }

        /// <summary>A new UI object, last (on top) under the parent.</summary>
        public static RectTransform Panel(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            var rt = (RectTransform)go.transform;
            rt.SetParent(parent, false);
            return rt;
        }

        public static Text Label(string name, Transform parent, string text, int fontSize, Color color)
        {
            var label = Panel(name, parent).gameObject.AddComponent<Text>();
            label.text = text;
            label.fontSize = fontSize;
            label.color = color;
            return label;
        }

        /// <summary>A button that shows its label itself.</summary>
        public static Button Button(string name, Transform parent, string label, UnityAction onClick)
        {
            var text = Label(name, parent, label, 16, new Color(0.13f, 0.59f, 0.95f));
            text.alignment = TextAnchor.MiddleCenter;
            var button = text.gameObject.AddComponent<Button>();
            button.targetGraphic = text;
            button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>Takes the object off the screen at once; it is destroyed at the end of the frame.</summary>
        public static void Close(GameObject go)
        {
            if (go == null) return;
            go.SetActive(false);
            UnityEngine.Object.Destroy(go);
        }
    }

    /// <summary>Shows toasts (or snackbars) of one canvas one at a time, each for its duration of game time.</summary>
    internal sealed class PopupQueue : MonoBehaviour
    {
        string kind;
        readonly Queue<KeyValuePair<Func<GameObject>, float>> waiting = new Queue<KeyValuePair<Func<GameObject>, float>>();
        bool running;

        public static void Show(string kind, Func<Transform, GameObject> build, float duration)
        {
            var canvas = MaterialScreen.FindCanvas();
            PopupQueue queue = null;
            foreach (var q in canvas.GetComponents<PopupQueue>()) if (q.kind == kind) queue = q;
            if (queue == null)
            {
                queue = canvas.gameObject.AddComponent<PopupQueue>();
                queue.kind = kind;
            }
            var parent = canvas.transform;
            queue.waiting.Enqueue(new KeyValuePair<Func<GameObject>, float>(() => build(parent), duration));
            if (!queue.running) queue.StartCoroutine(queue.Run());
        }

        IEnumerator Run()
        {
            running = true;
            while (waiting.Count > 0)
            {
                var next = waiting.Dequeue();
                var shown = next.Key();
                float end = Time.time + next.Value;
                // Gone early when the user clicked its action.
                while (Time.time < end - 1e-4f && shown != null && shown.activeSelf) yield return null;
                MaterialScreen.Close(shown);
            }
            running = false;
        }

        void OnEnable() { if (waiting.Count > 0 && !running) StartCoroutine(Run()); }
        void OnDisable() { running = false; }
    }
}
