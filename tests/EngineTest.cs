using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine: no objects, time zero, no input, no saved prefs and
/// no event listeners. The log is kept so a test can see what the game reported.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected const float Dt = 1f / 60f;
    protected readonly List<string> m_log = new List<string>();

    protected EngineTest()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Messenger.Cleanup();
        // A loading page that a previous test left open leaves the pointer taken by the UI.
        InputUtil.isOnUI = false;
        Application.logMessageReceived += OnLog;
    }

    public virtual void Dispose()
    {
        Application.logMessageReceived -= OnLog;
    }

    void OnLog(string message, string stackTrace, LogType type)
    {
        m_log.Add(type + ": " + message);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step(Dt);
        }
    }

    protected static void Seconds(float seconds)
    {
        Engine.Run(seconds, Dt);
    }

    protected static void Tap(GameObject go)
    {
        ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    protected static bool Played(string path)
    {
        string clip = path.Substring(path.LastIndexOf('/') + 1);
        foreach (AudioSource source in AudioManager.Instance.GetComponents<AudioSource>())
        {
            if (source.clip != null && source.clip.name == clip)
            {
                return true;
            }
        }
        return false;
    }
}
