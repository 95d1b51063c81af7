// Stand-in for DOTween (headless .NET build): tweens that move values over time on the frame loop.
namespace DG.Tweening
{
    public class Tween
    {
    }

    public class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
    }

    public delegate void TweenCallback();

    public static class DOTween
    {
    }
}

namespace DG.Tweening.Core
{
}

namespace DG.Tweening.Core.Enums
{
}

namespace DG.Tweening.Plugins
{
}

namespace DG.Tweening.Plugins.Options
{
}
