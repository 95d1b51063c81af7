// Stand-in for UnityEngine's 2D physics (headless .NET build): overlap and ray tests against
// box, circle and polygon colliders.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public class Rigidbody2D : Component
    {
    }

    public struct LayerMask
    {
    }

    public static class Physics2D
    {
    }
}
