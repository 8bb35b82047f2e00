// Stand-in for Unity's uGUI (UnityEngine.UI) display parts: canvas, graphics, text and images keep their state,
// layout components keep their settings; horizontal and vertical layout groups place their children, no other layout maths.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
        public bool overrideSorting;
        public bool pixelPerfect;
        public Camera worldCamera;
        public float planeDistance = 100;
        public float scaleFactor = 1;
        public int sortingLayerID;
        public string sortingLayerName;
        public bool isRootCanvas { get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; } }
        public Canvas rootCanvas { get { var c = this; foreach (var p in GetComponentsInParent<Canvas>(true)) c = p; return c; } }
        /// <summary>
        /// Does nothing here, while Unity brings layout and graphics of every canvas up to date at
        /// once.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public sealed class CanvasRenderer : Component
    {
        float alpha = 1; Color color = Color.white;
        public bool cull { get; set; }
        public void SetAlpha(float a) { alpha = a; }
        public float GetAlpha() { return alpha; }
        public void SetColor(Color c) { color = c; }
        public Color GetColor() { return color; }
        public void Clear() { }
    }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        public int advance;
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize { get; set; } = 14;
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname) { fontSize = size }; }

        /// <summary>No glyphs headless: a wide (CJK) character is a full size wide, any other half.</summary>
        internal static int Advance(char c, int size) { return c >= '\u2E80' ? size : (size + 1) / 2; }
        public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }
        /// <summary>
        /// Always succeeds with an estimated advance, while Unity returns false for a character not
        /// yet requested into the font texture.
        /// </summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
        {
            if (size == 0) size = fontSize;
            info = new CharacterInfo { index = ch, size = size, style = style, advance = Advance(ch, size) };
            return true;
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Ignores the camera and treats the screen point as a world point, as Unity does only
            // with a null camera; it always returns true, where Unity returns false when the ray
            // misses the rect's plane.
            var p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
            localPoint = new Vector2(p.x, p.y);
            return true;
        }
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // Gives the screen point itself at z 0, ignoring the rect's plane and the camera, and
            // always returns true.
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, 0);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local);
            return rect.rect.Contains(local);
        }
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }
}

namespace UnityEngine.UI
{
    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    public interface ICanvasElement { }
    public interface ILayoutElement { }
    public interface ILayoutController { }
    public interface IMaskable { }
    public interface IClippable { }
    public interface IMeshModifier { }

    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        [SerializeField] protected Material m_Material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public virtual Material materialForRendering { get { return material; } }
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public CanvasRenderer canvasRenderer { get { var r = GetComponent<CanvasRenderer>(); return r != null ? r : gameObject.AddComponent<CanvasRenderer>(); } }
        /// <summary>
        /// Sibling index here, not Unity's draw depth within the canvas, which counts across the
        /// whole hierarchy.
        /// </summary>
        public int depth { get { return transform.GetSiblingIndex(); } }

        public virtual void SetAllDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
        public virtual void Rebuild(CanvasUpdate update) { }
        /// <summary>
        /// Sets the colour at once and ignores duration and alpha flag, while Unity tweens the
        /// CanvasRenderer's colour over time and leaves color as it was.
        /// </summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { m_Color = targetColor; }
        /// <summary>
        /// Sets the alpha at once, while Unity fades it over the duration.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) { return isActiveAndEnabled && raycastTarget; }
    }
    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }

    public abstract class MaskableGraphic : Graphic, IMaskable, IClippable
    {
        public bool maskable { get; set; } = true;
    }

    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] protected string m_Text = string.Empty;
        /// <summary>The built-in Arial, the font the editor gives every Text it makes (so every Text of a view has it).</summary>
        static readonly Font Arial = new Font("Arial");
        [SerializeField] Font m_Font = Arial;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] TextAnchor m_Alignment;
        [SerializeField] bool m_RichText = true;
        [SerializeField] FontStyle m_FontStyle;
        [SerializeField] float m_LineSpacing = 1;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow;
        [SerializeField] VerticalWrapMode m_VerticalOverflow;
        [SerializeField] bool m_BestFit;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public bool alignByGeometry { get; set; }

        /// <summary>A plain estimate: the longest line's character advances wide, a line a row.</summary>
        public virtual float preferredWidth { get { return PlainLines().Select(l => l.Sum(c => Font.Advance(c, fontSize))).DefaultIfEmpty(0).Max(); } }
        public virtual float preferredHeight { get { return Mathf.Max(1, PlainLines().Length) * fontSize * lineSpacing * 1.2f; } }
        public float minWidth { get { return 0; } }
        public float minHeight { get { return 0; } }
        public float flexibleWidth { get { return -1; } }
        public float flexibleHeight { get { return -1; } }
        /// <summary>
        /// Strips anything between angle brackets even when rich text is off and breaks lines only
        /// at newlines, so heights ignore the wrapping to the rect's width that Unity applies.
        /// </summary>
        string[] PlainLines() { return System.Text.RegularExpressions.Regex.Replace(text ?? "", "<[^>]+>", "").Split('\n'); }
        public TextGenerator cachedTextGenerator { get { return new TextGenerator(text); } }
        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings { font = font, fontSize = fontSize, fontStyle = fontStyle, richText = supportRichText, lineSpacing = lineSpacing, generationExtents = extents, textAnchor = alignment, horizontalOverflow = horizontalOverflow, verticalOverflow = verticalOverflow, scaleFactor = 1 };
        }
        public TextGenerator cachedTextGeneratorForLayout { get { return cachedTextGenerator; } }
        public float pixelsPerUnit { get { return 1; } }
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public bool richText;
        public float lineSpacing;
        public Vector2 generationExtents;
        public TextAnchor textAnchor;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public float scaleFactor;
    }

    public class TextGenerator
    {
        readonly string text;
        public TextGenerator() { text = ""; }
        internal TextGenerator(string text) { this.text = text ?? ""; }
        /// <summary>
        /// Counts newline-separated lines of the text, while Unity's generator counts laid-out
        /// lines, wrapping included, and only once it has been populated.
        /// </summary>
        public int lineCount { get { return text.Split('\n').Length; } }
        public int characterCount { get { return text.Length; } }
        public int characterCountVisible { get { return text.Length; } }
        /// <summary>The widest line, each character its font advance.</summary>
        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            return (str ?? "").Split('\n').Select(l => l.Sum(c => Font.Advance(c, settings.fontSize))).DefaultIfEmpty(0).Max();
        }
        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            return (str ?? "").Split('\n').Length * settings.fontSize * settings.lineSpacing * 1.2f;
        }
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public enum OriginHorizontal { Left, Right }
        public enum OriginVertical { Bottom, Top }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type;
        [SerializeField] float m_FillAmount = 1;
        [SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] int m_FillOrigin;
        [SerializeField] bool m_PreserveAspect;
        [SerializeField] bool m_FillClockwise = true;
        Sprite m_OverrideSprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return m_OverrideSprite ?? m_Sprite; } set { m_OverrideSprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; } }
        public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; } }
        public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; } }
        public bool fillCenter { get; set; } = true;
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
        public float alphaHitTestMinimumThreshold { get; set; }
        public override Texture mainTexture { get { return overrideSprite == null ? null : overrideSprite.texture; } }
        public float preferredWidth { get { return overrideSprite == null ? 0 : overrideSprite.rect.width; } }
        public float preferredHeight { get { return overrideSprite == null ? 0 : overrideSprite.rect.height; } }
        /// <summary>
        /// Copies the sprite's pixel size into sizeDelta alone, while Unity also divides it by the
        /// image's pixels per unit and sets anchorMax to anchorMin.
        /// </summary>
        public override void SetNativeSize()
        {
            if (overrideSprite != null) rectTransform.sizeDelta = new Vector2(overrideSprite.rect.width, overrideSprite.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0, 0, 1, 1);
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
        public override Texture mainTexture { get { return m_Texture; } }
        /// <summary>
        /// Uses the whole texture's size and leaves anchors alone, while Unity scales the size by
        /// uvRect and sets anchorMax to anchorMin.
        /// </summary>
        public override void SetNativeSize() { if (m_Texture != null) rectTransform.sizeDelta = new Vector2(m_Texture.width, m_Texture.height); }
    }

    /// <summary>
    /// Clips nothing here, since GraphicRaycaster below still finds graphics outside a mask's rect,
    /// which Unity's masks filter out.
    /// </summary>
    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic = true;
    }
    public class RectMask2D : UIBehaviour { }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
    }
    public class Shadow : BaseMeshEffect
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance = new Vector2(1, -1);
        public bool useGraphicAlpha = true;
    }
    public class Outline : Shadow { }
    public class PositionAsUV1 : BaseMeshEffect { }

    /// <summary>
    /// Only holds settings: the stub sets no canvas scale from them, while Unity's scaler drives
    /// the root canvas's scale factor from the screen size.
    /// </summary>
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public ScreenMatchMode screenMatchMode;
        public float matchWidthOrHeight;
        public float scaleFactor = 1;
    }

    /// <summary>Finds the raycast-target graphics of its canvas under a screen point, from their rects (the root
    /// canvas covers the screen), the one drawn last first.</summary>
    public class GraphicRaycaster : BaseRaycaster
    {
        /// <summary>
        /// Not read here, so graphics facing away are hit too, which Unity skips while this is
        /// true.
        /// </summary>
        public bool ignoreReversedGraphics = true;
        /// <summary>
        /// Always null here, while Unity gives the canvas's world camera for a canvas that is not a
        /// screen overlay.
        /// </summary>
        public override Camera eventCamera { get { return null; } }
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isActiveAndEnabled) return;
            var root = canvas.rootCanvas.transform;
            var offset = new Vector3(Screen.width / 2f, Screen.height / 2f, 0) - root.position;
            var found = new List<RaycastResult>();
            var places = new Dictionary<Transform, Place>();
            int index = 0;
            foreach (var g in GetComponentsInChildren<Graphic>())
            {
                index++;
                if (!g.isActiveAndEnabled || !g.raycastTarget) continue;
                var r = g.rectTransform.rect;
                var w = WorldPlace(g.transform, places);
                Vector3 c0 = w.ToWorld(new Vector3(r.xMin, r.yMin, 0)), c2 = w.ToWorld(new Vector3(r.xMax, r.yMax, 0));
                var p = eventData.position;
                float x0 = c0.x + offset.x, y0 = c0.y + offset.y, x1 = c2.x + offset.x, y1 = c2.y + offset.y;
                // For a rotated graphic this tests only the box spanned by two opposite corners,
                // not the rect itself as Unity does.
                if (p.x < Mathf.Min(x0, x1) || p.x > Mathf.Max(x0, x1) || p.y < Mathf.Min(y0, y1) || p.y > Mathf.Max(y0, y1) || !BlocksRaycasts(g.transform)) continue;
                // index here is the graphic's place among the canvas's graphics and depth stays 0,
                // while Unity sets index to the result's place in the list and depth to the
                // graphic's draw depth.
                found.Add(new RaycastResult { gameObject = g.gameObject, module = this, index = index, sortingOrder = canvas.rootCanvas.sortingOrder, screenPosition = p });
            }
            found.Reverse();
            resultAppendList.AddRange(found);
        }

        /// <summary>A transform's place in the world, each parent's worked out once a raycast (the world corners as
        /// GetWorldCorners gives them, without its matrices).</summary>
        struct Place
        {
            public Vector3 position, scale;
            public Quaternion rotation;
            public Vector3 ToWorld(Vector3 p) { return position + rotation * Vector3.Scale(scale, p); }
        }

        static Place WorldPlace(Transform t, Dictionary<Transform, Place> known)
        {
            if (t == null) return new Place { rotation = Quaternion.identity, scale = Vector3.one };
            Place w;
            if (!known.TryGetValue(t, out w))
            {
                var p = WorldPlace(t.parent, known);
                known[t] = w = new Place { position = p.ToWorld(t.localPosition), rotation = p.rotation * t.localRotation, scale = Vector3.Scale(p.scale, t.localScale) };
            }
            return w;
        }

        static bool BlocksRaycasts(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts) return false;
                if (group != null && group.ignoreParentGroups) return true;
            }
            return true;
        }
    }

    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutController
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment;
        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }
        public virtual float preferredWidth { get { return 0; } }
        public virtual float preferredHeight { get { return 0; } }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
        protected RectTransform rectTransform { get { return transform as RectTransform; } }
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildForceExpandWidth = true;
        [SerializeField] protected bool m_ChildForceExpandHeight = true;
        [SerializeField] protected bool m_ChildControlWidth = true;
        [SerializeField] protected bool m_ChildControlHeight = true;
        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }
        public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }
        public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; } }
        public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; } }

        /// <summary>The enabled groups, whose children the player places each frame.</summary>
        internal static readonly HashSet<HorizontalOrVerticalLayoutGroup> enabledGroups = new HashSet<HorizontalOrVerticalLayoutGroup>();
        protected override void OnEnable() { enabledGroups.Add(this); }
        protected override void OnDisable() { enabledGroups.Remove(this); }

        /// <summary>Places the active children from the padding's top-left corner, spacing apart along the group's
        /// axis, each at its size (a LayoutElement's preferred size where the group controls that size); no expanding,
        /// alignment or fitting.</summary>
        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            float pos = axis == 0 ? padding.left : padding.top;
            bool along = isVertical == (axis == 1);
            foreach (var t in transform.children)
            {
                var child = t as RectTransform;
                var element = t.GetComponent<LayoutElement>();
                if (child == null || !t.gameObject.activeInHierarchy || element != null && element.enabled && element.ignoreLayout) continue;
                var size = child.sizeDelta;
                // Only a LayoutElement's preferred size counts here, while Unity also takes
                // preferred sizes from a child's other layout elements, such as a Text or Image,
                // and uses min and flexible sizes.
                float preferred = element == null ? -1 : axis == 0 ? element.preferredWidth : element.preferredHeight;
                if ((axis == 0 ? childControlWidth : childControlHeight) && preferred >= 0) size[axis] = preferred;
                child.anchorMin = child.anchorMax = new Vector2(0, 1);
                child.sizeDelta = size;
                var place = child.anchoredPosition;
                place[axis] = axis == 0 ? pos + size.x * child.pivot.x : -pos - size.y * (1 - child.pivot.y);
                child.anchoredPosition = place;
                if (along) pos += size[axis] + spacing;
            }
        }
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, false); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, false); }
    }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, true); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, true); }
    }
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        [SerializeField] Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] Vector2 m_Spacing = Vector2.zero;
        [SerializeField] Constraint m_Constraint;
        [SerializeField] int m_ConstraintCount = 2;
        [SerializeField] Corner m_StartCorner;
        [SerializeField] Axis m_StartAxis;
        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = value; } }
        public Corner startCorner { get { return m_StartCorner; } set { m_StartCorner = value; } }
        public Axis startAxis { get { return m_StartAxis; } set { m_StartAxis = value; } }
    }

    public class ContentSizeFitter : UIBehaviour, ILayoutController
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        [SerializeField] FitMode m_HorizontalFit;
        [SerializeField] FitMode m_VerticalFit;
        public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }
        public void SetLayoutHorizontal() { }
        public void SetLayoutVertical() { }
    }

    public class AspectRatioFitter : UIBehaviour, ILayoutController
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }
        public AspectMode aspectMode { get; set; }
        public float aspectRatio { get; set; } = 1;
    }

    public class LayoutElement : UIBehaviour, ILayoutElement
    {
        [SerializeField] bool m_IgnoreLayout;
        [SerializeField] float m_MinWidth = -1, m_MinHeight = -1, m_PreferredWidth = -1, m_PreferredHeight = -1, m_FlexibleWidth = -1, m_FlexibleHeight = -1;
        public bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
        public float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
        public float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
        public float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }
        public float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; } }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing, so even horizontal and vertical groups do not move their children at this
        /// call as they would in Unity.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }

    public static class LayoutUtility
    {
        /// <summary>
        /// Only a Text is measured here, and any other rect gives its current width, while Unity
        /// asks every layout element on the object and gives 0 when there is none.
        /// </summary>
        public static float GetPreferredWidth(RectTransform rect) { var t = rect.GetComponent<Text>(); return t != null ? t.preferredWidth : rect.rect.width; }
        public static float GetPreferredHeight(RectTransform rect) { var t = rect.GetComponent<Text>(); return t != null ? t.preferredHeight : rect.rect.height; }
        public static float GetMinWidth(RectTransform rect) { return 0; }
        public static float GetMinHeight(RectTransform rect) { return 0; }
        public static float GetFlexibleWidth(RectTransform rect) { return 0; }
        public static float GetFlexibleHeight(RectTransform rect) { return 0; }
    }
}
