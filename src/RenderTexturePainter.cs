using UnityEngine;

/// <summary>
/// Paints on a canvas texture the size of sourceTexture, shown on the object's SpriteRenderer in
/// place of the picture it had (over the same area). A painter paints the source in where the
/// pen goes; with isEraser it starts as the source and rubs it out where the pen goes (a bite out
/// of the food). The pen is penTex's shape (its alpha) at brushScale, or a round pen when there
/// is no penTex. Points come in screen coordinates and are taken through the camera onto the
/// canvas. Setting sourceTexture makes a new canvas, as Init does.
/// </summary>
public class RenderTexturePainter : MonoBehaviour
{
    public Texture2D penTex;
    public float brushScale = 1f;
    public bool isEraser = false;

    /// <summary>
    /// The round pen's width in canvas pixels at scale 1.
    /// </summary>
    internal const int RoundPenSize = 64;

    [SerializeField]
    private Texture m_sourceTexture;

    private Texture2D m_canvas;
    private Color[] m_source;
    private bool m_isDrawing;
    private Vector2 m_lastPoint;

    public Texture sourceTexture
    {
        get { return m_sourceTexture; }
        set
        {
            m_sourceTexture = value;
            Init();
        }
    }

    // A source set in the scene gets its canvas when the painter starts.
    void Start()
    {
        if (m_canvas == null)
        {
            Init();
        }
    }

    /// <summary>
    /// Makes the canvas from sourceTexture and shows it: the source itself for an eraser,
    /// otherwise empty.
    /// </summary>
    public void Init()
    {
        Texture2D source = m_sourceTexture as Texture2D;
        if (source == null)
        {
            return;
        }
        m_canvas = new Texture2D(source.width, source.height);
        m_canvas.name = source.name;
        m_source = source.GetPixels();
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.sprite = CanvasSprite(m_canvas, spriteRenderer.sprite);
        }
        ResetCanvas();
    }

    /// <summary>
    /// Back to the canvas Init made.
    /// </summary>
    public void ResetCanvas()
    {
        if (m_canvas == null)
        {
            return;
        }
        Fill(isEraser ? null : (Color?)Color.clear);
        m_isDrawing = false;
    }

    /// <summary>
    /// One dab of penTex at screenPos, at brushScale times penScale. The callers pass no pen.
    /// </summary>
    public void ClickDraw(Vector3 screenPos, Camera camera = null, Texture2D pen = null, float penScale = 1f)
    {
        if (m_canvas == null)
        {
            return;
        }
        Dab(ToPixel(transform, screenPos, camera, m_canvas.width, m_canvas.height), penTex, brushScale * penScale);
        m_canvas.Apply();
    }

    /// <summary>
    /// A stroke: with drawLine each call paints the line from the stroke's last point, otherwise a
    /// dab at screenPos. EndDraw ends the stroke.
    /// </summary>
    public void Drawing(Vector3 screenPos, Camera camera = null, bool drawLine = true)
    {
        if (m_canvas == null)
        {
            return;
        }
        Vector2 point = ToPixel(transform, screenPos, camera, m_canvas.width, m_canvas.height);
        if (drawLine && m_isDrawing)
        {
            foreach (Vector2 p in Line(m_lastPoint, point, PenSize(penTex, brushScale)))
            {
                Dab(p, penTex, brushScale);
            }
        }
        else
        {
            Dab(point, penTex, brushScale);
        }
        m_lastPoint = point;
        m_isDrawing = true;
        m_canvas.Apply();
    }

    public void EndDraw()
    {
        m_isDrawing = false;
    }

    /// <summary>
    /// Finishes the picture at once: all painted in, or for an eraser all rubbed out.
    /// </summary>
    public void ShowScribbleComplete()
    {
        if (m_canvas == null)
        {
            return;
        }
        Fill(isEraser ? (Color?)Color.clear : null);
    }

    /// <summary>
    /// The pixel under screenPos of a canvas width by height shown on t: laid over t's sprite
    /// when it has one, otherwise at 100 pixels to the unit round t's origin.
    /// </summary>
    internal static Vector2 ToPixel(Transform t, Vector3 screenPos, Camera camera, int width, int height)
    {
        Camera cam = camera != null ? camera : Camera.main;
        Vector3 local = t.InverseTransformPoint(cam.ScreenToWorldPoint(screenPos));
        SpriteRenderer spriteRenderer = t.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null && spriteRenderer.sprite != null)
        {
            Bounds area = spriteRenderer.sprite.bounds;
            return new Vector2((local.x - area.min.x) / area.size.x * width, (local.y - area.min.y) / area.size.y * height);
        }
        return new Vector2(local.x * 100f + width * 0.5f, local.y * 100f + height * 0.5f);
    }

    /// <summary>
    /// The pen's width in canvas pixels.
    /// </summary>
    internal static float PenSize(Texture2D pen, float scale)
    {
        return (pen != null ? pen.width : RoundPenSize) * scale;
    }

    /// <summary>
    /// How much of the pen covers offset (dx, dy) from its centre: the pen texture's alpha there,
    /// or 1 inside the round pen.
    /// </summary>
    internal static float PenAlpha(Texture2D pen, float size, float dx, float dy)
    {
        float half = size / 2f;
        if (pen == null)
        {
            return dx * dx + dy * dy <= half * half ? 1f : 0f;
        }
        int x = Mathf.FloorToInt((dx + half) / size * pen.width);
        int y = Mathf.FloorToInt((dy + half) / size * pen.height);
        if (x < 0 || y < 0 || x >= pen.width || y >= pen.height)
        {
            return 0f;
        }
        return pen.GetPixel(x, y).a;
    }

    /// <summary>
    /// The dabs along a line, a quarter of the pen apart so they leave no gap.
    /// </summary>
    internal static Vector2[] Line(Vector2 from, Vector2 to, float penSize)
    {
        float step = Mathf.Max(1f, penSize / 4f);
        int count = Mathf.Max(1, Mathf.CeilToInt(Vector2.Distance(from, to) / step));
        Vector2[] points = new Vector2[count];
        for (int i = 1; i <= count; i++)
        {
            points[i - 1] = Vector2.Lerp(from, to, (float)i / count);
        }
        return points;
    }

    // The canvas shown over the area the picture had; without a picture, at 100 pixels to the
    // unit round the origin.
    private static Sprite CanvasSprite(Texture2D canvas, Sprite picture)
    {
        if (picture == null)
        {
            return SpriteLoader.MakeSprite(canvas);
        }
        Bounds area = picture.bounds;
        Vector2 pivot = new Vector2(-area.min.x / area.size.x, -area.min.y / area.size.y);
        Sprite sprite = Sprite.Create(canvas, new Rect(0, 0, canvas.width, canvas.height), pivot, canvas.width / area.size.x, 0, SpriteMeshType.FullRect);
        sprite.name = canvas.name;
        return sprite;
    }

    // Every pixel the source's own colour (fill null) or fill.
    private void Fill(Color? fill)
    {
        Color[] pixels = new Color[m_source.Length];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = fill.HasValue ? fill.Value : m_source[i];
        }
        m_canvas.SetPixels(pixels);
        m_canvas.Apply();
    }

    private void Dab(Vector2 center, Texture2D pen, float scale)
    {
        int width = m_canvas.width;
        float size = PenSize(pen, scale);
        float half = size / 2f;
        int xMin = Mathf.Max(0, Mathf.FloorToInt(center.x - half));
        int xMax = Mathf.Min(width - 1, Mathf.CeilToInt(center.x + half));
        int yMin = Mathf.Max(0, Mathf.FloorToInt(center.y - half));
        int yMax = Mathf.Min(m_canvas.height - 1, Mathf.CeilToInt(center.y + half));
        for (int y = yMin; y <= yMax; y++)
        {
            for (int x = xMin; x <= xMax; x++)
            {
                float alpha = PenAlpha(pen, size, x + 0.5f - center.x, y + 0.5f - center.y);
                if (alpha > 0f)
                {
                    Color target = isEraser ? Color.clear : m_source[y * width + x];
                    m_canvas.SetPixel(x, y, Color.Lerp(m_canvas.GetPixel(x, y), target, alpha));
                }
            }
        }
    }
}
