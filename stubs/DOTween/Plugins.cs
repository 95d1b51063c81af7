// Stand-in for DOTween's tweeners and value plugins (headless .NET build): TweenerCore moves one
// value through a getter and a setter, and a plugin does the maths of that kind of value
// (vectors along one or all axes, rotations, alpha, shake waypoints).
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    // T1 is the value read and written, T2 the form its start, end and change are kept in.
    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        /// <summary>
        /// These fields are internal here; DOTween's TweenerCore exposes startValue, endValue,
        /// changeValue, getter, setter and plugOptions as public fields and adds ChangeStartValue,
        /// ChangeEndValue and ChangeValues, which this stub lacks.
        /// </summary>
        internal ABSTweenPlugin<T1, T2, TPlugOptions> m_plugin;
        internal DOGetter<T1> m_getter;
        internal DOSetter<T1> m_setter;
        internal T2 m_startValue;
        internal T2 m_endValue;
        internal T2 m_changeValue;
        internal TPlugOptions m_options;

        internal TweenerCore()
        {
        }

        internal override void Startup()
        {
            m_startValue = m_plugin.ConvertToStartValue(this, m_getter());
            if (m_isRelative)
            {
                m_plugin.SetRelativeEndValue(this);
            }
            m_plugin.SetChangeValue(this);
        }

        internal override void Apply(float elapsed)
        {
            m_plugin.EvaluateAndApply(this, elapsed);
        }
    }
}

namespace DG.Tweening.Plugins.Core
{
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        internal abstract T2 ConvertToStartValue(TweenerCore<T1, T2, TPlugOptions> t, T1 value);

        // SetRelative: the end value is an offset from the start.
        internal abstract void SetRelativeEndValue(TweenerCore<T1, T2, TPlugOptions> t);

        internal abstract void SetChangeValue(TweenerCore<T1, T2, TPlugOptions> t);

        // Sets the value at elapsed seconds into a loop.
        internal abstract void EvaluateAndApply(TweenerCore<T1, T2, TPlugOptions> t, float elapsed);
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions
    {
    }

    public struct VectorOptions
    {
        internal AxisConstraint axisConstraint;
        internal bool snapping;
    }

    public struct QuaternionOptions
    {
        internal RotateMode rotateMode;
    }

    public struct Vector3ArrayOptions
    {
        // Seconds of each waypoint's leg.
        internal float[] durations;
        internal bool snapping;
    }
}

namespace DG.Tweening.Plugins
{
    public sealed class Vector3Plugin : ABSTweenPlugin<Vector3, Vector3, VectorOptions>
    {
        internal static readonly Vector3Plugin s_instance = new Vector3Plugin();

        internal override Vector3 ConvertToStartValue(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 value)
        {
            return value;
        }

        internal override void SetRelativeEndValue(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            t.m_endValue = t.m_startValue + t.m_endValue;
        }

        internal override void SetChangeValue(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
        }

        internal override void EvaluateAndApply(TweenerCore<Vector3, Vector3, VectorOptions> t, float elapsed)
        {
            Vector3 from = t.m_startValue;
            Vector3 to = t.m_endValue;
            float e = t.EaseAt(elapsed);
            bool snap = t.m_options.snapping;
            AxisConstraint axis = t.m_options.axisConstraint;
            Vector3 value = axis == AxisConstraint.None ? Vector3.zero : t.m_getter();
            if (axis == AxisConstraint.None || axis == AxisConstraint.X)
            {
                value.x = Blend(from.x, to.x, e, snap);
            }
            if (axis == AxisConstraint.None || axis == AxisConstraint.Y)
            {
                value.y = Blend(from.y, to.y, e, snap);
            }
            if (axis == AxisConstraint.None || axis == AxisConstraint.Z)
            {
                value.z = Blend(from.z, to.z, e, snap);
            }
            t.m_setter(value);
        }

        // Exactly a at e = 0 and exactly b at e = 1.
        internal static float Blend(float a, float b, float e, bool snapping)
        {
            float v = a * (1f - e) + b * e;
            return snapping ? Mathf.Round(v) : v;
        }
    }

    // Rotations tweened through Euler angles, as RotateMode says.
    public sealed class QuaternionPlugin : ABSTweenPlugin<Quaternion, Vector3, QuaternionOptions>
    {
        internal static readonly QuaternionPlugin s_instance = new QuaternionPlugin();

        internal override Vector3 ConvertToStartValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, Quaternion value)
        {
            return value.eulerAngles;
        }

        /// <summary>
        /// SetRelative does nothing for rotations in this stub, whereas DOTween adds the start
        /// angles to the end value, so outside LocalAxisAdd a relative rotation here turns to the
        /// given angles instead of by them.
        /// </summary>
        internal override void SetRelativeEndValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t)
        {
        }

        internal override void SetChangeValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t)
        {
            RotateMode mode = t.m_options.rotateMode;
            if (mode == RotateMode.LocalAxisAdd)
            {
                t.m_changeValue = t.m_endValue;
            }
            else if (mode == RotateMode.FastBeyond360)
            {
                t.m_changeValue = t.m_endValue - t.m_startValue;
            }
            else
            {
                Vector3 end = t.m_endValue;
                Vector3 change = new Vector3(Fold(end.x) - t.m_startValue.x, Fold(end.y) - t.m_startValue.y, Fold(end.z) - t.m_startValue.z);
                t.m_changeValue = new Vector3(Wrap(change.x), Wrap(change.y), Wrap(change.z));
            }
        }

        // An end angle past 360 taken as the same angle within one turn.
        static float Fold(float angle)
        {
            return angle > 360f ? angle % 360f : angle;
        }

        // The same turn the short way round: at most 180 degrees either way.
        static float Wrap(float change)
        {
            float abs = Mathf.Abs(change);
            if (abs > 180f)
            {
                return change > 0f ? -(360f - abs) : 360f - abs;
            }
            return change;
        }

        internal override void EvaluateAndApply(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, float elapsed)
        {
            float e = t.EaseAt(elapsed);
            if (t.m_options.rotateMode == RotateMode.LocalAxisAdd)
            {
                t.m_setter(Quaternion.Euler(t.m_startValue) * Quaternion.Euler(t.m_changeValue * e));
                return;
            }
            t.m_setter(Quaternion.Euler(t.m_startValue + t.m_changeValue * e));
        }
    }

    // Rotations tweened as quaternions, by spherical interpolation.
    public sealed class PureQuaternionPlugin : ABSTweenPlugin<Quaternion, Quaternion, NoOptions>
    {
        internal static readonly PureQuaternionPlugin s_instance = new PureQuaternionPlugin();

        internal override Quaternion ConvertToStartValue(TweenerCore<Quaternion, Quaternion, NoOptions> t, Quaternion value)
        {
            return value;
        }

        internal override void SetRelativeEndValue(TweenerCore<Quaternion, Quaternion, NoOptions> t)
        {
        }

        internal override void SetChangeValue(TweenerCore<Quaternion, Quaternion, NoOptions> t)
        {
        }

        internal override void EvaluateAndApply(TweenerCore<Quaternion, Quaternion, NoOptions> t, float elapsed)
        {
            float e = t.EaseAt(elapsed);
            t.m_setter(e == 1f ? t.m_endValue : Quaternion.SlerpUnclamped(t.m_startValue, t.m_endValue, e));
        }
    }

    // The alpha of a colour (DOFade); the other channels are left as the target has them.
    public sealed class ColorPlugin : ABSTweenPlugin<Color, Color, NoOptions>
    {
        internal static readonly ColorPlugin s_instance = new ColorPlugin();

        internal override Color ConvertToStartValue(TweenerCore<Color, Color, NoOptions> t, Color value)
        {
            return value;
        }

        internal override void SetRelativeEndValue(TweenerCore<Color, Color, NoOptions> t)
        {
        }

        internal override void SetChangeValue(TweenerCore<Color, Color, NoOptions> t)
        {
        }

        /// <summary>
        /// Only alpha is written, for any tween on this plugin; DOTween's ColorPlugin moves all
        /// four channels unless its ColorOptions set alphaOnly, as DOFade does, and it honours
        /// SetRelative, which this stub ignores.
        /// </summary>
        internal override void EvaluateAndApply(TweenerCore<Color, Color, NoOptions> t, float elapsed)
        {
            Color value = t.m_getter();
            value.a = Vector3Plugin.Blend(t.m_startValue.a, t.m_endValue.a, t.EaseAt(elapsed), false);
            t.m_setter(value);
        }
    }

    // A path through waypoints that are offsets from the start value (shakes), each leg with its
    // own duration and the tween's ease.
    public sealed class Vector3ArrayPlugin : ABSTweenPlugin<Vector3, Vector3[], Vector3ArrayOptions>
    {
        internal static readonly Vector3ArrayPlugin s_instance = new Vector3ArrayPlugin();

        internal override Vector3[] ConvertToStartValue(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t, Vector3 value)
        {
            return new Vector3[] { value };
        }

        internal override void SetRelativeEndValue(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t)
        {
        }

        internal override void SetChangeValue(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t)
        {
        }

        internal override void EvaluateAndApply(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t, float elapsed)
        {
            Vector3 origin = t.m_startValue[0];
            float[] durations = t.m_options.durations;
            int leg = 0;
            float legStart = 0f;
            while (leg < durations.Length - 1 && elapsed > legStart + durations[leg])
            {
                legStart += durations[leg];
                leg++;
            }
            Vector3 a = leg == 0 ? origin : origin + t.m_endValue[leg - 1];
            Vector3 b = origin + t.m_endValue[leg];
            float e = durations[leg] > 0f ? EaseManager.Evaluate(t.m_ease, Mathf.Min(elapsed - legStart, durations[leg]), durations[leg]) : 1f;
            bool snap = t.m_options.snapping;
            t.m_setter(new Vector3(Vector3Plugin.Blend(a.x, b.x, e, snap), Vector3Plugin.Blend(a.y, b.y, e, snap), Vector3Plugin.Blend(a.z, b.z, e, snap)));
        }
    }
}
