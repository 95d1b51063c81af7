// Stand-in for UnityEngine's rendering types (headless .NET build): nothing is drawn, but
// materials keep their properties, renderers their sorting, materials and world bounds, and
// sprite renderers their sprite, colour and size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Keeps its shader properties by name so that they can be read back.
    public class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        [NonSerialized] readonly Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();

        // The blank placeholder that Resources.Load gives.
        Material()
        {
            m_vectors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            m_textures = new Dictionary<string, Texture>(source.m_textures);
            m_vectors = new Dictionary<string, Vector4>(source.m_vectors);
        }

        internal static Material Create(string name)
        {
            Material m = new Material();
            m.name = name;
            return m;
        }

        // The "_Color" property.
        public Color color
        {
            get { return GetVector("_Color"); }
            set { SetVector("_Color", value); }
        }

        // The "_MainTex" property.
        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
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

        public void SetVector(string name, Vector4 value)
        {
            m_vectors[name] = value;
        }

        public Vector4 GetVector(string name)
        {
            Vector4 v;
            return m_vectors.TryGetValue(name, out v) ? v : Vector4.zero;
        }
    }

    public class Renderer : Component
    {
        // Sorting layer ids by name: "Default" is 0, and other names get ids as they are met.
        static readonly List<string> s_sortingLayers = new List<string> { "Default" };

        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] Material[] m_Materials = new Material[0];
        // The materials that `material` and `materials` copied for this renderer alone.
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

        public int sortingLayerID
        {
            get
            {
                int id = s_sortingLayers.IndexOf(m_SortingLayerName);
                if (id < 0)
                {
                    id = s_sortingLayers.Count;
                    s_sortingLayers.Add(m_SortingLayerName);
                }
                return id;
            }
            set { m_SortingLayerName = value >= 0 && value < s_sortingLayers.Count ? s_sortingLayers[value] : "Default"; }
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

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    Own(i);
                }
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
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

        // The world-space box that the renderer covers.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        // The world box around a local box carried through the transform (position, rotation,
        // scale).
        internal Bounds WorldBounds(Bounds local)
        {
            Vector3 min = local.min;
            Vector3 max = local.max;
            Transform t = transform;
            Bounds world = new Bounds(t.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                world.Encapsulate(t.TransformPoint(corner));
            }
            return world;
        }
    }

    public enum SpriteDrawMode
    {
        Simple = 0,
        Sliced = 1,
        Tiled = 2
    }

    public sealed class SpriteRenderer : Renderer
    {
        static Material s_spritesDefault;

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Vector2 m_Size = Vector2.one;
        [SerializeField] bool m_FlipX;
        [SerializeField] bool m_FlipY;
        [SerializeField] SpriteDrawMode m_DrawMode;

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
                if (m_DrawMode == SpriteDrawMode.Simple && value != null)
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

        // In Simple mode, the sprite's size; in Sliced and Tiled modes, the size it is drawn at.
        public Vector2 size
        {
            get { return m_DrawMode == SpriteDrawMode.Simple && m_Sprite != null ? (Vector2)m_Sprite.bounds.size : m_Size; }
            set { m_Size = value; }
        }

        public bool flipX
        {
            get { return m_FlipX; }
            set { m_FlipX = value; }
        }

        public bool flipY
        {
            get { return m_FlipY; }
            set { m_FlipY = value; }
        }

        public SpriteDrawMode drawMode
        {
            get { return m_DrawMode; }
            set { m_DrawMode = value; }
        }

        // The sprite's box around its pivot (the drawn size in Sliced and Tiled modes, flipped
        // with flipX/flipY), carried to the world by the transform.
        public override Bounds bounds
        {
            get
            {
                if (m_Sprite == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = m_Sprite.bounds;
                if (m_DrawMode != SpriteDrawMode.Simple)
                {
                    Vector2 pivot = new Vector2(m_Sprite.pivot.x / m_Sprite.rect.width, m_Sprite.pivot.y / m_Sprite.rect.height);
                    local = new Bounds(new Vector3((0.5f - pivot.x) * m_Size.x, (0.5f - pivot.y) * m_Size.y, 0f), new Vector3(m_Size.x, m_Size.y, local.size.z));
                }
                Vector3 c = local.center;
                local.center = new Vector3(m_FlipX ? -c.x : c.x, m_FlipY ? -c.y : c.y, c.z);
                return WorldBounds(local);
            }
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
