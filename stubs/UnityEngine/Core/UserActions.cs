// Stand-in for the user at the Unity player: finds objects by path, clicks, types, picks, presses keys and moves the
// mouse through the event system and Input, and prints what the screen and the scene show and the notices that appear
// (see DESIGN.md, "The start").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class UserActions
    {
        /// <summary>Game time the player runs after each action, and the most it waits for web requests on top.</summary>
        public const float SettleSeconds = 1f, MaxWaitSeconds = 10f;

        /// <summary>One line of a user's input (see DESIGN.md, "The start"). Returns false for quit; output gets what
        /// the action prints (screen, scene, errors). The player then runs frames until the action has settled.</summary>
        public static bool Execute(string line, out string output)
        {
            output = "";
            line = (line ?? "").Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            var word = line.Split(new[] { ' ' }, 2);
            var rest = word.Length > 1 ? word[1].Trim() : "";
            try
            {
                switch (word[0])
                {
                    case "quit": return false;
                    case "screen": output = Screen(); return true;
                    case "scene": output = Scene(); return true;
                    case "wait": HeadlessPlayer.RunFor(float.Parse(rest, CultureInfo.InvariantCulture)); return true;
                    case "click": Click(Find(rest)); break;
                    case "type":
                        {
                            var target = TargetAndValue(rest, out var text);
                            Type(target, text);
                            break;
                        }
                    case "select":
                        {
                            var target = TargetAndValue(rest, out var index);
                            Select(target, int.Parse(index));
                            break;
                        }
                    case "key":
                        {
                            var key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
                            Input.SetKey(key, true);
                            HeadlessPlayer.Frame();
                            Input.SetKey(key, false);
                            break;
                        }
                    case "mouse":
                        {
                            var xy = rest.Split(' ');
                            Input.SetMousePosition(new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0));
                            HeadlessPlayer.Frame();
                            return true;
                        }
                    case "press": Input.SetMouseButton(int.Parse(rest), true); HeadlessPlayer.Frame(); return true;
                    case "release": Input.SetMouseButton(int.Parse(rest), false); HeadlessPlayer.Frame(); return true;
                    default: output = "unknown action: " + word[0] + "\n"; return true;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
            {
                output = "error: " + e.Message + "\n";
                return true;
            }
            finally
            {
                output += notices.ToString();
                notices.Clear();
            }
            Settle();
            output += notices.ToString();
            notices.Clear();
            return true;
        }

        /// <summary>What the player prints of each snackbar, toast or notice when it appears ("notice: text"), as one shorter
        /// than the settle is gone before the next screen: the text of its Text child, again when that changes.</summary>
        static readonly Dictionary<GameObject, string> noticed = new Dictionary<GameObject, string>();
        static readonly StringBuilder notices = new StringBuilder();
        internal static void ShowNotices()
        {
            foreach (var go in GameObject.AllObjects)
            {
                if (go.name != "Snackbar" && go.name != "Toast" && go.name != "NoticePrefab" || !go.activeInHierarchy) continue;
                var label = go.transform.Find("Text");
                var text = label != null && label.GetComponent<Text>() != null ? label.GetComponent<Text>().text : "";
                string shown;
                if (noticed.TryGetValue(go, out shown) && shown == text) continue;
                noticed[go] = text;
                notices.Append("notice: ").Append(text.Replace("\n", "\\n")).Append('\n');
            }
            foreach (var go in noticed.Keys.Where(g => !g.activeInHierarchy).ToArray()) noticed.Remove(go);
        }

        /// <summary>"target value": the value is the last word for select, the rest after the target for type; a target
        /// with spaces is written in quotes.</summary>
        static GameObject TargetAndValue(string rest, out string value)
        {
            string target;
            if (rest.StartsWith("\""))
            {
                int end = rest.IndexOf('"', 1);
                target = rest.Substring(1, end - 1);
                value = rest.Substring(end + 1).TrimStart();
            }
            else
            {
                int space = rest.IndexOf(' ');
                target = space < 0 ? rest : rest.Substring(0, space);
                value = space < 0 ? "" : rest.Substring(space + 1);
            }
            return Find(target);
        }

        /// <summary>Runs frames for a short stretch of game time, and on while web requests are pending (bounded).</summary>
        public static void Settle()
        {
            HeadlessPlayer.RunFor(SettleSeconds);
            float end = Time.time + MaxWaitSeconds;
            while (HeadlessPlayer.PendingRequests > 0 && Time.time < end) HeadlessPlayer.Frame();
        }

        /// <summary>A path of names from a root, or a name unique among active objects; name[n] is the n-th active sibling of that name.</summary>
        public static GameObject Find(string target)
        {
            var parts = target.Trim().Split('/');
            if (parts.Length == 1)
            {
                int index;
                var name = Part(parts[0], out index);
                var all = SceneManagement.SceneManager.LiveRoots().SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).Where(g => g.name == name).ToList();
                if (index >= 0) return index < all.Count ? all[index] : throw new ArgumentException("no " + target);
                if (all.Count == 1) return all[0];
                throw new ArgumentException(all.Count == 0 ? "no active object named '" + name + "'" : "'" + name + "' is not unique (" + all.Count + " objects); give a path");
            }
            IEnumerable<Transform> level = SceneManagement.SceneManager.LiveRoots().Where(g => g.activeInHierarchy).Select(g => g.transform);
            Transform found = null;
            foreach (var p in parts)
            {
                int index;
                var name = Part(p, out index);
                var matches = level.Where(t => t.name == name && t.gameObject.activeInHierarchy).ToList();
                if (matches.Count == 0) throw new ArgumentException("no active '" + name + "' in " + target);
                found = matches[Math.Max(0, Math.Min(index, matches.Count - 1))];
                if (index >= matches.Count) throw new ArgumentException("no " + p + " in " + target);
                level = found.children;
            }
            return found.gameObject;
        }

        static string Part(string p, out int index)
        {
            var m = Regex.Match(p, @"^(.*)\[(\d+)\]$");
            index = m.Success ? int.Parse(m.Groups[2].Value) : -1;
            return m.Success ? m.Groups[1].Value : p;
        }

        /// <summary>
        /// clickCount is always 1 here, whereas Unity's StandaloneInputModule raises it for a press
        /// that follows soon after a click on the same object, so a double click never shows.
        /// </summary>
        static PointerEventData Pointer(int button)
        {
            return new PointerEventData(EventSystem.current)
            {
                button = (PointerEventData.InputButton)button,
                position = Input.mousePosition,
                pressPosition = Input.mousePosition,
                clickCount = 1,
                clickTime = Time.unscaledTime,
                eligibleForClick = true
            };
        }

        /// <summary>Pointer enter, down, up, click and exit on the object, as the event system sends them for a click.</summary>
        public static void Click(GameObject target, int button = 0)
        {
            var data = Pointer(button);
            data.pointerEnter = target;
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerEnterHandler);
            var down = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            if (down == null) down = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            data.pointerPress = down;
            data.rawPointerPress = target;
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(ExecuteEvents.GetEventHandler<ISelectHandler>(target), data);
            ExecuteEvents.Execute(down, data, ExecuteEvents.pointerUpHandler);
            var click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            if (click != null && click == down) ExecuteEvents.Execute(click, data, ExecuteEvents.pointerClickHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerExitHandler);
        }

        /// <summary>Only the pointer going down (or up) on the object: the halves of a press.</summary>
        public static void PointerDown(GameObject target, int button = 0)
        {
            ExecuteEvents.ExecuteHierarchy(target, Pointer(button), ExecuteEvents.pointerDownHandler);
        }
        public static void PointerUp(GameObject target, int button = 0)
        {
            ExecuteEvents.ExecuteHierarchy(target, Pointer(button), ExecuteEvents.pointerUpHandler);
        }

        public static void Type(GameObject target, string text)
        {
            var field = target.GetComponent<InputField>();
            if (field == null) throw new ArgumentException(target.name + " has no InputField");
            Click(target);
            field.TypeText(text);
        }

        public static void Select(GameObject target, int index)
        {
            var dd = target.GetComponent<Dropdown>();
            if (dd == null) throw new ArgumentException(target.name + " has no Dropdown");
            Click(target);
            dd.Pick(index);
        }

        /// <summary>What the event system does with the mouse each frame, also with a still mouse: the UI under it
        /// (GraphicRaycaster, topmost first), else the 3D object under it (the camera's PhysicsRaycaster), gets enter and
        /// exit, the wheel's scroll, down, drag, up and click.</summary>
        static readonly List<GameObject> hovered = new List<GameObject>();
        /// <summary>
        /// One pressed and one dragged object serve all three buttons, whereas Unity's
        /// StandaloneInputModule keeps separate pointer data for the left, right and middle
        /// buttons.
        /// </summary>
        static GameObject pressed, dragged;
        static Vector2 pressPosition, dragPosition;
        /// <summary>
        /// Unity's StandaloneInputModule sorts the hits of every raycaster together. Here the main
        /// camera's PhysicsRaycaster is asked only when no UI graphic is under the mouse, and only
        /// its first result is used.
        /// </summary>
        internal static void ProcessPointer()
        {
            var probe = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
            var ui = new List<RaycastResult>();
            foreach (var gr in BaseRaycaster.enabledRaycasters.OfType<GraphicRaycaster>().ToArray())
                if (gr.isActiveAndEnabled) gr.Raycast(probe, ui);
            RaycastResult rr = ui.OrderByDescending(r => r.sortingOrder).FirstOrDefault();
            GameObject hit = rr.gameObject;
            EventSystem.pointerOverUI = hit;
            var cam = hit == null ? Camera.main : null;
            if (cam != null)
            {
                var rc = cam.GetComponent<PhysicsRaycaster>();
                if (rc != null && rc.isActiveAndEnabled)
                {
                    var results = new List<RaycastResult>();
                    rc.Raycast(probe, results);
                    if (results.Count > 0) { rr = results[0]; hit = rr.gameObject; }
                }
            }
            var now = new List<GameObject>();
            for (var t = hit == null ? null : hit.transform; t != null; t = t.parent) now.Add(t.gameObject);
            var data = Pointer(0);
            data.pointerCurrentRaycast = rr;
            data.pointerEnter = hit;
            foreach (var go in hovered.Where(g => g != null && !now.Contains(g)).ToArray()) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
            foreach (var go in Enumerable.Reverse(now).Where(g => !hovered.Contains(g)).ToArray()) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
            hovered.Clear();
            hovered.AddRange(now);
            // The wheel scrolls the object under the mouse (StandaloneInputModule: the scroll handler up from it).
            data.scrollDelta = Input.mouseScrollDelta;
            if (hit != null && data.scrollDelta != Vector2.zero) ExecuteEvents.ExecuteHierarchy(hit, data, ExecuteEvents.scrollHandler);
            for (int button = 0; button < 3; button++)
            {
                data = Pointer(button);
                data.pointerCurrentRaycast = rr;
                data.pointerEnter = hit;
                if (Input.GetMouseButtonDown(button) && hit != null)
                {
                    data.pointerPressRaycast = rr;
                    pressPosition = data.position;
                    pressed = ExecuteEvents.ExecuteHierarchy(hit, data, ExecuteEvents.pointerDownHandler);
                    if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
                    // Unity's module also sends initializePotentialDrag on the press, beginDrag
                    // once a move passes the drag threshold, and endDrag and drop on release. Here
                    // the press only remembers the drag handler, and each later move with the
                    // button held sends drag alone, with no threshold.
                    dragged = ExecuteEvents.GetEventHandler<IDragHandler>(hit);
                    dragPosition = data.position;
                }
                else if (Input.GetMouseButton(button) && dragged != null && data.position != dragPosition)
                {
                    // A move with the button held drags what the press went to (its drag handler).
                    dragPosition = data.position;
                    ExecuteEvents.Execute(dragged, data, ExecuteEvents.dragHandler);
                }
                if (Input.GetMouseButtonUp(button) && pressed != null)
                {
                    var p = pressed;
                    pressed = dragged = null;
                    data.pressPosition = pressPosition;
                    ExecuteEvents.Execute(p, data, ExecuteEvents.pointerUpHandler);
                    if (hit != null && ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit) == p) ExecuteEvents.Execute(p, data, ExecuteEvents.pointerClickHandler);
                }
            }
        }
        internal static void Reset() { hovered.Clear(); noticed.Clear(); notices.Clear(); pressed = dragged = null; EventSystem.pointerOverUI = null; }

        public static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (var t = go.transform; t != null; t = t.parent)
            {
                var siblings = (t.parent == null ? SceneManagement.SceneManager.LiveRoots().Select(g => g.transform) : t.parent.children)
                    .Where(s => s.name == t.name && s.gameObject.activeInHierarchy).ToList();
                names.Add(siblings.Count > 1 ? t.name + "[" + siblings.IndexOf(t) + "]" : t.name);
            }
            names.Reverse();
            return string.Join("/", names);
        }

        /// <summary>One line for each active object under a canvas that shows something: path, then what it shows.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var root in SceneManagement.SceneManager.LiveRoots())
                ScreenLines(root.transform, false, sb);
            return sb.ToString();
        }

        static void ScreenLines(Transform t, bool underCanvas, StringBuilder sb)
        {
            var go = t.gameObject;
            if (!go.activeInHierarchy) return;
            var canvas = go.GetComponent<Canvas>();
            if (canvas != null && canvas.enabled) underCanvas = true;
            var group = go.GetComponent<CanvasGroup>();
            if (group != null && group.enabled && group.alpha <= 0) return;
            if (underCanvas)
            {
                var shows = new List<string>();
                var field = go.GetComponent<InputField>();
                var text = go.GetComponent<Text>();
                if (field != null) shows.Add("[" + (field.contentType == InputField.ContentType.Password || field.inputType == InputField.InputType.Password ? new string('*', field.text.Length) : field.text) + "]");
                else if (text != null && text.enabled && !string.IsNullOrEmpty(text.text) && !(t.parent != null && IsFieldLabel(t.parent, text)))
                    shows.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
                var toggle = go.GetComponent<Toggle>();
                if (toggle != null && toggle.enabled) shows.Add(toggle.isOn ? "[x]" : "[ ]");
                var slider = go.GetComponent<Slider>();
                if (slider != null && slider.enabled) shows.Add("<Slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + ">");
                var dd = go.GetComponent<Dropdown>();
                if (dd != null && dd.enabled) shows.Add("<Dropdown " + (dd.options.Count > dd.value ? dd.options[dd.value].text : "") + ">");
                var button = go.GetComponent<Button>();
                if (button != null && button.enabled) shows.Add(button.IsInteractable() ? "<Button>" : "<Button disabled>");
                var image = go.GetComponent<Image>();
                if (image != null && image.enabled && image.sprite != null) shows.Add("(" + image.sprite.name + ")");
                var raw = go.GetComponent<RawImage>();
                if (raw != null && raw.enabled && raw.texture != null) shows.Add("(" + raw.texture.name + " " + raw.texture.width + "x" + raw.texture.height + ")");
                if (shows.Count > 0) sb.Append(PathOf(go)).Append(' ').Append(string.Join(" ", shows)).Append('\n');
            }
            foreach (var c in t.children.ToArray()) ScreenLines(c, underCanvas, sb);
        }

        static bool IsFieldLabel(Transform parent, Text text)
        {
            var f = parent.GetComponent<InputField>();
            return f != null && (f.textComponent == text || f.placeholder == text && !string.IsNullOrEmpty(f.text));
        }

        /// <summary>One line for each active object outside the canvases: path and world position.</summary>
        public static string Scene()
        {
            var sb = new StringBuilder();
            foreach (var root in SceneManagement.SceneManager.LiveRoots()) SceneLines(root.transform, sb);
            return sb.ToString();
        }

        static void SceneLines(Transform t, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy || t.GetComponent<Canvas>() != null || t is RectTransform) return;
            var p = t.position;
            sb.Append(PathOf(t.gameObject)).Append(" (")
              .Append(string.Join(", ", new[] { p.x, p.y, p.z }.Select(v => v.ToString("0.00", CultureInfo.InvariantCulture)))).Append(")\n");
            foreach (var c in t.children.ToArray()) SceneLines(c, sb);
        }
    }
}
