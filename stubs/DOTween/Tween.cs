// Stand-in for DOTween's tweens (headless .NET build): Tween (a timeline played loops times after
// a delay), Tweener (one value moved from its start to its end) and Sequence (tweens and
// callbacks placed on one timeline, which it plays as a whole).
using System;
using System.Collections.Generic;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object m_target;
        internal object m_id;
        internal float m_duration;
        // -1 plays forever.
        internal int m_loops = 1;
        internal LoopType m_loopType = LoopType.Restart;
        internal Ease m_ease = Ease.OutQuad;
        internal float m_delay;
        internal float m_elapsedDelay;
        internal bool m_isRelative;
        internal bool m_autoKill = true;
        internal bool m_active = true;
        internal bool m_playing = true;
        internal bool m_started;
        internal bool m_complete;
        // The Sequence this tween is nested in; it then plays only as part of it.
        internal Sequence m_parent;
        // Seconds played, loops included, delay excluded.
        internal float m_fullPosition;
        internal TweenCallback m_onStart;
        internal TweenCallback m_onUpdate;
        internal TweenCallback m_onComplete;

        internal float FullDuration
        {
            get { return m_loops == -1 ? float.PositiveInfinity : m_duration * m_loops; }
        }

        internal bool HasId(object id)
        {
            if (m_id == null)
            {
                return false;
            }
            return m_id.Equals(id);
        }

        // Moves the tween to position seconds into its loops and applies it there. False when
        // its target was destroyed (or, for a Sequence, everything in it was lost), so the tween
        // must be dropped.
        internal abstract bool Goto(float position, UpdateMode mode);

        // One frame of a tween that is not nested: the delay first, then the timeline.
        internal void Advance(float deltaTime)
        {
            if (m_elapsedDelay < m_delay)
            {
                m_elapsedDelay += deltaTime;
                if (m_elapsedDelay < m_delay)
                {
                    return;
                }
                deltaTime = m_elapsedDelay - m_delay;
                m_elapsedDelay = m_delay;
            }
            if (!Goto(m_fullPosition + deltaTime, UpdateMode.Update))
            {
                // Safe mode: the target is gone, so the tween goes without completing.
                DoKill();
                return;
            }
            if (m_active && m_complete)
            {
                m_playing = false;
                if (m_autoKill)
                {
                    DoKill();
                }
            }
        }

        // Splits a position into the loop it falls in and the seconds into that loop.
        internal void Split(float position, out int loop, out float elapsed, out bool complete)
        {
            if (m_loops != -1 && position >= FullDuration)
            {
                loop = m_loops - 1;
                elapsed = m_duration;
                complete = true;
                return;
            }
            complete = false;
            if (m_duration <= 0f)
            {
                loop = 0;
                elapsed = 0f;
                return;
            }
            loop = (int)(position / m_duration);
            elapsed = position - loop * m_duration;
        }

        // Calls a callback as the engine calls a script: an exception is logged and play goes on.
        internal static void Run(TweenCallback callback)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // OnUpdate, then OnComplete when the end has just been reached.
        internal bool Finish(bool complete, UpdateMode mode)
        {
            if (mode == UpdateMode.Update && m_onUpdate != null)
            {
                Run(m_onUpdate);
            }
            bool wasComplete = m_complete;
            m_complete = complete;
            if (complete && !wasComplete && mode == UpdateMode.Update && m_active && m_onComplete != null)
            {
                Run(m_onComplete);
            }
            return true;
        }

        // Jumps to the end and calls OnComplete (not possible with infinite loops).
        internal void Complete()
        {
            if (m_loops == -1 || m_complete)
            {
                return;
            }
            if (Goto(FullDuration, UpdateMode.Goto) && m_complete && m_onComplete != null)
            {
                Run(m_onComplete);
            }
        }

        // Back to the start of the delay and of the first loop, paused.
        internal void Rewind()
        {
            m_elapsedDelay = 0f;
            if (m_started)
            {
                Goto(0f, UpdateMode.Goto);
            }
            m_playing = false;
        }

        internal void DoKill()
        {
            if (!m_active)
            {
                return;
            }
            Deactivate();
            DOTween.Remove(this);
        }

        internal virtual void Deactivate()
        {
            m_active = false;
            m_playing = false;
        }
    }

    public abstract class Tweener : Tween
    {
        // Reads the start value from the target and works out the change to the end value.
        internal abstract void Startup();

        // Sets the value at elapsed seconds into a loop.
        internal abstract void Apply(float elapsed);

        internal float EaseAt(float elapsed)
        {
            return m_duration > 0f ? EaseManager.Evaluate(m_ease, elapsed, m_duration) : 1f;
        }

        internal override bool Goto(float position, UpdateMode mode)
        {
            if (m_target is UnityEngine.Object o && !o)
            {
                return false;
            }
            if (!m_started)
            {
                m_started = true;
                Startup();
                if (mode == UpdateMode.Update && m_onStart != null)
                {
                    Run(m_onStart);
                    if (!m_active)
                    {
                        return true;
                    }
                }
            }
            Split(position, out int loop, out float elapsed, out bool complete);
            m_fullPosition = complete ? FullDuration : position;
            if (m_loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                elapsed = m_duration - elapsed;
            }
            Apply(elapsed);
            return Finish(complete, mode);
        }
    }

    public sealed class Sequence : Tween
    {
        // A tween or a callback at a place on the timeline.
        sealed class Item
        {
            internal Tween m_tween;
            internal TweenCallback m_callback;
            internal float m_start;
            internal float m_end;
            internal bool m_lost;
        }

        readonly List<Item> m_items = new List<Item>();
        // Where the last tween went in: Join puts the next one there too.
        float m_lastInsert;
        int m_loop;
        // The place on the timeline that was last applied (after ease and yoyo); -infinity before
        // a loop has begun, so what sits at its very start runs too.
        float m_applied = float.NegativeInfinity;
        bool m_lost;

        internal Sequence()
        {
            m_ease = Ease.Linear;
        }

        internal void DoInsert(float position, Tween t)
        {
            DOTween.Remove(t);
            t.m_parent = this;
            t.m_autoKill = false;
            m_lastInsert = position;
            Item item = new Item { m_tween = t, m_start = position, m_end = position + t.FullDuration };
            m_items.Add(item);
            m_duration = Mathf.Max(m_duration, item.m_end);
        }

        internal void DoJoin(Tween t)
        {
            DoInsert(m_lastInsert, t);
        }

        internal void DoAppendInterval(float interval)
        {
            m_duration += interval;
        }

        internal void DoAppendCallback(TweenCallback callback)
        {
            m_items.Add(new Item { m_callback = callback, m_start = m_duration, m_end = m_duration });
        }

        internal void DoPrependInterval(float interval)
        {
            foreach (Item item in m_items)
            {
                item.m_start += interval;
                item.m_end += interval;
            }
            m_lastInsert += interval;
            m_duration += interval;
        }

        internal override bool Goto(float position, UpdateMode mode)
        {
            if (!m_started)
            {
                m_started = true;
                if (mode == UpdateMode.Update && m_onStart != null)
                {
                    Run(m_onStart);
                    if (!m_active)
                    {
                        return true;
                    }
                }
            }
            Split(position, out int loop, out float elapsed, out bool complete);
            m_fullPosition = complete ? FullDuration : position;
            while (m_loop < loop)
            {
                if (!Move(Map(m_duration, m_loop), mode))
                {
                    return !m_lost;
                }
                m_loop++;
                if (m_loopType != LoopType.Yoyo)
                {
                    // A new loop from the start: the nested tweens go back, last first.
                    for (int i = m_items.Count - 1; i >= 0; i--)
                    {
                        Item item = m_items[i];
                        if (item.m_tween != null && !item.m_lost && item.m_tween.m_started)
                        {
                            item.m_tween.Goto(0f, UpdateMode.Goto);
                        }
                    }
                    m_applied = float.NegativeInfinity;
                }
            }
            if (!Move(Map(elapsed, loop), mode))
            {
                return !m_lost;
            }
            return Finish(complete, mode);
        }

        // The place on the timeline for elapsed seconds into a loop: yoyo loops run backwards,
        // and the Sequence's own ease bends the whole timeline.
        float Map(float elapsed, int loop)
        {
            if (m_loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                elapsed = m_duration - elapsed;
            }
            if (m_duration <= 0f || m_ease == Ease.Linear)
            {
                return elapsed;
            }
            return m_duration * EaseManager.Evaluate(m_ease, elapsed, m_duration);
        }

        // Moves the timeline from where it was applied to place: the nested tweens it crosses
        // are moved, and the callbacks it passes are called. False when the Sequence was killed
        // by a callback or lost everything it held.
        bool Move(float place, UpdateMode mode)
        {
            float from = m_applied;
            m_applied = place;
            if (place == from)
            {
                return true;
            }
            if (place > from)
            {
                for (int i = 0; i < m_items.Count; i++)
                {
                    Item item = m_items[i];
                    if (item.m_lost || item.m_start > place)
                    {
                        continue;
                    }
                    if (item.m_tween == null)
                    {
                        if (item.m_start > from && !Call(item, mode))
                        {
                            return false;
                        }
                    }
                    else if (item.m_end > from && !Play(item, place, mode))
                    {
                        return false;
                    }
                }
            }
            else
            {
                for (int i = m_items.Count - 1; i >= 0; i--)
                {
                    Item item = m_items[i];
                    if (item.m_lost || item.m_end < place || item.m_start >= from)
                    {
                        continue;
                    }
                    if (item.m_tween == null)
                    {
                        if (!Call(item, mode))
                        {
                            return false;
                        }
                    }
                    else if (!Play(item, place, mode))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        bool Call(Item item, UpdateMode mode)
        {
            if (mode == UpdateMode.Update && item.m_callback != null)
            {
                Run(item.m_callback);
            }
            return m_active;
        }

        bool Play(Item item, float place, UpdateMode mode)
        {
            // Past its slot's end the tween is at its own end, whatever the rounding of the slot.
            float position = place >= item.m_end ? item.m_tween.FullDuration : Mathf.Max(place - item.m_start, 0f);
            if (!item.m_tween.Goto(position, mode))
            {
                // Safe mode: a nested tween whose target is gone drops out; the Sequence goes on
                // unless nothing is left in it.
                item.m_lost = true;
                if (IsEmpty())
                {
                    m_lost = true;
                    return false;
                }
            }
            return m_active;
        }

        bool IsEmpty()
        {
            if (m_onStart != null || m_onUpdate != null || m_onComplete != null)
            {
                return false;
            }
            foreach (Item item in m_items)
            {
                if (!item.m_lost)
                {
                    return false;
                }
            }
            return true;
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (Item item in m_items)
            {
                if (item.m_tween != null)
                {
                    item.m_tween.Deactivate();
                }
            }
        }
    }
}
