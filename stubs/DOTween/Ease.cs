// Stand-in for DOTween's eases (headless .NET build): Robert Penner's easing equations for the
// eases the game uses, plus Linear and DOTween's default OutQuad.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Only these eleven eases exist here, and Linear is 0; DOTween's Ease begins with Unset and
    /// has many more, so an Ease cast to or from an int differs.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        OutCubic,
        InOutCubic,
        InQuart,
        InExpo,
        InOutBack
    }
}

namespace DG.Tweening.Core.Easing
{
    internal static class EaseManager
    {
        const float PiOver2 = (float)(Math.PI * 0.5);
        // DOTween's default overshoot for the Back eases.
        const float Overshoot = 1.70158f;

        // The eased fraction (0 at the start, 1 at the end) for time seconds into duration.
        internal static float Evaluate(Ease ease, float time, float duration)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return time / duration;
                case Ease.OutSine:
                    return (float)Math.Sin(time / duration * PiOver2);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * time / duration) - 1f);
                case Ease.InQuad:
                    time /= duration;
                    return time * time;
                case Ease.InOutQuad:
                    time /= duration * 0.5f;
                    if (time < 1f)
                    {
                        return 0.5f * time * time;
                    }
                    time -= 1f;
                    return -0.5f * (time * (time - 2f) - 1f);
                case Ease.OutCubic:
                    time = time / duration - 1f;
                    return time * time * time + 1f;
                case Ease.InOutCubic:
                    time /= duration * 0.5f;
                    if (time < 1f)
                    {
                        return 0.5f * time * time * time;
                    }
                    time -= 2f;
                    return 0.5f * (time * time * time + 2f);
                case Ease.InQuart:
                    time /= duration;
                    return time * time * time * time;
                case Ease.InExpo:
                    return time == 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (time / duration - 1.0));
                case Ease.InOutBack:
                    // The overshoot is fixed here; DOTween takes it per tween from the overshoot
                    // argument of SetEase, 1.70158 by default.
                    float s = Overshoot * 1.525f;
                    time /= duration * 0.5f;
                    if (time < 1f)
                    {
                        return 0.5f * (time * time * ((s + 1f) * time - s));
                    }
                    time -= 2f;
                    return 0.5f * (time * time * ((s + 1f) * time + s) + 2f);
                case Ease.OutQuad:
                default:
                    time /= duration;
                    return -time * (time - 2f);
            }
        }
    }
}
