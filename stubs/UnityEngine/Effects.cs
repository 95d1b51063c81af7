// Stand-in for UnityEngine's line and particle renderers (headless .NET build): a line keeps its
// points, a particle system its playing state; nothing is drawn and no particles are simulated.
using System;

namespace UnityEngine
{
    // Its points are in world space (Unity's default).
    public sealed class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get { return m_Positions.Length; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException("positionCount can not be negative");
                }
                Array.Resize(ref m_Positions, value);
            }
        }

        [Obsolete("Use positionCount instead.")]
        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.GetPosition index out of bounds!");
                return Vector3.zero;
            }
            return m_Positions[index];
        }

        public override Bounds bounds
        {
            get
            {
                if (m_Positions.Length == 0)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds b = new Bounds(m_Positions[0], Vector3.zero);
                foreach (Vector3 p in m_Positions)
                {
                    b.Encapsulate(p);
                }
                return b;
            }
        }
    }

    // Plays until stopped (a looping system); playing is not started on awake, only by Play.
    public sealed class ParticleSystem : Component
    {
        [NonSerialized] bool m_playing;
        [NonSerialized] bool m_paused;

        // A particle system always comes with its renderer, as in Unity.
        internal override void UpdateState()
        {
            if (!m_destroyed && m_gameObject != null && m_gameObject.GetComponent<ParticleSystemRenderer>() == null)
            {
                m_gameObject.AttachComponent(new ParticleSystemRenderer());
            }
        }

        public bool isPlaying
        {
            get { return m_playing && !m_paused; }
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.m_playing = true;
                ps.m_paused = false;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.m_playing = false;
                ps.m_paused = false;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.m_paused = ps.m_playing;
            }
        }

        // Removes the particles; there are none to remove here.
        public void Clear(bool withChildren = true)
        {
        }

        ParticleSystem[] Targets(bool withChildren)
        {
            return withChildren ? m_gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
