/*
 * Drives the home scene and its UI pieces through the EngineTest harness. Each test builds its own
 * GameObjects, wires them to the component under test, then advances frames or seconds and taps,
 * presses keys or dispatches Messenger events before asserting on active flags, the log, played
 * sounds, opened URLs and the active scene. Canvas, ButtonBar, Button and Home are the shared
 * builders, and IceCreamTests also calls Canvas. Most tests wait 0.5 or 0.6 seconds between taps
 * because the bar ignores a second tap within half a second of an accepted one, as
 * ATapIsGuardedForHalfASecond pins down.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The home page, the button bar, the ingredient menu, the rate-us and confirm popups and the
/// finger hint, driven through taps, keys, Messenger events and frames.
/// </summary>
public class HomeTests : EngineTest
{
    /// <summary>
    /// Every button the home page owns. Home passes this same array as both names and popping, so
    /// each button starts inactive with a UIEffect. The first five are expected to appear once the
    /// logo has shown, and HomeStr is expected to stay hidden.
    /// </summary>
    static readonly string[] HomeButtons =
    {
        GameUIManager.HomeStartStr, GameUIManager.HomeShopStr, GameUIManager.HomeRateStr,
        GameUIManager.HomePolicyStr, GameUIManager.MoreGameStr, GameUIManager.HomeStr
    };

    /// <summary>
    /// A bare RectTransform object named Canvas. The popup and shop cases later find what they
    /// create under it, such as the RateUsPopUp and ShopLayer(Clone), so it must exist before those
    /// taps.
    /// </summary>
    internal static GameObject Canvas()
    {
        return new GameObject("Canvas", typeof(RectTransform));
    }

    // The bar with one direct child per name; those given in popping carry a UIEffect and start
    // hidden.
    internal static GameUIManager ButtonBar(string[] names, params string[] popping)
    {
        // Buttons are looked up later by exact name with transform.Find, so each name must be a
        // unique direct child of this object.
        GameObject bar = new GameObject("GameUI", typeof(RectTransform));
        foreach (string name in names)
        {
            GameObject button = new GameObject(name, typeof(RectTransform));
            button.transform.SetParent(bar.transform, false);
            // IndexOf gives -1 for a name not in popping. With no extra arguments popping is an
            // empty array, so by default every button is active and has no UIEffect.
            if (System.Array.IndexOf(popping, name) >= 0)
            {
                button.SetActive(false);
                button.AddComponent<UIEffect>();
            }
        }
        // The GameUIManager is attached only after every child button exists, so the children are
        // already in place when the component is added.
        return bar.AddComponent<GameUIManager>();
    }

    static GameObject Button(GameUIManager bar, string name)
    {
        // Find returns null for a name the bar was not built with, so this throws
        // NullReferenceException rather than returning null.
        return bar.transform.Find(name).gameObject;
    }

    static HomeSceneController Home(out GameUIManager bar, out GameObject logo)
    {
        // IsPlayingBgMusic is static. Clearing it first means the later "music is playing"
        // assertion reflects what the home scene did, not what an earlier case left behind.
        BgMusicPlayer.IsPlayingBgMusic = false;
        bar = ButtonBar(HomeButtons, HomeButtons);
        logo = new GameObject("logo");
        logo.AddComponent<UIEffect>();
        // The logo scales from 1 to 1.2. The first case expects x at 1.2, within three decimals,
        // 1.5 s after the scene starts.
        ScaleEffect scale = logo.AddComponent<ScaleEffect>();
        scale.scaleFrom = 1f;
        scale.scaleTo = 1.2f;
        HomeSceneController home = new GameObject("HomeScene").AddComponent<HomeSceneController>();
        home.m_logo = logo;
        home.m_gameUI = bar.gameObject;
        return home;
    }

    /// <summary>
    /// One frame held, then one frame released, so each call is a full press and release. Two calls
    /// are therefore two distinct presses, not one long hold.
    /// </summary>
    static void PressEscape()
    {
        Input.SetKey(KeyCode.Escape, true);
        Frames(1);
        Input.SetKey(KeyCode.Escape, false);
        Frames(1);
    }

    [Fact]
    public void HomeShowsItsButtonLayerOnlyAfterTheLogoHasShown()
    {
        GameUIManager bar;
        GameObject logo;
        Home(out bar, out logo);
        // Two frames in, the screen-begin log line and the music have already happened, but the
        // buttons and the intro voice have not: they wait for the logo.
        Frames(2);
        Assert.Contains("Log: ScreenBegin: food1.0_home", m_log);
        Assert.True(BgMusicPlayer.IsPlayingBgMusic);
        Assert.False(Button(bar, GameUIManager.HomeStartStr).activeSelf);
        Assert.False(Played(SoundConfig.Vo_magic_rainbow_foods));

        // By 0.5 s the five visible home buttons are active, and the voice and loading sounds have
        // played.
        Seconds(0.5f);
        foreach (string name in new[] { GameUIManager.HomeStartStr, GameUIManager.HomeShopStr, GameUIManager.HomeRateStr, GameUIManager.HomePolicyStr, GameUIManager.MoreGameStr })
        {
            Assert.True(Button(bar, name).activeSelf);
        }
        Assert.False(Button(bar, GameUIManager.HomeStr).activeSelf);
        Assert.True(Played(SoundConfig.Vo_magic_rainbow_foods));
        Assert.True(Played(SoundConfig.Sound_loading1));
        Seconds(1f);
        Assert.Equal(1.2f, logo.transform.localScale.x, 3);
    }

    [Fact]
    public void EscapeOpensOneExitPopupAtATime()
    {
        Canvas();
        GameUIManager bar;
        GameObject logo;
        Home(out bar, out logo);
        // Two separate Escape presses must still leave only one ExitPopUp.
        PressEscape();
        PressEscape();
        ExitPopUp popUp = Object.FindObjectOfType<ExitPopUp>();
        Assert.Single(Object.FindObjectsOfType<ExitPopUp>());

        Tap(popUp.btnNo.gameObject);
        Seconds(0.5f);
        // Unity's overloaded == reports a destroyed object as null, so this checks that No
        // destroyed the popup within half a second. Assert.Null, which tests the plain reference,
        // would not see that.
        Assert.True(popUp == null);
        PressEscape();
        popUp = Object.FindObjectOfType<ExitPopUp>();
        Assert.NotNull(popUp);
        Tap(popUp.btnYes.gameObject);
        Assert.Contains("Log: Application.Quit", m_log);
    }

    [Fact]
    public void AHomePageSceneRemovesTheLoadingPageExactlyOnce()
    {
        // Registers a scene named Home whose build runs the Home setup, so ReplaceScene can load
        // it by name.
        SceneManager.AddToBuild("Home", () =>
        {
            GameUIManager bar;
            GameObject logo;
            Home(out bar, out logo);
        });
        // The handler is attached right after this call, so SceneLoading.current must already be
        // set when ReplaceScene returns with delay 0.
        MySceneManager.Instance.ReplaceScene("Home", 0f);
        int removed = 0;
        SceneLoading.current.OnRemoved += loading => removed++;
        Seconds(4f);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        // Exactly one removal over the 4 s, the current loading page cleared, and InputUtil.isOnUI
        // back to false after the page goes.
        Assert.Equal(1, removed);
        Assert.True(SceneLoading.current == null);
        Assert.False(InputUtil.isOnUI);
    }

    [Fact]
    public void EachBarButtonDoesWhatItsCaseSays()
    {
        // openedURLs is static and only grows, so it is cleared first for the exact-equality check
        // on the policy tap.
        Application.openedURLs.Clear();
        GameObject canvas = Canvas();
        GameUIManager bar = ButtonBar(new[]
        {
            GameUIManager.NextStr, GameUIManager.ResetStr, GameUIManager.EatStr, GameUIManager.EatAgainStr,
            GameUIManager.StartStr, GameUIManager.MenuStr, GameUIManager.HomePolicyStr, GameUIManager.HomeRateStr,
            GameUIManager.HomeShopStr
        });
        List<string> heard = new List<string>();
        string[] events =
        {
            GameUIManager.EVENT_CLICK_NEXT_BTN, GameUIManager.EVENT_CLICK_RESET_BTN, GameUIManager.EVENT_CLICK_EAT_BTN,
            GameUIManager.EVENT_CLICK_EATAGAIN_BTN, GameUIManager.EVENT_CLICK_START_BTN, GameUIManager.EVENT_CLICK_MENU_BTN
        };
        foreach (string e in events)
        {
            // Each lambda captures its own loop variable, since foreach makes a fresh e per pass.
            // heard therefore records which event fired, in firing order.
            Messenger.AddListener(e, () => heard.Add(e));
        }
        Frames(1);
        foreach (string name in new[] { GameUIManager.NextStr, GameUIManager.ResetStr, GameUIManager.EatStr, GameUIManager.EatAgainStr, GameUIManager.StartStr, GameUIManager.MenuStr })
        {
            Tap(Button(bar, name));
            // 0.6 s between taps clears the half-second tap guard. Without it, every tap after the
            // first would be dropped.
            Seconds(0.6f);
        }
        // Compared element by element, so the six buttons must raise their six click events in the
        // order they were tapped, one each.
        Assert.Equal(events, heard);

        Tap(Button(bar, GameUIManager.HomePolicyStr));
        // The policy button opens exactly one URL at once, with no wait.
        Assert.Equal(new[] { "https://www.studio.example/privacy/" }, Application.openedURLs);
        Seconds(0.6f);
        Tap(Button(bar, GameUIManager.HomeRateStr));
        Assert.NotNull(canvas.GetComponentInChildren<RateUsPopUp>());
        Seconds(0.6f);
        Tap(Button(bar, GameUIManager.HomeShopStr));
        // The shop's layer is found as a direct child of the canvas under Unity's default
        // "(Clone)" suffix.
        Assert.NotNull(canvas.transform.Find("ShopLayer(Clone)"));
    }

    [Fact]
    public void StartPlaysItsBurstLeavesTheBarOffAndGoesToTheMap()
    {
        GameUIManager bar = ButtonBar(new[] { GameUIManager.HomeStartStr, GameUIManager.HomeStr });
        Frames(1);
        Tap(Button(bar, GameUIManager.HomeStartStr));
        // The burst is found under the start button itself, already playing on the "UI" sorting
        // layer right after the tap.
        Particle2DSystem burst = Button(bar, GameUIManager.HomeStartStr).GetComponentInChildren<Particle2DSystem>();
        Assert.True(burst.isPlaying);
        Assert.Equal("UI", burst.sortingLayerName);
        Seconds(0.6f);
        Tap(Button(bar, GameUIManager.HomeStr));
        // With m_btnHomeMap left at its default, HomeStr counts no completed level but still goes
        // to the map.
        Assert.Equal(0, UnlockManager.instance.GetLvCompleteCount());
        Seconds(1.2f);
        // The map scene is not active 1.2 s after the home tap but is by 3.2 s, so the change
        // waits on a delay or transition in between.
        Assert.NotEqual("0_3_ChooseScene", SceneManager.GetActiveScene().name);
        Seconds(2f);
        Assert.Equal("0_3_ChooseScene", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// With m_btnHomeMap true, HomeStr counts one completed level and ends on the map. With false,
    /// the count stays 0 and the home scene loads instead. In both rows a reset tapped 0.6 s after
    /// HomeStr raises nothing, so once the home tap is accepted the bar takes no more taps.
    /// </summary>
    [Theory]
    [InlineData(true, 1, "0_3_ChooseScene")]
    [InlineData(false, 0, "0_1_HomeScene")]
    public void HomeCountsTheLevelOnlyOnTheWayBackToTheMap(bool toMap, int count, string scene)
    {
        GameUIManager bar = ButtonBar(new[] { GameUIManager.HomeStr, GameUIManager.ResetStr });
        bar.m_btnHomeMap = toMap;
        int resets = 0;
        Messenger.AddListener(GameUIManager.EVENT_CLICK_RESET_BTN, () => resets++);
        Frames(1);
        Tap(Button(bar, GameUIManager.HomeStr));
        Seconds(0.6f);
        Tap(Button(bar, GameUIManager.ResetStr));
        Assert.Equal(0, resets);
        Assert.Equal(count, UnlockManager.instance.GetLvCompleteCount());
        Seconds(3f);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ATapIsGuardedForHalfASecond()
    {
        GameUIManager bar = ButtonBar(new[] { GameUIManager.ResetStr });
        int resets = 0;
        Messenger.AddListener(GameUIManager.EVENT_CLICK_RESET_BTN, () => resets++);
        Frames(1);
        GameObject reset = Button(bar, GameUIManager.ResetStr);
        // The second tap in the same frame is dropped. The tap at 0.4 s is dropped too and does
        // not restart the guard: the tap at 0.6 s is only 0.2 s after it, yet it counts, because
        // 0.6 s have passed since the first accepted tap.
        Tap(reset);
        Tap(reset);
        Seconds(0.4f);
        Tap(reset);
        Assert.Equal(1, resets);
        Seconds(0.2f);
        Tap(reset);
        Assert.Equal(2, resets);
    }

    [Fact]
    public void ShowAndHideEventsPopTheButtonsInAndOut()
    {
        GameUIManager bar = ButtonBar(new[] { GameUIManager.ResetStr, GameUIManager.NextStr }, GameUIManager.ResetStr);
        GameObject reset = Button(bar, GameUIManager.ResetStr);
        GameObject next = Button(bar, GameUIManager.NextStr);
        int resets = 0;
        Messenger.AddListener(GameUIManager.EVENT_CLICK_RESET_BTN, () => resets++);
        Frames(1);
        // Showing reset is immediate; hiding is animated. Half a second after the show, a hide
        // leaves the button active but already deaf to taps, and it turns inactive 0.5 s later.
        Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_RESET_BTN);
        Assert.True(reset.activeSelf);
        Seconds(0.5f);
        Messenger.DispatchEvent(GameUIManager.EVENT_HIDE_RESET_BTN);
        Tap(reset);
        Assert.Equal(0, resets);
        Assert.True(reset.activeSelf);
        Seconds(0.5f);
        Assert.False(reset.activeSelf);

        Messenger.DispatchEvent(GameUIManager.EVENT_HIDE_NEXT_BTN);
        Seconds(1.1f);
        Assert.False(next.activeSelf);
        // Hidden, Next ends inactive at world x 2; shown again, it ends active at x 0. Each move
        // is done within 1.1 s.
        Assert.Equal(2f, next.transform.position.x, 3);
        Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_NEXT_BTN);
        Seconds(1.1f);
        Assert.True(next.activeSelf);
        Assert.Equal(0f, next.transform.position.x, 3);

        // A show sent 0.5 s into a hide still ends active at x 0, so an interrupted hide does not
        // leave Next offscreen.
        Messenger.DispatchEvent(GameUIManager.EVENT_HIDE_NEXT_BTN);
        Seconds(0.5f);
        Messenger.DispatchEvent(GameUIManager.EVENT_SHOW_NEXT_BTN);
        Seconds(1.1f);
        Assert.True(next.activeSelf);
        Assert.Equal(0f, next.transform.position.x, 3);
    }

    [Fact]
    public void DisableNextKeepsNextQuietAndJumpBurstsAtTheMenuButton()
    {
        GameUIManager bar = ButtonBar(new[] { GameUIManager.NextStr, GameUIManager.MenuStr });
        int nexts = 0;
        Messenger.AddListener(GameUIManager.EVENT_CLICK_NEXT_BTN, () => nexts++);
        Frames(1);
        // While disabled, a Next tap raises nothing even after the 0.6 s guard. After enabling,
        // the next tap raises the click at once.
        Messenger.DispatchEvent(GameUIManager.EVENT_DISABLE_NEXT);
        Tap(Button(bar, GameUIManager.NextStr));
        Seconds(0.6f);
        Assert.Equal(0, nexts);
        Messenger.DispatchEvent(GameUIManager.EVENT_ENABLE_NEXT);
        Tap(Button(bar, GameUIManager.NextStr));
        Assert.Equal(1, nexts);

        Messenger.DispatchEvent(GameUIManager.EVENT_JUMP_MENU_BTN);
        // The jump adds a Win(Clone) burst as a direct child of the bar, and it is playing right
        // away.
        Transform burst = bar.transform.Find("Win(Clone)");
        Assert.True(burst.GetComponent<Particle2DSystem>().isPlaying);
        Frames(6);
        // Six frames in, the menu button is squashed below x 1. By 1.1 s later both axes are back
        // at 1 and the burst has been destroyed, which == null detects.
        Assert.True(Button(bar, GameUIManager.MenuStr).transform.localScale.x < 1f);
        Seconds(1.1f);
        Assert.Equal(1f, Button(bar, GameUIManager.MenuStr).transform.localScale.x, 3);
        Assert.Equal(1f, Button(bar, GameUIManager.MenuStr).transform.localScale.y, 3);
        Assert.True(burst == null);
    }

    [Fact]
    public void TheMenuShowsTheNamedIngredientsInOrderAndTicksThem()
    {
        Canvas();
        MenuLayer menu = MenuLayer.CreateMenu();
        int jumps = 0;
        Messenger.AddListener(GameUIManager.EVENT_JUMP_MENU_BTN, () => jumps++);
        Frames(1);
        // The second Init replaces the first, so water500ml from the first list is not shown.
        // Active items, read in sibling order, must match the list just given, so Init also orders
        // the items.
        menu.Init(new List<string> { MenuLayer.water500ml, MenuLayer.cheese50g });
        menu.Init(new List<string> { MenuLayer.toasts2, MenuLayer.buer50g, MenuLayer.cheese50g });
        List<string> shown = new List<string>();
        foreach (Transform item in menu.ingredientsGroup.transform)
        {
            if (item.gameObject.activeSelf)
            {
                shown.Add(item.name);
            }
        }
        Assert.Equal(new[] { "toasts2", "buer50g", "cheese50g" }, shown);

        // MakeFinish is true for a listed ingredient and turns on its "right" tick, false for one
        // not in the list. The two calls raise one menu-button jump between them.
        Assert.True(menu.MakeFinish(MenuLayer.buer50g));
        Assert.True(menu.ingredientsGroup.transform.Find("buer50g/right").gameObject.activeSelf);
        Assert.False(menu.MakeFinish(MenuLayer.water500ml));
        Assert.Equal(1, jumps);

        // Close hides the menu rather than destroying it: it is inactive after 0.5 s but still not
        // Unity-null.
        Tap(menu.btnClose.gameObject);
        Seconds(0.5f);
        Assert.False(menu.gameObject.activeSelf);
        Assert.True(menu != null);
    }

    [Fact]
    public void RateUsRatesOrAsksWhyAndTheConfirmAnswersOnce()
    {
        Canvas();
        RateUsPopUp rate = RateUsPopUp.CreateAlert();
        Frames(1);
        // The close button starts hidden on a fresh alert.
        Assert.False(rate.btnClose.gameObject.activeSelf);
        // Rating asks the SDK to show rateUs, records that the player rated, and the alert is
        // destroyed within 0.5 s.
        Tap(rate.btnRateus.gameObject);
        Assert.Equal(new[] { "rateUs" }, PluginManager.Instance.internalSDk.shown);
        Assert.True(UnlockManager.instance.GetRateused());
        Seconds(0.5f);
        Assert.True(rate == null);

        UnlockManager.instance.SaveLvCompleteCount();
        rate = RateUsPopUp.CreateAlert();
        Frames(1);
        Tap(rate.btnWhy.gameObject);
        PopupLayer confirm = Object.FindObjectOfType<PopupLayer>();
        Assert.Equal("Your suggestion and comments will be taken into consideration for our next app.", confirm.txtInfo.text);
        List<bool> answers = new List<bool>();
        confirm.OnCallBack += answer => answers.Add(answer);
        Frames(1);
        // Two taps on No yield one false answer, so the confirm answers at most once. The "why"
        // path leaves the level count at 0 and adds no second entry to the SDK's shown list.
        Tap(confirm.btnNo.gameObject);
        Tap(confirm.btnNo.gameObject);
        Assert.Equal(new[] { false }, answers);
        Assert.Equal(0, UnlockManager.instance.GetLvCompleteCount());
        Assert.Single(PluginManager.Instance.internalSDk.shown);
        Seconds(0.5f);
        // The confirm and the second rate alert are both destroyed half a second after the answer.
        Assert.True(confirm == null);
        Assert.True(rate == null);
    }

    [Fact]
    public void TheTapHintShowsWhereAskedAndHides()
    {
        // The finger is taken as the indicator's only child. Every check that follows runs without
        // advancing frames, so show and hide act within the dispatch.
        GameIndicator indicator = new GameObject("Indicator").AddComponent<GameIndicator>();
        Messenger.DispatchEvent(GameIndicator.EVENT_SHOW_TAP, new Vector3(1f, 2f, 0f));
        Transform finger = indicator.transform.GetChild(0);
        Assert.Equal(new Vector3(1f, 2f, 0f), finger.position);
        Messenger.DispatchEvent(GameIndicator.EVENT_HIDE_TAP);
        Assert.False(finger.gameObject.activeSelf);
        // Showing again reactivates the same finger at the new position, and childCount stays 1,
        // so repeated shows reuse one finger instead of adding more.
        Messenger.DispatchEvent(GameIndicator.EVENT_SHOW_TAP, new Vector3(3f, 0f, 0f));
        Assert.True(finger.gameObject.activeSelf);
        Assert.Equal(new Vector3(3f, 0f, 0f), finger.position);
        Assert.Equal(1, indicator.transform.childCount);
    }
}
