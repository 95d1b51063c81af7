/*
 * Drives the shop, the unlock popup and the level lock by tapping buttons on layers spawned under
 * a shared canvas, then checks ownership flags, recorded unlock events and the SDK's shown alerts.
 * The constructor builds the canvas and subscribes a recorder to each unlock event. Helpers open
 * the shop, tap buttons under a layer's root, and build a gate whose request opens the popup.
 * Tests set Billing.SetPaid and RewardAds.SetCompleted before tapping, then advance frames or
 * seconds so closes and spawns finish before asserting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The full shop, the unlock popup with its rewarded video, and the purchases behind them:
/// billing answers unpaid and videos are skipped unless a test says otherwise.
/// </summary>
public class ShopTests : EngineTest
{
    /// <summary>
    /// The theory data shows the int payload: 0 for all, 1 for food and 2 for decoration.
    /// </summary>
    static readonly string[] UnlockEvents = { "event_unlock_all", "event_unlock_food", "event_unlock_decoration" };

    GameObject m_canvas;
    readonly List<string> m_events = new List<string>();

    public ShopTests()
    {
        m_canvas = HomeTests.Canvas();
        foreach (string name in UnlockEvents)
        {
            // Each entry is stored as "name:type" so tests can compare the exact sequence, for
            // example "event_unlock_food:1".
            Messenger.AddListener<int>(name, type => m_events.Add(name + ":" + type));
        }
    }

    public override void Dispose()
    {
        // netAvailable is static, so one test's offline setting would otherwise carry into later
        // tests.
        PluginManager.netAvailable = true;
        base.Dispose();
    }

    // What the player owns, as "all food dec ads" flags and the SDK's ad removal.
    static string Owned()
    {
        UnlockManager u = UnlockManager.instance;
        // Each flag adds a word with a trailing space. Food alone gives "food ", food plus ads
        // gives "food ads noads", and nothing owned gives "".
        return (u.isAllUnlocked ? "all " : "") + (u.isFoodUnlocked ? "food " : "") + (u.isDecorationUnlocked ? "dec " : "")
            + (u.isAdsUnlocked ? "ads " : "") + (PluginManager.Instance.IsAdRemovedByIAP ? "noads" : "");
    }

    Transform OpenShop()
    {
        ShopPopUpController.ShowShop(m_canvas.transform);
        Frames(1);
        // Find returns null if the layer is not there after the frame, and Tap would then throw.
        return m_canvas.transform.Find("ShopLayer(Clone)");
    }

    void Tap(Transform layer, string button)
    {
        // Buttons sit under "root/". A missing one makes Find return null, and .gameObject throws.
        HomeTests.Tap(layer.Find("root/" + button).gameObject);
    }

    // A scroll's gate with the locked items "a" and "b"; asks for "a", which opens the popup.
    RewardManager Gate(bool decoration, out Transform popup)
    {
        RewardManager gate = new GameObject("scroll").AddComponent<RewardManager>();
        gate.m_isDecoration = decoration;
        gate.m_lockedItems.AddRange(new[] { "a", "b" });
        // Requeset returns true while the item is still locked. Here that opens the popup, and
        // later asserts use it to probe lock state.
        Assert.True(gate.Requeset(new GameObject("a")));
        Frames(1);
        popup = m_canvas.transform.Find("MiniShopLayer(Clone)");
        return gate;
    }

    [Theory]
    [InlineData("fullPack", "event_unlock_all:0", "all noads")]
    [InlineData("foodPack", "event_unlock_food:1", "food ")]
    [InlineData("decPack", "event_unlock_decoration:2", "dec ")]
    [InlineData("adsPack", null, "ads noads")]
    public void APackTappedInTheShopIsBoughtOnlyWhenTheStoreIsPaid(string pack, string unlockEvent, string owned)
    {
        Transform shop = OpenShop();
        Tap(shop, pack);
        // With billing unpaid, the first tap buys nothing and raises no event.
        Assert.Equal("", Owned());
        Assert.Empty(m_events);

        Billing.SetPaid(true);
        Tap(shop, pack);
        Assert.Equal(owned, Owned());
        // A null unlockEvent expects no events, because adsPack raises none.
        Assert.Equal(unlockEvent == null ? new string[0] : new[] { unlockEvent }, m_events);
        Seconds(1f);
        Assert.True(shop != null);

        Tap(shop, "close");
        Seconds(0.5f);
        Assert.True(shop == null);
    }

    [Fact]
    public void AnOwnedPackAnswersWithTheAlertInsteadOfBuying()
    {
        Billing.SetPaid(true);
        UnlockManager.instance.isAllUnlocked = true;
        Transform shop = OpenShop();
        // With isAllUnlocked set, both decPack and fullPack answer with the "this package" alert.
        Tap(shop, "decPack");
        Tap(shop, "fullPack");
        UnlockManager.instance.isAllUnlocked = false;
        UnlockManager.instance.isFoodUnlocked = true;
        UnlockManager.instance.isDecorationUnlocked = true;
        UnlockManager.instance.isAdsUnlocked = true;
        Tap(shop, "foodPack");
        // When food, decoration and ads are owned separately, fullPack gives the "other four
        // packages" alert and still does not set isAllUnlocked.
        Tap(shop, "fullPack");
        Assert.Equal(new[]
        {
            "alert: You have already purchased this package!",
            "alert: You have already purchased this package!",
            "alert: You have already purchased this package!",
            "alert: You have already purchased the other four packages!"
        }, PluginManager.Instance.internalSDk.shown);
        Assert.Empty(m_events);
        Assert.False(UnlockManager.instance.isAllUnlocked);
    }

    [Fact]
    public void RestoreAppliesAgainWhatTheStoreReportsOwned()
    {
        Transform shop = OpenShop();
        Tap(shop, "restorePack");
        Assert.Equal("", Owned());

        Billing.SetPaid(true);
        Tap(shop, "foodPack");
        Tap(shop, "adsPack");
        // Local prefs and the ad flag are wiped, and billing is unpaid, yet restore reapplies food
        // and ads. Only food raises an event.
        PlayerPrefs.DeleteAll();
        PluginManager.Instance.IsAdRemovedByIAP = false;
        Billing.SetPaid(false);
        m_events.Clear();
        Tap(shop, "restorePack");
        Assert.Equal("food ads noads", Owned());
        Assert.Equal(new[] { "event_unlock_food:1" }, m_events);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheFreeVideoUnlocksTheItemOnlyWhenWatchedToTheEnd(bool completed)
    {
        RewardAds.SetCompleted(completed);
        Transform popup;
        RewardManager gate = Gate(false, out popup);
        Tap(popup, "getFreePack");
        Assert.NotNull(m_canvas.transform.Find("RewardAds(Clone)"));
        // After two frames the popup and video layer are gone whether or not the video completed.
        Frames(2);
        Assert.True(popup == null);
        Assert.Null(m_canvas.transform.Find("RewardAds(Clone)"));
        // A skipped video leaves "a" locked, so the result is true. "b" stays locked either way,
        // and no pack becomes owned.
        Assert.Equal(!completed, gate.Requeset(new GameObject("a")));
        Assert.True(gate.Requeset(new GameObject("b")));
        Assert.Equal("", Owned());
    }

    [Fact]
    public void WithoutANetworkTheVideoShowsTheAlertAndThePopupStays()
    {
        PluginManager.netAvailable = false;
        RewardAds.SetCompleted(true);
        Transform popup;
        RewardManager gate = Gate(false, out popup);
        Tap(popup, "getFreePack");
        Frames(2);
        // Offline, the only output is the alert. No video spawns, the popup stays, and "a" stays
        // locked.
        Assert.Single(PluginManager.Instance.internalSDk.shown);
        Assert.StartsWith("alert: Unlocking requires an internet connection", PluginManager.Instance.internalSDk.shown[0]);
        Assert.Null(m_canvas.transform.Find("RewardAds(Clone)"));
        Assert.True(popup != null);
        Assert.True(gate.Requeset(new GameObject("a")));
    }

    [Fact]
    public void TheUnlockPopupOffersItsKindOfPackBuysItAndClosesOrOpensTheShop()
    {
        Transform popup;
        RewardManager gate = Gate(true, out popup);
        // A decoration gate shows only its own kind of pack.
        Assert.False(popup.Find("root/foodPack").gameObject.activeSelf);
        Assert.True(popup.Find("root/decPack").gameObject.activeSelf);
        Tap(popup, "shopPack");
        Assert.NotNull(m_canvas.transform.Find("ShopLayer(Clone)"));

        // The unpaid tap leaves the popup open and "b" still locked.
        Tap(popup, "decPack");
        Assert.True(popup != null);
        Assert.True(gate.Requeset(new GameObject("b")));

        Billing.SetPaid(true);
        Tap(popup, "decPack");
        Assert.Equal(new[] { "event_unlock_decoration:2" }, m_events);
        Seconds(0.5f);
        Assert.True(popup == null);
        // Buying the pack unlocks every item of the gate, not just the requested one.
        Assert.False(gate.Requeset(new GameObject("a")));
        Assert.False(gate.Requeset(new GameObject("b")));
    }

    // A level opened with its lock picture, which it returns.
    Image LevelLock()
    {
        cottoncandy.CottonCandy level = new GameObject("CottonCandy").AddComponent<cottoncandy.CottonCandy>();
        // The lock is assigned before the frame runs, so the level sees it when it starts.
        level.ScreenLock = new GameObject("lock", typeof(RectTransform), typeof(Image));
        Frames(1);
        return level.ScreenLock.GetComponent<Image>();
    }

    [Fact]
    public void TheLevelLockLiftsWhenTheFoodIsBoughtAndStaysLiftedNextVisit()
    {
        Image screenLock = LevelLock();
        Assert.True(screenLock.enabled);
        Billing.SetPaid(true);
        Transform shop = OpenShop();
        Tap(shop, "decPack");
        Assert.True(screenLock.enabled);
        Tap(shop, "foodPack");
        Assert.False(screenLock.enabled);
        // A freshly opened level starts unlocked, so the food purchase persists across visits.
        Assert.False(LevelLock().enabled);
    }
}
