// Stand-in for DOTween's DOTween class: creates sequences and generic tweens; the manager runs them on the frame loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new Tweener(null, duration, () => { float s = getter(); return p => setter(s + (endValue - s) * p); });

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new Tweener(null, duration, () => { int s = getter(); return p => setter((int)Math.Round(s + (endValue - s) * p)); });
    }

    // Every root tween, updated once a frame by the engine's loop; a tween starts on the frame after its creation.
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            PlayerLoop.Update += Update;
            PlayerLoop.Reset += Reset;
        }

        internal static void Add(Tween t) => tweens.Add(t);

        internal static IEnumerable<Tween> Roots => tweens.ToArray();

        static void Update()
        {
            foreach (var t in tweens.ToArray())
                if (t.active && t.parent == null)
                    t.Update(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        static void Reset()
        {
            foreach (var t in tweens.ToArray()) t.DoKill();
            tweens.Clear();
        }
    }
}
