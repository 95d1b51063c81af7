// Stand-in for UnityEngine's textures and sprites (headless .NET build): Texture2D keeps real
// pixels (Get/SetPixel(s), Apply) so painting can be done and measured; Sprite is a rect of a
// texture with a pivot and a pixels-per-unit scale. Nothing is uploaded or drawn.
using System;

namespace UnityEngine
{
    public enum SpriteMeshType
    {
        FullRect = 0,
        Tight = 1
    }

    public class Texture : Object
    {
    }

    // Pixels are stored as 8-bit RGBA, row by row from the bottom-left, as Unity's RGBA32 is.
    // Coordinates outside the texture repeat (Unity's default wrap mode).
    public sealed class Texture2D : Texture
    {
        // The size of the blank texture a placeholder asset gets.
        internal const int k_PlaceholderSize = 100;

        int m_width;
        int m_height;
        Color32[] m_pixels;

        public Texture2D(int width, int height)
        {
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException("Texture2D size must be positive: " + width + "x" + height);
            }
            m_width = width;
            m_height = height;
            m_pixels = new Color32[width * height];
        }

        // The blank placeholder that Resources.Load gives for art that is not in the project: an
        // opaque white 100x100 texture, so that all of it counts as drawn area.
        Texture2D() : this(k_PlaceholderSize, k_PlaceholderSize)
        {
            Fill(Color.white);
        }

        public int width
        {
            get { return m_width; }
        }

        public int height
        {
            get { return m_height; }
        }

        internal static Texture2D CreateBlank()
        {
            return new Texture2D();
        }

        internal void Fill(Color color)
        {
            Color32 c = color;
            for (int i = 0; i < m_pixels.Length; i++)
            {
                m_pixels[i] = c;
            }
        }

        int Index(int x, int y)
        {
            x %= m_width;
            y %= m_height;
            if (x < 0)
            {
                x += m_width;
            }
            if (y < 0)
            {
                y += m_height;
            }
            return y * m_width + x;
        }

        public Color GetPixel(int x, int y)
        {
            return m_pixels[Index(x, y)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            m_pixels[Index(x, y)] = color;
        }

        public Color[] GetPixels()
        {
            Color[] result = new Color[m_pixels.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = m_pixels[i];
            }
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length < m_pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (int i = 0; i < m_pixels.Length; i++)
            {
                m_pixels[i] = colors[i];
            }
        }

        // Uploads the pixels to the GPU in Unity; here the pixels are already where they are read.
        public void Apply()
        {
        }
    }

    // A rect of a texture shown at pixelsPerUnit pixels per world unit, around its pivot.
    public sealed class Sprite : Object
    {
        Texture2D m_texture;
        Rect m_rect;
        Vector2 m_pivot;
        float m_pixelsPerUnit;

        // The blank placeholder that Resources.Load gives: a blank 100x100 texture at 100 pixels
        // per unit (one unit square), pivot in the centre.
        Sprite() : this(Texture2D.CreateBlank(), new Rect(0f, 0f, Texture2D.k_PlaceholderSize, Texture2D.k_PlaceholderSize), new Vector2(0.5f, 0.5f), 100f)
        {
        }

        Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            m_texture = texture;
            m_rect = rect;
            m_pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            m_pixelsPerUnit = pixelsPerUnit;
        }

        // pivot is relative to the rect (0..1); rect is in texture pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight)
        {
            if (texture == null)
            {
                throw new ArgumentNullException("texture");
            }
            if (rect.x < 0f || rect.y < 0f || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                throw new ArgumentException("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
            }
            if (pixelsPerUnit <= 0f)
            {
                throw new ArgumentException("pixelsPerUnit must be positive");
            }
            return new Sprite(texture, rect, pivot, pixelsPerUnit);
        }

        public Texture2D texture
        {
            get { return m_texture; }
        }

        // In the sprite's local space (world units), around its pivot.
        public Bounds bounds
        {
            get
            {
                Vector2 size = m_rect.size / m_pixelsPerUnit;
                Vector2 center = (m_rect.size * 0.5f - m_pivot) / m_pixelsPerUnit;
                return new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(size.x, size.y, 0.2f));
            }
        }
    }
}
