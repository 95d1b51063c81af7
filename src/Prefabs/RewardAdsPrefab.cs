using UnityEngine;

/// <summary>
/// The prefab "Prefab/RewardAds": the SDK's rewarded video on a full-screen UI object. The
/// video itself is the SDK's.
/// </summary>
public static class RewardAdsPrefab
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        Resources.Register("Prefab/RewardAds", Build);
    }

    static void Build()
    {
        GameObject ads = new GameObject("RewardAds", typeof(RectTransform));
        ads.AddComponent<RewardAds>();
    }
}
