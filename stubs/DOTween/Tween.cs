// Stand-in for DOTween's Tween: the base of Tweener and Sequence, played forward by the engine's frame loop.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool isIndependentUpdate, autoKill = true;
        internal TweenCallback onComplete;
        internal Sequence parent;              // the sequence that controls this tween, if nested
        internal bool active = true, locked, started, complete;
        internal int completedLoops;
        float elapsed;                          // root tweens: time of the frame loop since the first update

        internal Tween() { TweenManager.Add(this); }

        internal int Loops => parent != null && loops < 0 ? 1 : loops;

        // Unity objects compare equal to null once destroyed (DOTween's safe mode kills their tweens quietly).
        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        internal abstract void Startup();
        internal abstract void Render(float position);   // position inside the current loop, 0..duration
        internal virtual void NextLoop() { }
        internal virtual void Rewind() { completedLoops = 0; complete = false; }

        // A frame of a root tween.
        internal void Update(float dt)
        {
            locked = true;
            if (TargetDestroyed) { DoKill(); return; }
            elapsed += dt;
            Goto(elapsed);
            if (complete && autoKill) DoKill();
        }

        // Plays forward up to `to` seconds after the tween's start (delay included).
        internal void Goto(float to)
        {
            if (!active || complete || to < delay) return;
            if (!started) { started = locked = true; Startup(); }
            float t = to - delay;
            int l = Loops;
            while (active)
            {
                if (duration <= 0 ? l < 0 : t < (completedLoops + 1) * duration)
                {
                    Render(duration <= 0 ? 0 : t - completedLoops * duration);
                    return;
                }
                Render(duration);
                if (!active) return;
                completedLoops++;
                if (l >= 0 && completedLoops >= l)
                {
                    complete = true;
                    Call(onComplete);
                    return;
                }
                NextLoop();
            }
        }

        internal virtual void DoKill() { active = false; }

        // DOTween's safe mode: an error in a callback is reported and the tween goes on.
        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Console.Error.WriteLine("DOTween: an error inside a tween callback was taken care of: " + e); }
        }
    }
}
