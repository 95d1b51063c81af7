// Stand-in for the vendor SDK's rewarded video (headless .NET build), the component on the
// prefab "Prefab/RewardAds". No video is shown: on its first frame it reports the video skipped,
// unless a test's own call to SetCompleted said the player watches it to the end, then it goes.
using System;
using UnityEngine;

public class RewardAds : MonoBehaviour
{
    static bool s_completed;

    // The reward the SDK is set up to give for a video.
    const string RewardItem = "unlock";
    const int RewardAmount = 1;

    public event Action<string, int, bool> OnReward;

    static RewardAds()
    {
        Engine.ResetHook += () => s_completed = false;
    }

    // Test-facing: whether the videos that follow are watched to the end.
    public static void SetCompleted(bool completed)
    {
        s_completed = completed;
    }

    void Start()
    {
        if (OnReward != null)
        {
            OnReward(RewardItem, RewardAmount, !s_completed);
        }
        Destroy(gameObject);
    }
}
