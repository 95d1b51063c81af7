using UnityEngine;

/// <summary>
/// Measures how much of a picture a pen has gone over. It keeps its own record, a mark for every
/// step-th pixel of the picture, set where the pen's dabs have covered it; Progress is the part of the picture's visible pixels (alpha above zero) that is marked,
/// from 0 to 1. The picture, pen and scale come from SetDataByTexture, or else from the
/// RenderTexturePainter on the same object when the checker is reset or first drawn on. The pen
/// goes as the painter's does, through the camera onto the picture.
/// </summary>
public class PaintCompleteChecker : MonoBehaviour
{
    private const int DefaultStep = 4;

    private Texture2D m_source;
    private Texture2D m_pen;
    private float m_penScale = 1f;
    private int m_step = DefaultStep;
    private bool m_isSet;

    private bool[] m_marked;
    private int m_width;
    private int m_height;
    private bool[] m_counted;
    private int m_total;
    private int m_covered;
    private bool m_isDrawing;
    private Vector2 m_lastPoint;

    public float Progress
    {
        get { return m_total == 0 ? 0f : (float)m_covered / m_total; }
    }

    /// <summary>
    /// Measures source with pen at brushScale, looking at every step-th pixel.
    /// </summary>
    public void SetDataByTexture(Texture2D source, Texture2D pen, float brushScale, int step)
    {
        m_source = source;
        m_pen = pen;
        m_penScale = brushScale;
        m_step = step;
        m_isSet = true;
        Build();
    }

    /// <summary>
    /// Clears what has been measured.
    /// </summary>
    public void Reset()
    {
        if (!m_isSet)
        {
            TakePainter();
        }
        Build();
    }

    /// <summary>
    /// A stroke, as the painter's Drawing: each call covers the line from the stroke's last point.
    /// </summary>
    public void Drawing(Vector3 screenPos, Camera camera = null)
    {
        if (!Ready())
        {
            return;
        }
        Vector2 point = RenderTexturePainter.ToPixel(transform, screenPos, camera, m_source.width, m_source.height);
        if (m_isDrawing)
        {
            foreach (Vector2 p in RenderTexturePainter.Line(m_lastPoint, point, RenderTexturePainter.PenSize(m_pen, m_penScale)))
            {
                Dab(p);
            }
        }
        else
        {
            Dab(point);
        }
        m_lastPoint = point;
        m_isDrawing = true;
    }

    /// <summary>
    /// One dab at screenPos, apart from any stroke (the callers never ask for drawLine).
    /// </summary>
    public void ClickDraw(Vector3 screenPos, Camera camera = null, bool drawLine = false)
    {
        EndDraw();
        Drawing(screenPos, camera);
        EndDraw();
    }

    public void EndDraw()
    {
        m_isDrawing = false;
    }

    private void TakePainter()
    {
        RenderTexturePainter painter = GetComponent<RenderTexturePainter>();
        if (painter != null && painter.sourceTexture != null)
        {
            m_source = (Texture2D)painter.sourceTexture;
            m_pen = painter.penTex;
            m_penScale = painter.brushScale;
            m_step = DefaultStep;
        }
    }

    private bool Ready()
    {
        if (m_marked == null)
        {
            Reset();
        }
        return m_marked != null;
    }

    // The record has one mark per step-th pixel of the source; the visible ones are counted.
    private void Build()
    {
        m_isDrawing = false;
        if (m_source == null)
        {
            m_marked = null;
            m_total = 0;
            m_covered = 0;
            return;
        }
        m_width = (m_source.width + m_step - 1) / m_step;
        m_height = (m_source.height + m_step - 1) / m_step;
        m_marked = new bool[m_width * m_height];
        m_counted = new bool[m_width * m_height];
        m_total = 0;
        m_covered = 0;
        for (int y = 0; y < m_height; y++)
        {
            for (int x = 0; x < m_width; x++)
            {
                if (m_source.GetPixel(x * m_step, y * m_step).a > 0f)
                {
                    m_counted[y * m_width + x] = true;
                    m_total++;
                }
            }
        }
    }

    private void Dab(Vector2 center)
    {
        float size = RenderTexturePainter.PenSize(m_pen, m_penScale);
        float half = size / 2f;
        int xMin = Mathf.Max(0, Mathf.FloorToInt((center.x - half) / m_step));
        int xMax = Mathf.Min(m_width - 1, Mathf.CeilToInt((center.x + half) / m_step));
        int yMin = Mathf.Max(0, Mathf.FloorToInt((center.y - half) / m_step));
        int yMax = Mathf.Min(m_height - 1, Mathf.CeilToInt((center.y + half) / m_step));
        for (int y = yMin; y <= yMax; y++)
        {
            for (int x = xMin; x <= xMax; x++)
            {
                // The sample stands for the source pixel (x * step, y * step); its centre is
                // half a pixel in.
                float dx = x * m_step + 0.5f - center.x;
                float dy = y * m_step + 0.5f - center.y;
                if (RenderTexturePainter.PenAlpha(m_pen, size, dx, dy) <= 0.5f || m_marked[y * m_width + x])
                {
                    continue;
                }
                m_marked[y * m_width + x] = true;
                if (m_counted[y * m_width + x])
                {
                    m_covered++;
                }
            }
        }
    }
}
