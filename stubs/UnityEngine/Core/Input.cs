// Stand-in for Unity's Input: what the headless player (or a test) feeds it; Down and Up hold for the frame the state changed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Vector3 mouse, mouseLastFrame;
        static Vector2 scroll;

        public static Vector3 mousePosition { get { return mouse; } }
        public static Vector2 mouseScrollDelta { get { return scroll; } }
        /// <summary>
        /// Fixed at true in this stub, whereas Unity reports whether a mouse device is actually
        /// present.
        /// </summary>
        public static bool mousePresent { get { return true; } }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        public static bool touchSupported { get { return false; } }
        public static bool multiTouchEnabled { get; set; }
        public static string inputString { get; private set; } = "";
        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { foreach (var k in held) if (!heldLastFrame.Contains(k)) return true; return false; } }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldLastFrame.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && heldLastFrame.Contains(key); }
        public static bool GetKey(string name) { return GetKey(Parse(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        public static bool GetButton(string name) { foreach (var k in ButtonKeys(name)) if (GetKey(k)) return true; return false; }
        public static bool GetButtonDown(string name) { foreach (var k in ButtonKeys(name)) if (GetKeyDown(k)) return true; return false; }
        public static bool GetButtonUp(string name) { foreach (var k in ButtonKeys(name)) if (GetKeyUp(k)) return true; return false; }

        /// <summary>Unity's default axes: keys give -1, 0 or 1; the mouse axes give the move this frame times 0.1.</summary>
        public static float GetAxis(string name)
        {
            float v;
            if (axes.TryGetValue(name, out v)) return v;
            switch (name)
            {
                case "Horizontal": return Pair(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Pair(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
                case "Mouse X": return (mouse.x - mouseLastFrame.x) * 0.1f;
                case "Mouse Y": return (mouse.y - mouseLastFrame.y) * 0.1f;
                case "Mouse ScrollWheel": return scroll.y * 0.1f;
            }
            // An axis name that is neither overridden nor listed gives 0 in this stub, whereas
            // Unity throws an ArgumentException for an axis that is not set up.
            return 0f;
        }
        /// <summary>
        /// Returns the same value as GetAxis in this stub, and neither one smooths key axes;
        /// Unity's GetAxis eases key input toward -1, 0 or 1 over several frames, while GetAxisRaw
        /// does not.
        /// </summary>
        public static float GetAxisRaw(string name) { return GetAxis(name); }

        static float Pair(KeyCode plus, KeyCode plus2, KeyCode minus, KeyCode minus2)
        {
            return (GetKey(plus) || GetKey(plus2) ? 1f : 0f) - (GetKey(minus) || GetKey(minus2) ? 1f : 0f);
        }
        static IEnumerable<KeyCode> ButtonKeys(string name)
        {
            switch (name)
            {
                case "Fire1": return new[] { KeyCode.Mouse0, KeyCode.LeftControl };
                case "Fire2": return new[] { KeyCode.Mouse1, KeyCode.LeftAlt };
                case "Fire3": return new[] { KeyCode.Mouse2, KeyCode.LeftShift };
                case "Jump": return new[] { KeyCode.Space };
                case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter };
                case "Cancel": return new[] { KeyCode.Escape };
            }
            // An unknown button name gives no keys, so GetButton and its Down and Up forms return
            // false in this stub; Unity throws an ArgumentException for a button that is not set
            // up.
            return new KeyCode[0];
        }
        static KeyCode Parse(string name)
        {
            name = name.Trim().ToLowerInvariant();
            switch (name)
            {
                case "escape": return KeyCode.Escape;
                case "space": return KeyCode.Space;
                case "return": case "enter": return KeyCode.Return;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left ctrl": return KeyCode.LeftControl;
                case "left shift": return KeyCode.LeftShift;
                case "tab": return KeyCode.Tab;
            }
            if (name.Length == 1 && name[0] >= 'a' && name[0] <= 'z') return (KeyCode)name[0];
            if (name.Length == 1 && name[0] >= '0' && name[0] <= '9') return (KeyCode)name[0];
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        // ---- fed by the player or a test ----
        public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
        public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
        public static void SetMousePosition(Vector3 position) { mouse = position; }
        public static void SetScroll(Vector2 delta) { scroll = delta; }
        /// <summary>Overrides an axis until it is set to null.</summary>
        public static void SetAxis(string name, float? value) { if (value.HasValue) axes[name] = value.Value; else axes.Remove(name); }
        public static void SetInputString(string text) { inputString = text ?? ""; }

        internal static void BeginFrame() { }
        internal static void EndFrame()
        {
            heldLastFrame.Clear();
            foreach (var k in held) heldLastFrame.Add(k);
            mouseLastFrame = mouse;
            scroll = Vector2.zero;
            inputString = "";
        }
        internal static void Reset()
        {
            held.Clear(); heldLastFrame.Clear(); axes.Clear();
            mouse = mouseLastFrame = Vector3.zero; scroll = Vector2.zero; inputString = "";
        }
    }
}
