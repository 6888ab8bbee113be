// Stand-in for DOTween's Sequence: tweens and callbacks placed on a timeline, played by the sequence itself.
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Item { public float at; public Tween tween; public TweenCallback callback; }

        readonly List<Item> items = new List<Item>();
        List<Item> sorted;
        float lastInsert, lastPosition = -1;

        internal Sequence() { ease = Ease.Linear; }

        bool CanAdd(Tween t) => active && !locked && (t == null || (t != this && t.active && t.parent == null));

        internal void Insert(float at, Tween t)
        {
            if (t == null || !CanAdd(t)) return;
            at += t.delay;
            lastInsert = at;
            t.parent = this;
            t.locked = true;
            t.autoKill = false;
            t.delay = 0;
            float end = at + t.duration * t.Loops;
            if (end > duration) duration = end;
            items.Add(new Item { at = at, tween = t });
        }

        internal void InsertCallback(float at, TweenCallback callback)
        {
            if (callback == null || !CanAdd(null)) return;
            lastInsert = at;
            if (at > duration) duration = at;
            items.Add(new Item { at = at, callback = callback });
        }

        internal void AppendInterval(float interval)
        {
            if (!CanAdd(null)) return;
            lastInsert = duration;
            duration += interval;
        }

        internal float End => duration;
        internal float LastInsert => lastInsert;

        internal override void Startup() { sorted = items.OrderBy(i => i.at).ToList(); }

        internal override void Render(float position)
        {
            if (ease != Ease.Linear && duration > 0) position = EaseCurve.Evaluate(ease, position / duration) * duration;
            foreach (var item in sorted)
            {
                if (item.callback != null)
                {
                    if (lastPosition < item.at && item.at <= position) Call(item.callback);
                }
                else if (position >= item.at)
                    item.tween.Goto(position - item.at);
                if (!active) return;
            }
            lastPosition = position;
        }

        // A new loop starts over: the nested tweens go back to their start, last first.
        internal override void NextLoop()
        {
            // Every loop plays forward from the start whatever loopType is set, unlike DOTween,
            // which plays a Yoyo sequence backward on alternate loops.
            for (int i = sorted.Count - 1; i >= 0; i--) sorted[i].tween?.Rewind();
            lastPosition = -1;
        }

        internal override void Rewind()
        {
            if (started) NextLoop();
            base.Rewind();
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (var item in items) item.tween?.DoKill();
        }
    }
}
