// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions: chained settings, sequence building, Kill.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active) t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween =>
            t == null ? t : t.SetLoops(loops, t.loopType);

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || !t.active || t.locked) return t;
            t.loops = loops < -1 ? 0 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active && !t.locked) t.delay = delay;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s?.Insert(s.End, t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s?.Insert(s.LastInsert, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s?.Insert(atPosition, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s?.AppendInterval(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s?.InsertCallback(s.End, callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            s?.InsertCallback(atPosition, callback);
            return s;
        }
    }

    public static class TweenExtensions
    {
        // Nothing happens on a null, killed or nested tween; complete: jumps to the end first (callbacks included).
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.parent != null) return;
            if (complete && t.Loops >= 0) t.Goto(float.MaxValue);
            t.DoKill();
        }
    }
}
