/*
 * A single AudioManager is made on first use of Instance and kept across scene loads. Every sound
 * is an AudioSource added to its object. Music and effect sources are kept per key in two
 * dictionaries, so a path loaded once reuses its source and clip. The background has one source,
 * which is reused for each new clip.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's audio by resource path: one background music, looping or long music clips
/// (stopped by path), and sound effects (with a delay, stopped by path).
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager m_instance;

    private AudioSource m_bgSource;
    private Dictionary<string, AudioSource> m_musicSources = new Dictionary<string, AudioSource>();
    private Dictionary<string, AudioSource> m_effectSources = new Dictionary<string, AudioSource>();
    /// <summary>
    /// The last volume set is kept here, so the background source made on first play starts at it;
    /// the setter also updates a source that already exists.
    /// </summary>
    private float m_bgMusicVolume = 1f;

    public static AudioManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("[AudioManager]");
                m_instance = go.AddComponent<AudioManager>();
                DontDestroyOnLoad(go);
            }
            return m_instance;
        }
    }

    public float bgMusicVolume
    {
        set
        {
            m_bgMusicVolume = value;
            if (m_bgSource != null)
            {
                m_bgSource.volume = value;
            }
        }
    }

    AudioSource NewSource(AudioClip clip, float volume, bool loop)
    {
        // Each source is a new component on this one object. Turning playOnAwake off keeps it
        // silent until Play is called.
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        return source;
    }

    public void PlayBgMusic(string path, bool loop)
    {
        PlayBgMusic(Resources.Load<AudioClip>(path), loop);
    }

    public void PlayBgMusic(AudioClip clip)
    {
        PlayBgMusic(clip, true);
    }

    void PlayBgMusic(AudioClip clip, bool loop)
    {
        // Only the first call creates the source. Later calls swap the clip on that same source,
        // so new background music replaces the old rather than layering over it.
        if (m_bgSource == null)
        {
            m_bgSource = NewSource(clip, m_bgMusicVolume, loop);
        }
        m_bgSource.clip = clip;
        m_bgSource.loop = loop;
        m_bgSource.Play();
    }

    public void StopBgMusic()
    {
        if (m_bgSource != null)
        {
            m_bgSource.Stop();
        }
    }

    /// <summary>
    /// Plays the music at path; while it already plays, it starts over only when replay is set.
    /// </summary>
    public void PlayMusic(string path, float volume = 1f, bool loop = true, bool replay = true)
    {
        AudioSource source;
        // The first call for a path loads the clip and makes its source. For example, after
        // PlayMusic("a", 0.5f), a call of PlayMusic("a", 1f, true, false) while "a" still plays
        // returns early and keeps volume 0.5.
        if (!m_musicSources.TryGetValue(path, out source))
        {
            source = NewSource(Resources.Load<AudioClip>(path), volume, loop);
            m_musicSources[path] = source;
        }
        else if (source.isPlaying && !replay)
        {
            return;
        }
        source.volume = volume;
        source.loop = loop;
        source.Play();
    }

    public void PlayMusic(AudioClip clip)
    {
        // The key is the clip's name, in the same dictionary as path keys. An existing source for
        // that key just plays again with its stored volume and loop.
        PlayMusic(clip.name, clip);
    }

    void PlayMusic(string key, AudioClip clip)
    {
        AudioSource source;
        if (!m_musicSources.TryGetValue(key, out source))
        {
            source = NewSource(clip, 1f, true);
            m_musicSources[key] = source;
        }
        source.Play();
    }

    public void StopMusicByPath(string path)
    {
        AudioSource source;
        if (m_musicSources.TryGetValue(path, out source))
        {
            source.Stop();
        }
    }

    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
    {
        AudioSource source;
        // There is one source per path, so playing an effect again restarts that source instead of
        // overlapping a second copy.
        if (!m_effectSources.TryGetValue(path, out source))
        {
            source = NewSource(Resources.Load<AudioClip>(path), volume, false);
            m_effectSources[path] = source;
        }
        source.volume = volume;
        source.PlayDelayed(delay);
    }

    public void StopSoundEffect(string path)
    {
        AudioSource source;
        if (m_effectSources.TryGetValue(path, out source))
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Stops the music and sound effects; the background music too when stopBgMusic is set.
    /// </summary>
    public void StopAll(bool stopBgMusic = false)
    {
        // Stopped sources stay in the dictionaries, so the next play of the same key reuses them.
        foreach (AudioSource source in m_musicSources.Values)
        {
            source.Stop();
        }
        foreach (AudioSource source in m_effectSources.Values)
        {
            source.Stop();
        }
        if (stopBgMusic)
        {
            StopBgMusic();
        }
    }
}
