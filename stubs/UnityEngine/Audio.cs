// Stand-in for UnityEngine's audio (headless .NET build): nothing is heard, but a source plays
// its clip for the clip's length (a blank clip has none), so isPlaying tells what would sound.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        float m_startTime = -1f;

        public bool isPlaying
        {
            get
            {
                if (m_startTime < 0f || clip == null || Time.time < m_startTime)
                {
                    return false;
                }
                return loop || Time.time < m_startTime + clip.length;
            }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            m_startTime = Time.time + delay;
        }

        public void Stop()
        {
            m_startTime = -1f;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }
}
