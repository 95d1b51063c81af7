// Stand-in for UnityEngine's rendering types (headless .NET build): nothing is drawn.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
    }

    public class Camera : Behaviour
    {
    }

    public class TextAsset : Object
    {
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }
}
