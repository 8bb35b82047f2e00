// Stand-in for DOTween Pro's DOTweenAnimation: a tween set up on a component that DOPlayForward/DOPlayBackwards move between its start and end values over `duration` seconds of game time.
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum DOTweenAnimationType { None, Move, LocalMove, Rotate, Scale, Color, Fade, UIWidthHeight }

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InExpo, OutExpo, InOutExpo, InBack, OutBack, InOutBack
    }

    /// <summary>
    /// The start value is read from the target when the tween is made (at Awake, or at the first play if that comes
    /// earlier); the end value is read as the tween runs: endValueV3 (Move: a RectTransform's anchoredPosition, else the
    /// position; LocalMove; Rotate as Euler angles; Scale), endValueFloat (Fade: a CanvasGroup's alpha, else the
    /// Graphic's), endValueColor (Color) or endValueV2 (UIWidthHeight: sizeDelta); isRelative adds it to the start.
    /// With isFrom the tween runs from the end value to the start, and the target takes the end value when the tween
    /// is made. The tween is kept after it ends, so it can be played either way again; changing duration changes the
    /// speed of a running play. It runs while its object is active, also when the component is disabled.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType = DOTweenAnimationType.Move;
        /// <summary>What is moved; this object's transform when not set.</summary>
        public Component target;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public bool isFrom;
        public bool isRelative;
        /// <summary>Play forward at Start.</summary>
        public bool autoPlay;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public Color endValueColor = Color.white;
        public UnityEvent onComplete = new UnityEvent();
        public UnityEvent onRewind = new UnityEvent();

        bool made;
        Vector3 startV3;
        Color startColor = Color.white;
        float position;   // 0 at the start value, 1 at the end value
        int direction;    // 1 playing forward, -1 backwards, 0 still
        Coroutine running;

        void Awake() { Make(); Resume(); }
        void Start() { if (autoPlay) DOPlayForward(); }
        void OnEnable() { Resume(); }

        public void DOPlayForward() { Play(1); }
        public void DOPlayBackwards() { Play(-1); }

        void Play(int dir)
        {
            Make();
            if (dir > 0 ? position >= 1 : position <= 0) { direction = 0; return; }
            direction = dir;
            Resume();
        }

        void Resume()
        {
            if (direction == 0 || !made || !gameObject.activeInHierarchy) return;
            if (running != null) StopCoroutine(running);
            running = StartCoroutine(Run());
        }

        IEnumerator Run()
        {
            while (direction != 0)
            {
                yield return null;
                position = Mathf.Clamp01(position + direction * (duration > 0 ? Time.deltaTime / duration : 1f));
                Apply(Evaluate(easeType, position));
                if (direction > 0 && position >= 1) { direction = 0; onComplete.Invoke(); }
                else if (direction < 0 && position <= 0) { direction = 0; onRewind.Invoke(); }
            }
            running = null;
        }

        /// <summary>Makes the tween: reads the start value from the target (and with isFrom puts the target at the end value).</summary>
        void Make()
        {
            if (made) return;
            made = true;
            if (target == null) target = transform;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    var rt = target.transform as RectTransform;
                    startV3 = rt != null ? (Vector3)rt.anchoredPosition : target.transform.position;
                    break;
                case DOTweenAnimationType.LocalMove: startV3 = target.transform.localPosition; break;
                case DOTweenAnimationType.Rotate: startV3 = target.transform.eulerAngles; break;
                case DOTweenAnimationType.Scale: startV3 = target.transform.localScale; break;
                case DOTweenAnimationType.UIWidthHeight:
                    var box = target.transform as RectTransform;
                    startV3 = box != null ? (Vector3)box.sizeDelta : Vector3.zero;
                    break;
                case DOTweenAnimationType.Fade: startV3 = new Vector3(Alpha(), 0, 0); break;
                case DOTweenAnimationType.Color: startColor = GraphicOf() != null ? GraphicOf().color : Color.white; break;
            }
            if (isFrom) Apply(0);
        }

        /// <summary>The target at a point of the tween: 0 is where it starts, 1 where it ends (the end fields are read each time).</summary>
        void Apply(float t)
        {
            if (target == null) return;
            Vector3 end = animationType == DOTweenAnimationType.UIWidthHeight ? (Vector3)endValueV2
                : animationType == DOTweenAnimationType.Fade ? new Vector3(endValueFloat, 0, 0) : endValueV3;
            Color endColor = endValueColor;
            if (isRelative) { end += startV3; endColor += startColor; }
            var v = isFrom ? Vector3.LerpUnclamped(end, startV3, t) : Vector3.LerpUnclamped(startV3, end, t);
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    var rt = target.transform as RectTransform;
                    if (rt != null) rt.anchoredPosition = v; else target.transform.position = v;
                    break;
                case DOTweenAnimationType.LocalMove: target.transform.localPosition = v; break;
                case DOTweenAnimationType.Rotate: target.transform.eulerAngles = v; break;
                case DOTweenAnimationType.Scale: target.transform.localScale = v; break;
                case DOTweenAnimationType.UIWidthHeight:
                    var box = target.transform as RectTransform;
                    if (box != null) box.sizeDelta = v;
                    break;
                case DOTweenAnimationType.Fade: SetAlpha(v.x); break;
                case DOTweenAnimationType.Color:
                    if (GraphicOf() != null) GraphicOf().color = isFrom ? Color.LerpUnclamped(endColor, startColor, t) : Color.LerpUnclamped(startColor, endColor, t);
                    break;
            }
        }

        CanvasGroup GroupOf() { return target as CanvasGroup ?? target.GetComponent<CanvasGroup>(); }
        Graphic GraphicOf() { return target as Graphic ?? target.GetComponent<Graphic>(); }

        float Alpha()
        {
            var g = GroupOf();
            if (g != null) return g.alpha;
            var gr = GraphicOf();
            return gr != null ? gr.color.a : 1f;
        }

        void SetAlpha(float a)
        {
            var g = GroupOf();
            if (g != null) { g.alpha = a; return; }
            var gr = GraphicOf();
            if (gr != null) { var c = gr.color; c.a = a; gr.color = c; }
        }

        /// <summary>Robert Penner's easing curves: 0 at t = 0, 1 at t = 1.</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
                case Ease.InQuad: return Power(t, 2, 0);
                case Ease.OutQuad: case Ease.Unset: return Power(t, 2, 1);
                case Ease.InOutQuad: return Power(t, 2, 2);
                case Ease.InCubic: return Power(t, 3, 0);
                case Ease.OutCubic: return Power(t, 3, 1);
                case Ease.InOutCubic: return Power(t, 3, 2);
                case Ease.InQuart: return Power(t, 4, 0);
                case Ease.OutQuart: return Power(t, 4, 1);
                case Ease.InOutQuart: return Power(t, 4, 2);
                case Ease.InExpo: return t <= 0 ? 0 : Mathf.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
                case Ease.InOutExpo: return t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f ? Mathf.Pow(2, 20 * t - 10) / 2 : (2 - Mathf.Pow(2, -20 * t + 10)) / 2;
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1 + c3 * Mathf.Pow(t - 1, 3) + c1 * Mathf.Pow(t - 1, 2);
                case Ease.InOutBack:
                    return t < 0.5f
                        ? Mathf.Pow(2 * t, 2) * ((c2 + 1) * 2 * t - c2) / 2
                        : (Mathf.Pow(2 * t - 2, 2) * ((c2 + 1) * (t * 2 - 2) + c2) + 2) / 2;
            }
            return t;
        }

        // kind 0: in, 1: out, 2: in-out.
        static float Power(float t, int p, int kind)
        {
            if (kind == 0) return Mathf.Pow(t, p);
            if (kind == 1) return 1 - Mathf.Pow(1 - t, p);
            return t < 0.5f ? Mathf.Pow(2, p - 1) * Mathf.Pow(t, p) : 1 - Mathf.Pow(-2 * t + 2, p) / 2;
        }
    }
}
