// Stand-in for the third-party 2D particle plug-in's emitter component (headless .NET build):
// nothing is drawn, but a play lasts its duration, and with autoRemove set the object is
// destroyed once a play ends.
using UnityEngine;

public class Particle2DSystem : MonoBehaviour
{
    public string sortingLayerName = "Default";
    public int sortingOrder;
    public bool autoRemove;
    public float duration = 1f;

    float m_playTime = -1f;

    // Host: whether the emitter is playing.
    public bool isPlaying
    {
        get { return m_playTime >= 0f; }
    }

    public void Play()
    {
        foreach (Particle2DSystem system in GetComponentsInChildren<Particle2DSystem>(true))
        {
            system.m_playTime = 0f;
        }
    }

    public void Stop(bool withChildren = true)
    {
        foreach (Particle2DSystem system in withChildren ? GetComponentsInChildren<Particle2DSystem>(true) : new[] { this })
        {
            system.m_playTime = -1f;
        }
    }

    void Update()
    {
        if (m_playTime < 0f)
        {
            return;
        }
        m_playTime += Time.deltaTime;
        if (m_playTime >= duration)
        {
            m_playTime = -1f;
            if (autoRemove)
            {
                Destroy(gameObject);
            }
        }
    }
}
