// Stand-in for DOTween's shortcuts (headless .NET build): the DO* extension methods on Transform,
// RectTransform, SpriteRenderer and uGUI graphics, and DOKill/DOPause by target. Each tween has
// the component as its target, so DOKill on it finds it, and it is dropped silently once the
// component is destroyed (safe mode).
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, x => target.position = x, endValue, duration, AxisConstraint.None, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, x => target.position = x, new Vector3(endValue, 0f, 0f), duration, AxisConstraint.X, snapping);
        }

        /// <summary>
        /// DOMoveY has no snapping parameter here, and neither do DOLocalMove, DOLocalMoveX and
        /// DOLocalMoveY below; in DOTween each of them takes an optional snapping bool.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.position, x => target.position = x, new Vector3(0f, endValue, 0f), duration, AxisConstraint.Y, false);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, AxisConstraint.None, false);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.localPosition, x => target.localPosition = x, new Vector3(endValue, 0f, 0f), duration, AxisConstraint.X, false);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.localPosition, x => target.localPosition = x, new Vector3(0f, endValue, 0f), duration, AxisConstraint.Y, false);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.rotation, x => target.rotation = x, endValue, duration, mode);
        }

        /// <summary>
        /// DOLocalRotate takes no RotateMode here and always uses Fast; DOTween's version has an
        /// optional mode argument, as DORotate does.
        /// </summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Rotate(target, () => target.localRotation, x => target.localRotation = x, endValue, duration, RotateMode.Fast);
        }

        public static TweenerCore<Quaternion, Quaternion, NoOptions> DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return DOTween.ApplyTo(PureQuaternionPlugin.s_instance, () => target.rotation, x => target.rotation = x, endValue, duration, new NoOptions()).SetTarget(target);
        }

        public static TweenerCore<Quaternion, Quaternion, NoOptions> DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return DOTween.ApplyTo(PureQuaternionPlugin.s_instance, () => target.localRotation, x => target.localRotation = x, endValue, duration, new NoOptions()).SetTarget(target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, x => target.localScale = x, endValue, duration, AxisConstraint.None, false);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.localScale, x => target.localScale = x, new Vector3(endValue, 0f, 0f), duration, AxisConstraint.X, false);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.localScale, x => target.localScale = x, new Vector3(0f, endValue, 0f), duration, AxisConstraint.Y, false);
        }

        // A Sequence of numJumps hops of jumpPower height that lands on endValue (world).
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, () => target.position, x => target.position = x, endValue, jumpPower, numJumps, duration, snapping);
        }

        // As DOJump, in the parent's space.
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return Jump(target, () => target.localPosition, x => target.localPosition = x, endValue, jumpPower, numJumps, duration, false);
        }

        // Shakes the local position around where it starts, ending there.
        public static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            // Every argument is required here; DOTween gives DOShakePosition defaults (strength 1,
            // vibrato 10, randomness 90, snapping false, fadeOut true) and also has an overload
            // with a Vector3 strength.
            return Shake(target, () => target.localPosition, x => target.localPosition = x, duration, strength, vibrato, randomness, snapping, fadeOut);
        }

        // Shakes the local scale around what it starts at, ending there.
        public static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            // As with DOShakePosition, DOTween defaults strength to 1, vibrato to 10, randomness
            // to 90 and fadeOut to true, and adds a Vector3 strength overload; here every argument
            // is required.
            return Shake(target, () => target.localScale, x => target.localScale = x, duration, strength, vibrato, randomness, false, fadeOut);
        }

        // Kills the tweens whose target is this component; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        // Pauses the tweens whose target is this component; returns how many.
        public static int DOPause(this Component target)
        {
            return DOTween.Pause(target);
        }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> Vector(Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, AxisConstraint axis, bool snapping)
        {
            VectorOptions options = new VectorOptions { axisConstraint = axis, snapping = snapping };
            return DOTween.ApplyTo(Vector3Plugin.s_instance, getter, setter, endValue, duration, options).SetTarget(target);
        }

        static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotate(Transform target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            QuaternionOptions options = new QuaternionOptions { rotateMode = mode };
            return DOTween.ApplyTo(QuaternionPlugin.s_instance, getter, setter, endValue, duration, options).SetTarget(target);
        }

        // As DOTween builds a jump: x and z move linearly to the end; y hops up and down
        // (relative, OutQuad, yoyo) while an offset eased from 0 to the height change is added on
        // top; the whole Sequence has DOTween's default ease.
        static Sequence Jump(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping)
        {
            if (numJumps < 1)
            {
                numJumps = 1;
            }
            float startY = 0f;
            float offsetY = 0f;
            bool offsetSet = false;
            Sequence s = DOTween.Sequence();
            Tween hop = Vector(target, getter, setter, new Vector3(0f, jumpPower, 0f), duration / (numJumps * 2), AxisConstraint.Y, snapping)
                .SetEase(Ease.OutQuad)
                .SetRelative()
                .SetLoops(numJumps * 2, LoopType.Yoyo)
                .OnStart(() => startY = getter().y);
            s.Append(Vector(target, getter, setter, new Vector3(endValue.x, 0f, 0f), duration, AxisConstraint.X, snapping).SetEase(Ease.Linear))
                .Join(Vector(target, getter, setter, new Vector3(0f, 0f, endValue.z), duration, AxisConstraint.Z, snapping).SetEase(Ease.Linear))
                .Join(hop)
                .SetTarget(target)
                .SetEase(Ease.OutQuad);
            hop.OnUpdate(() =>
            {
                if (!offsetSet)
                {
                    offsetSet = true;
                    // The height change is always taken from endValue as an absolute y; DOTween
                    // uses endValue.y itself as the offset when the returned Sequence is set
                    // relative, which this stub does not check.
                    offsetY = endValue.y - startY;
                }
                Vector3 pos = getter();
                pos.y += offsetY * EaseManager.Evaluate(Ease.OutQuad, hop.m_fullPosition, hop.FullDuration);
                setter(pos);
            });
            return s;
        }

        // As DOTween builds a shake: vibrato waypoints a second around the start, each at the
        // opposite side (give or take randomness degrees) of the one before, shrinking towards
        // the end if fadeOut, and the last one the start itself.
        static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> Shake(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            int count = (int)(vibrato * duration);
            if (count < 2)
            {
                count = 2;
            }
            float[] durations = new float[count];
            float sum = 0f;
            for (int i = 0; i < count; i++)
            {
                float d = fadeOut ? duration * (i + 1) / count : duration / count;
                durations[i] = d;
                sum += d;
            }
            for (int i = 0; i < count; i++)
            {
                durations[i] *= duration / sum;
            }
            float magnitude = strength;
            float decay = strength / count;
            float angle = Random.Range(0f, 360f);
            Vector3[] offsets = new Vector3[count];
            for (int i = 0; i < count - 1; i++)
            {
                if (i > 0)
                {
                    angle = angle - 180f + Random.Range(-randomness, randomness);
                }
                Quaternion tilt = Quaternion.AngleAxis(Random.Range(-randomness, randomness), Vector3.up);
                offsets[i] = tilt * new Vector3(magnitude * Mathf.Cos(angle * Mathf.Deg2Rad), magnitude * Mathf.Sin(angle * Mathf.Deg2Rad), 0f);
                if (fadeOut)
                {
                    magnitude -= decay;
                }
            }
            offsets[count - 1] = Vector3.zero;
            Vector3ArrayOptions options = new Vector3ArrayOptions { durations = durations, snapping = snapping };
            return DOTween.ApplyTo(Vector3ArrayPlugin.s_instance, getter, setter, offsets, duration, options).SetTarget(target);
        }
    }

    public static class ShortcutExtensions43
    {
        /// <summary>
        /// These DOFade shortcuts return TweenerCore&lt;Color, Color, NoOptions&gt; here; DOTween's
        /// return TweenerCore&lt;Color, Color, ColorOptions&gt;.
        /// </summary>
        public static TweenerCore<Color, Color, NoOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTween.ApplyTo(ColorPlugin.s_instance, () => target.color, x => target.color = x, new Color(0f, 0f, 0f, endValue), duration, new NoOptions()).SetTarget(target);
        }
    }

    public static class ShortcutExtensions46
    {
        public static TweenerCore<Color, Color, NoOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.ApplyTo(ColorPlugin.s_instance, () => target.color, x => target.color = x, new Color(0f, 0f, 0f, endValue), duration, new NoOptions()).SetTarget(target);
        }

        // Moves anchoredPosition.x.
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            // Returns a plain Tweener that moves through Vector3 values here; DOTween's
            // DOAnchorPosX returns TweenerCore<Vector2, Vector2, VectorOptions>.
            return ShortcutExtensions.Vector(target, () => target.anchoredPosition, x => target.anchoredPosition = x, new Vector3(endValue, 0f, 0f), duration, AxisConstraint.X, snapping);
        }
    }
}
