// Stand-in for DOTween's ShortcutExtensions and DOTweenModuleUI: the shortcut tweens the game calls on its objects.
using System;
using DG.Tweening.Plugins;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float p) => a + (b - a) * p;
        static Vector3 Lerp(Vector3 a, Vector3 b, float p) => new Vector3(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.z, b.z, p));
        static Vector2 Lerp(Vector2 a, Vector2 b, float p) => new Vector2(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p));

        static Tweener Make<T>(object target, float duration, Func<T> get, Action<T> set, Func<T, T, float, T> lerp, Func<T, T> end) =>
            new Tweener(target, duration, () => { T s = get(); T e = end(s); return p => set(lerp(s, e, p)); });

        // Transform

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Make(target, duration, () => target.localScale, v => target.localScale = v, Lerp, s => endValue);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            Make(target, duration, () => target.position, v => target.position = v, Lerp, s => endValue);

        /// <summary>
        /// The end value keeps the start's x and z, and each frame writes the whole position, so x
        /// and z stay held at their start values for the whole tween. DOTween's DOMoveY changes
        /// only y and leaves the other axes free for other code to move. DOLocalMoveX,
        /// DOLocalMoveY, DOAnchorPosX and DOAnchorPosY below behave the same way here.
        /// </summary>
        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            Make(target, duration, () => target.position, v => target.position = v, Lerp, s => new Vector3(s.x, endValue, s.z));

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            Make(target, duration, () => target.localPosition, v => target.localPosition = v, Lerp, s => endValue);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            Make(target, duration, () => target.localPosition, v => target.localPosition = v, Lerp, s => new Vector3(endValue, s.y, s.z));

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            Make(target, duration, () => target.localPosition, v => target.localPosition = v, Lerp, s => new Vector3(s.x, endValue, s.z));

        // Rotations go through Euler angles: Fast takes the short way on each axis, FastBeyond360 turns the whole
        // difference, the Add modes turn by endValue.
        static Func<Vector3, Vector3> RotationEnd(Vector3 endValue, RotateMode mode) => s =>
        {
            // WorldAxisAdd is handled exactly like LocalAxisAdd here, by adding to the Euler
            // angles. DOTween instead turns around the world axes for WorldAxisAdd.
            if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd) return new Vector3(s.x + endValue.x, s.y + endValue.y, s.z + endValue.z);
            if (mode == RotateMode.FastBeyond360) return endValue;
            return new Vector3(s.x + Short(endValue.x - s.x), s.y + Short(endValue.y - s.y), s.z + Short(endValue.z - s.z));
        };

        static float Short(float d)
        {
            d %= 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Make(target, duration, () => target.eulerAngles, v => target.eulerAngles = v, Lerp, RotationEnd(endValue, mode));

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Make(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, Lerp, RotationEnd(endValue, mode));

        // Turns by byValue, adding only its own change each frame so that other rotations blend with it.
        public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast) =>
            new Tweener(target, duration, () =>
            {
                Vector3 done = new Vector3(0, 0, 0);
                return p =>
                {
                    Vector3 now = Lerp(new Vector3(0, 0, 0), byValue, p), e = target.localEulerAngles;
                    target.localEulerAngles = new Vector3(e.x + now.x - done.x, e.y + now.y - done.y, e.z + now.z - done.z);
                    done = now;
                };
            });

        // Moves the position along the waypoints, from where it stands, at an even speed (segments are straight).
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10) =>
            new Tweener(target, duration, () =>
            {
                // pathType, pathMode and resolution are never read, so CatmullRom gives the same
                // straight path here. DOTween would curve through the waypoints.
                var points = new Vector3[path.Length + 1];
                points[0] = target.position;
                Array.Copy(path, 0, points, 1, path.Length);
                var lengths = new float[points.Length];
                for (int i = 1; i < points.Length; i++)
                {
                    Vector3 a = points[i - 1], b = points[i];
                    lengths[i] = lengths[i - 1] + (float)Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y) + (b.z - a.z) * (b.z - a.z));
                }
                float total = lengths[lengths.Length - 1];
                return p =>
                {
                    float d = Math.Clamp(p, 0f, 1f) * total;
                    int i = 1;
                    while (i < points.Length - 1 && lengths[i] < d) i++;
                    if (points.Length == 1) return;
                    float seg = lengths[i] - lengths[i - 1];
                    target.position = Lerp(points[i - 1], points[i], seg > 0 ? (d - lengths[i - 1]) / seg : 1);
                };
            });

        // Shakes: a steady wobble of `vibrato` swings a second around the start, back at the start when done.
        static Vector3 Wobble(float p, float duration, float strength, int vibrato, bool fadeOut)
        {
            if (p >= 1) return new Vector3(0, 0, 0);
            double a = p * duration * vibrato * 2 * Math.PI;
            float s = strength * (fadeOut ? 1 - p : 1);
            return new Vector3(s * (float)Math.Cos(a * 1.3), s * (float)Math.Sin(a), s * (float)Math.Sin(a * 0.7));
        }

        /// <summary>
        /// randomness and snapping are ignored, here and in DOShakeRotation, so every shake follows
        /// the same fixed pattern. DOTween picks random shake directions.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            new Tweener(target, duration, () =>
            {
                Vector3 s = target.localPosition;
                return p =>
                {
                    Vector3 w = Wobble(p, duration, strength, vibrato, fadeOut);
                    target.localPosition = new Vector3(s.x + w.x, s.y + w.y, s.z + w.z);
                };
            }).SetEase(Ease.Linear);

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10,
            float randomness = 90, bool fadeOut = true) =>
            new Tweener(target, duration, () =>
            {
                Vector3 s = target.localEulerAngles;
                return p =>
                {
                    Vector3 w = Wobble(p, duration, strength, vibrato, fadeOut);
                    target.localEulerAngles = new Vector3(s.x + w.x, s.y + w.y, s.z + w.z);
                };
            }).SetEase(Ease.Linear);

        // Kills the running (not nested) tweens of that target; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenManager.Roots)
                if (t.active && t.parent == null && ReferenceEquals(t.target, target)) { t.Kill(complete); n++; }
            return n;
        }

        // RectTransform

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            Make(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = v, Lerp, s => endValue);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            Make(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = v, Lerp, s => new Vector2(endValue, s.y));

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            Make(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = v, Lerp, s => new Vector2(s.x, endValue));

        // UI

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            new Tweener(target, duration, () =>
            {
                float s = target.color.a;
                return p => { Color c = target.color; c.a = Lerp(s, endValue, p); target.color = c; };
            });

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Make(target, duration, () => target.alpha, v => target.alpha = v, Lerp, s => endValue);

        // Types endValue over the text, as DOText does.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null) =>
            new Tweener(target, duration, () =>
            {
                string s = target.text;
                return p => target.text = StringPlugin.Evaluate(s, endValue, p, richTextEnabled);
            });
    }
}
