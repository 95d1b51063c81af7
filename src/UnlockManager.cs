using UnityEngine;

/// <summary>
/// Keeps in PlayerPrefs what the player has unlocked (everything, food, decorations, no ads),
/// how many levels were completed since the last rate prompt, and whether the player has rated
/// the game.
/// </summary>
public class UnlockManager
{
    private const string LvCompleteCountKey = "LvCompleteCount";
    private const string RateusedKey = "Rateused";
    private const string AllUnlockedKey = "AllUnlocked";
    private const string FoodUnlockedKey = "FoodUnlocked";
    private const string DecorationUnlockedKey = "DecorationUnlocked";
    private const string AdsUnlockedKey = "AdsUnlocked";

    private static UnlockManager m_instance;

    public static UnlockManager instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new UnlockManager();
            }
            return m_instance;
        }
    }

    public bool isAllUnlocked
    {
        get { return GetFlag(AllUnlockedKey); }
        set { SetFlag(AllUnlockedKey, value); }
    }

    public bool isFoodUnlocked
    {
        get { return GetFlag(FoodUnlockedKey); }
        set { SetFlag(FoodUnlockedKey, value); }
    }

    public bool isDecorationUnlocked
    {
        get { return GetFlag(DecorationUnlockedKey); }
        set { SetFlag(DecorationUnlockedKey, value); }
    }

    public bool isAdsUnlocked
    {
        get { return GetFlag(AdsUnlockedKey); }
        set { SetFlag(AdsUnlockedKey, value); }
    }

    /// <summary>
    /// Records a pack that was paid for and tells the levels, with the pack's number in the shop
    /// (0 everything, 1 food, 2 decorations). Everything also removes the ads, as the no-ads pack
    /// does, which has no event.
    /// </summary>
    public void UnlockAll()
    {
        isAllUnlocked = true;
        PluginManager.Instance.IsAdRemovedByIAP = true;
        Messenger.DispatchEvent<int>("event_unlock_all", 0);
    }

    public void UnlockFood()
    {
        isFoodUnlocked = true;
        Messenger.DispatchEvent<int>("event_unlock_food", 1);
    }

    public void UnlockDecoration()
    {
        isDecorationUnlocked = true;
        Messenger.DispatchEvent<int>("event_unlock_decoration", 2);
    }

    public void UnlockAds()
    {
        isAdsUnlocked = true;
        PluginManager.Instance.IsAdRemovedByIAP = true;
    }

    /// <summary>
    /// Counts one more completed level.
    /// </summary>
    public void SaveLvCompleteCount()
    {
        PlayerPrefs.SetInt(LvCompleteCountKey, GetLvCompleteCount() + 1);
    }

    public int GetLvCompleteCount()
    {
        return PlayerPrefs.GetInt(LvCompleteCountKey, 0);
    }

    public void ResetLvCompleteCount()
    {
        PlayerPrefs.SetInt(LvCompleteCountKey, 0);
    }

    /// <summary>
    /// Remembers that the player went to rate the game, so the rate prompt is not offered again.
    /// </summary>
    public void SaveRateused()
    {
        SetFlag(RateusedKey, true);
    }

    public bool GetRateused()
    {
        return GetFlag(RateusedKey);
    }

    private bool GetFlag(string key)
    {
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    private void SetFlag(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
