/*
 * Abstract base for game pages built on BasePageManager. Start subscribes to the plugin's ad show
 * and ad remove events and stores this page as the static instance, and OnDestroy unsubscribes
 * them. When preloading completes, the loading screen is removed and the overridable
 * OnLoadingRemoved hook runs. Sounds play one-shot through an AudioSource that is added on first
 * use, and a shared counter lets PlayRandomSound fire only on every randCount-th call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public abstract class GamePageManager : BasePageManager
{
    [Header("Particles")]
    public ParticleSystem levelfinishParticle;
    public ParticleSystem togetherParticle;
    public ParticleSystem quanpingParticle;
    public ParticleSystem quanpingsmallParticle;

    [HideInInspector] public bool STEP_1 = false;//每关的实现方式不同
    [HideInInspector] public bool STEP_2 = false;
    [HideInInspector] public bool STEP_3 = false;
    [HideInInspector] public bool STEP_4 = false;
    [HideInInspector] public bool STEP_5 = false;

    public static GamePageManager gamePageInstance;

	private float gameTime;

    protected override void Start()
    {
        base.Start();
        PluginManager.Instance.OnAdsShowHandler += OnAdsShowHandler;
        PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemoveHandler;
        gamePageInstance = this;
    }
	private void OnAdsShowHandler(AdType adType)
	{
		if( adType == AdType.ONREINSTALL )
		{
			// Stores the start time; OnAdsRemoveHandler later turns this into elapsed seconds.
			gameTime = Time.realtimeSinceStartup;
			Debug.Log( "广告开始加载，TimeScale变成0=======================" );
		}
	}

	private void OnAdsRemoveHandler(AdType adType)
	{
		if( adType == AdType.ONREINSTALL )
		{
			// realtimeSinceStartup ignores Time.timeScale, so a show at 10.0 and a remove at 12.5
			// leave gameTime at 2.5 seconds.
			gameTime = Time.realtimeSinceStartup - gameTime;

			Debug.Log( "广告开始加载，TimeScale变成1=======================" + gameTime );
		}
	}

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        RemoveLoading();
    }
    protected override void displayPreLoadTextures()
    {
        base.displayPreLoadTextures();
    }


    protected void RemoveLoading()
    {
        if (SceneLoading.current)
        {
            // When a loading screen exists, OnLoadingRemoved waits for its removal callback;
            // otherwise it runs at once.
            SceneLoading.current.OnRemoved += (loading) =>
            {
                OnLoadingRemoved();
            };
            SceneLoading.current.Remove();
        }
        else
        {
            OnLoadingRemoved();
        }
    }

	protected virtual void OnLoadingRemoved()
	{
	}
	

	protected virtual void OnUnlockContents()
	{
	}

	protected virtual void OnUnlockLevels()
	{
	}


	private AudioSource m_soundAudio;

	private AudioSource soundAudio
	{
		get
		{
			// Added to this object on first use and reused for every later one-shot sound.
			if (m_soundAudio == null)
			{
				m_soundAudio = gameObject.AddComponent<AudioSource>();
				m_soundAudio.loop = false;
				m_soundAudio.playOnAwake = false;
			}
			return m_soundAudio;
		}
	}

	protected string[] sounds = new string[]
	{
		"common 1",
		"common 2",
		"common 3",
		"common 4",
		"common 5",
		"common 6",
		"common 7",
		"common 8",
		"common 9"
	};

    int m_soundIndex = -1;

	public void SetSounds(string[] snd)
	{
		sounds = snd;
	}

	protected int randCount = 3;

	/// <summary>
	/// Starting at randCount makes the first PlayRandomSound call wrap to 0 and play;
	/// ResetSoundRandCount restores this state.
	/// </summary>
	private int m_randCount = 3;

	public void ResetSoundRandCount()
	{
		m_randCount = randCount;
	}

	public void PlayRandomSound()
	{
		// With randCount 3 the counter goes 1, 2, 0, so a sound plays on every third call;
		// PlayAudio and PlayRandomSoundImmediately also advance the same counter.
		m_randCount++;
		if (m_randCount >= randCount)
		{
			m_randCount = 0;
		}
		if (m_randCount == 0)
		{
			while (true)
			{
				var index = UnityEngine.Random.Range(0, sounds.Length);
				// Redraws until the index differs from the last one played, unless fewer than two
				// sounds exist.
				if (m_soundIndex != index || sounds.Length < 2)
				{
                    m_soundIndex = index;
                    break;
				}
			}
            AudioClip ac = Resources.Load<AudioClip>(sounds[m_soundIndex]);
            soundAudio.PlayOneShot(ac, 1f);
        }
	}

    public void PlayRandomSoundImmediately()
    {
        // Plays regardless of the counter but still advances it, which brings the next counted
        // PlayRandomSound sound closer.
        m_randCount++;
        while (true)
        {
            var index = UnityEngine.Random.Range(0, sounds.Length);
            if (m_soundIndex != index || sounds.Length < 2)
            {
                m_soundIndex = index;
                break;
            }
        }
        AudioClip ac = Resources.Load<AudioClip>(sounds[m_soundIndex]);
        soundAudio.PlayOneShot(ac, 1f);
    }


    /// <summary>
    /// Passing addRandomCount false plays the clip without touching the PlayRandomSound counter.
    /// </summary>
    public void PlayAudio(string path,bool addRandomCount=true)
    {
        if(addRandomCount)
        {
        	m_randCount++;
        }
        AudioClip ac = Resources.Load<AudioClip>(path);
        soundAudio.PlayOneShot(ac, 1f);
    }
    public void StopSound()
    {
    }

    protected override void OnDestroy()
    {
        PluginManager.Instance.OnAdsShowHandler -= OnAdsShowHandler;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemoveHandler;
        base.OnDestroy();
    }
}
