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
    }

    // Plays until stopped (a looping system); playing is not started on awake, only by Play.
    public sealed class ParticleSystem : Component
    {
        [NonSerialized] bool m_playing;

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
            get { return m_playing; }
        }

        public void Play()
        {
            foreach (ParticleSystem ps in Targets())
            {
                ps.m_playing = true;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in Targets())
            {
                ps.m_playing = false;
            }
        }

        ParticleSystem[] Targets()
        {
            return m_gameObject.GetComponentsInChildren<ParticleSystem>(true);
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
