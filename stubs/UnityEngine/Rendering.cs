// Stand-in for UnityEngine's rendering types (headless .NET build): nothing is drawn, but
// materials keep their textures, renderers their sorting and materials, and sprite renderers
// their sprite, colour and size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Keeps its textures by name so that they can be read back.
    public class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        // The blank placeholder that Resources.Load gives.
        Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            m_textures = new Dictionary<string, Texture>(source.m_textures);
        }

        internal static Material Create(string name)
        {
            Material m = new Material();
            m.name = name;
            return m;
        }

        public void SetTexture(string name, Texture value)
        {
            m_textures[name] = value;
        }

        public Texture GetTexture(string name)
        {
            Texture t;
            return m_textures.TryGetValue(name, out t) ? t : null;
        }

        // Nothing reads shader vectors back here.
        public void SetVector(string name, Vector4 value)
        {
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] Material[] m_Materials = new Material[0];
        // The materials that `material` copied for this renderer alone.
        [NonSerialized] List<Material> m_owned = new List<Material>();

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = string.IsNullOrEmpty(value) ? "Default" : value; }
        }

        // The material every renderer of this kind starts with.
        internal virtual Material DefaultMaterial
        {
            get { return null; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : DefaultMaterial; }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }

        // As in Unity, reading material gives this renderer its own copy of the shared material
        // the first time, so changing it changes this renderer only.
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                {
                    Material shared = DefaultMaterial;
                    if (shared == null)
                    {
                        return null;
                    }
                    m_Materials = new[] { shared };
                }
                return Own(0);
            }
            set { sharedMaterial = value; }
        }

        Material Own(int index)
        {
            Material m = m_Materials[index];
            if (m != null && !m_owned.Contains(m))
            {
                Material copy = new Material(m);
                copy.name = m.name + " (Instance)";
                m_owned.Add(copy);
                m_Materials[index] = copy;
                return copy;
            }
            return m;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        static Material s_spritesDefault;

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Vector2 m_Size = Vector2.one;

        internal override Material DefaultMaterial
        {
            get
            {
                if (s_spritesDefault == null)
                {
                    s_spritesDefault = Material.Create("Sprites-Default");
                }
                return s_spritesDefault;
            }
        }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                m_Sprite = value;
                if (value != null)
                {
                    m_Size = value.bounds.size;
                }
            }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        // The sprite's size (Simple draw mode).
        public Vector2 size
        {
            get { return m_Sprite != null ? (Vector2)m_Sprite.bounds.size : m_Size; }
        }
    }

    public sealed class TextAsset : Object
    {
    }

    public static class GL
    {
        // Clears the screen in Unity; nothing is drawn here.
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }
}
