// Stand-in for DOTween's Tweener: moves one value from its start (read when the tween starts) to an end value.
using System;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        readonly Func<Action<float>> setup;     // reads the start value; gives the setter of progress (0 start, 1 end)
        Action<float> apply;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
        }

        internal override void Startup()
        {
            if (TargetDestroyed) return;
            try { apply = setup(); }
            catch (Exception e) { Fail(e); }
        }

        internal override void Render(float position)
        {
            if (apply == null || TargetDestroyed) return;
            float p = duration > 0 ? position / duration : 1;
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1) p = 1 - p;
            float v = EaseCurve.Evaluate(ease, p);
            if (loopType == LoopType.Incremental) v += completedLoops;
            try { apply(v); }
            catch (Exception e) { Fail(e); }
        }

        internal override void Rewind()
        {
            if (started && apply != null && !TargetDestroyed) apply(0);
            base.Rewind();
        }

        // Safe mode: a tween whose setter fails (its target is gone) is dropped.
        void Fail(Exception e)
        {
            Console.Error.WriteLine("DOTween: a tween's target failed and the tween was dropped: " + e.Message);
            apply = null;
            if (parent == null) DoKill();
        }
    }
}
