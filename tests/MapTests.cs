/*
 * Builds a level map in code and drives it with taps, drags and the test clock to check the squash
 * effect and level entry, how the scroll's setup and drags toggle the level buttons, the
 * first-visit finger, the rate prompt and the RewardManager gate. Map must run first in each map
 * test, since Entry and AssertButtonsEnabled read the scroll it stores. PlayerPrefs and
 * UnlockManager state are set before Map so they are in place when the map starts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The level map (SelectController on a ScrollRectExtends of level entries) and the rules it
/// rests on: the rate prompt's count, the first-visit key and the unlock gate.
/// </summary>
public class MapTests : EngineTest
{
    /// <summary>
    /// Order matters: icecream sits at index 2, and tapping it is expected to open Level3.
    /// </summary>
    static readonly string[] Levels = { "cheese", "cotton", "icecream", "marshmallow", "lette" };

    /// <summary>
    /// Kept so the locked-level test can look for the unlock popup under the canvas.
    /// </summary>
    GameObject m_canvas;
    /// <summary>
    /// Kept for Entry, AssertButtonsEnabled and the dragEnable checks.
    /// </summary>
    ScrollRectExtends m_scroll;

    // The map scene: the button bar with Home, and the scroll of level entries, each a Button
    // with its house and squash effect whose click is the map's EnterScene.
    void Map(params string[] locked)
    {
        m_canvas = HomeTests.Canvas();
        GameUIManager bar = HomeTests.ButtonBar(new[] { GameUIManager.HomeStr });
        GameObject scroll = new GameObject("itemScroll", typeof(RectTransform));
        SelectController select = new GameObject("Select").AddComponent<SelectController>();
        select.gameUI = bar.gameObject;
        select.itemScroll = scroll;
        GameObject content = new GameObject("content", typeof(RectTransform));
        content.transform.SetParent(scroll.transform, false);
        for (int i = 0; i < Levels.Length; i++)
        {
            GameObject entry = new GameObject(Levels[i], typeof(RectTransform));
            entry.transform.SetParent(content.transform, false);
            // Entries are spaced 2 units apart on x, so the finger's position check can match only
            // one of them.
            entry.transform.localPosition = new Vector3(i * 2f, 0f, 0f);
            // The uneven 1-by-2 scale lets the squash test see x drop below 1 and y rise above 2,
            // then y settle back to 2.
            entry.transform.localScale = new Vector3(1f, 2f, 1f);
            new GameObject("house", typeof(RectTransform)).transform.SetParent(entry.transform, false);
            entry.AddComponent<ItemEffect>();
            entry.AddComponent<Button>().onClick.AddListener(() => select.EnterScene(entry));
        }
        m_scroll = scroll.AddComponent<ScrollRectExtends>();
        m_scroll.content = content.GetComponent<RectTransform>();
        m_scroll.movementType = ScrollRect.MovementType.Unrestricted;
        // Without locked names no RewardManager is added, so every entry opens its level.
        if (locked.Length > 0)
        {
            scroll.AddComponent<RewardManager>().m_lockedItems.AddRange(locked);
        }
    }

    GameObject Entry(string name)
    {
        // Transform.Find looks only at direct children of content; an unknown name returns null
        // and reading gameObject then throws.
        return m_scroll.content.Find(name).gameObject;
    }

    void AssertButtonsEnabled(bool enabled)
    {
        // Every level button under the scroll is checked, so one that a toggle missed fails the
        // assertion.
        foreach (Button button in m_scroll.GetComponentsInChildren<Button>())
        {
            Assert.Equal(enabled, button.enabled);
        }
    }

    [Fact]
    public void TappingALevelPlaysItsEffectAndOpensTheLevel()
    {
        Map();
        // By 1.5 s the scroll's setup has turned the buttons on, as the next test checks.
        Seconds(1.5f);
        GameObject icecream = Entry("icecream");
        Tap(icecream);
        Frames(6);
        Assert.True(icecream.transform.localScale.x < 1f);
        Assert.True(icecream.transform.localScale.y > 2f);
        // Dragging stays off while the level is being entered.
        Assert.False(m_scroll.dragEnable);
        Seconds(1.1f);
        // About 1.1 s after the squash, the height is back to 2 within 3 decimal places.
        Assert.Equal(2f, icecream.transform.localScale.y, 3);
        Seconds(3f);
        Assert.Equal("Level3", SceneManager.GetActiveScene().name);
        // The map was left before its 6 s hint: the hint's callback fails on the destroyed scroll,
        // which is logged, and the level goes on.
        Seconds(1f);
        Assert.Contains(m_log, line => line.StartsWith("Exception"));
        Assert.Equal("Level3", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheScrollsInitAndDragsTurnTheLevelButtonsOffAndOn()
    {
        Map();
        Frames(1);
        AssertButtonsEnabled(false);
        // A tap before the setup ends enters nothing, so dragging stays on.
        Tap(Entry("cheese"));
        Assert.True(m_scroll.dragEnable);
        Seconds(1.5f);
        AssertButtonsEnabled(true);

        GuideManager.Instance.ShowGuideTouch(Vector3.zero);
        PointerEventData drag = new PointerEventData(EventSystem.current);
        // A begin-drag turns every button off, and one frame later the guide finger shown above is
        // gone.
        ExecuteEvents.Execute(m_scroll.gameObject, drag, ExecuteEvents.beginDragHandler);
        AssertButtonsEnabled(false);
        Frames(1);
        Assert.Null(GameObject.Find(GuideManager.GuideTouch));
        // End-drag turns the buttons back on.
        ExecuteEvents.Execute(m_scroll.gameObject, drag, ExecuteEvents.endDragHandler);
        AssertButtonsEnabled(true);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheFirstVisitPointsAtTheIceCreamOnceTheMapHasMoved(bool visited)
    {
        if (visited)
        {
            PlayerPrefs.SetInt("IsFirstEnterMap", 1);
        }
        Map();
        Frames(1);
        // The -1 default tells an unset key apart: a first visit stores 0 within a frame, a return
        // visit keeps 1.
        Assert.Equal(visited ? 1 : 0, PlayerPrefs.GetInt("IsFirstEnterMap", -1));
        // The finger is absent at 5.5 s and, on a first visit only, present by 6.5 s.
        Seconds(5.5f);
        Assert.Null(GameObject.Find(GuideManager.GuideTouch));
        Seconds(1f);
        GameObject finger = GameObject.Find(GuideManager.GuideTouch);
        Assert.Equal(visited, finger == null);
        if (!visited)
        {
            // The finger lands on icecream's world position and the key becomes 1, so the next
            // visit gets no finger.
            Assert.True(Vector3.Distance(Entry("icecream").transform.position, finger.transform.position) < 0.001f);
            Assert.Equal(1, PlayerPrefs.GetInt("IsFirstEnterMap"));
        }
    }

    [Theory]
    [InlineData(3, false, true, 0)]
    [InlineData(6, false, true, 0)]
    [InlineData(3, true, false, 0)]
    [InlineData(2, false, false, 2)]
    public void TheRatePromptComesAtEveryThirdCompletedLevel(int completed, bool rated, bool prompt, int countAfter)
    {
        // Cases: 3 or 6 completions prompt and reset the count to 0; 3 with the rating done gives
        // no prompt but still resets; 2 gives no prompt and keeps 2.
        for (int i = 0; i < completed; i++)
        {
            UnlockManager.instance.SaveLvCompleteCount();
        }
        if (rated)
        {
            UnlockManager.instance.SaveRateused();
        }
        Map();
        Frames(1);
        Assert.Equal(prompt, Object.FindObjectOfType<RateUsPopUp>() != null);
        Assert.Equal(countAfter, UnlockManager.instance.GetLvCompleteCount());
    }

    [Fact]
    public void ALockedLevelOpensTheUnlockPopupUntilItsContentIsUnlocked()
    {
        Map("icecream");
        Seconds(1.5f);
        Tap(Entry("icecream"));
        // A locked tap opens the unlock popup under the canvas and leaves dragging on instead of
        // entering the level.
        Assert.NotNull(m_canvas.transform.Find("MiniShopLayer(Clone)"));
        Assert.True(m_scroll.dragEnable);
        Seconds(4f);
        Assert.NotEqual("Level3", SceneManager.GetActiveScene().name);

        // This map's gate is not a decoration gate, so the food flag is what frees icecream.
        UnlockManager.instance.isFoodUnlocked = true;
        Tap(Entry("icecream"));
        Seconds(4f);
        Assert.Equal("Level3", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(false, "", true)]
    [InlineData(false, "food", false)]
    [InlineData(true, "food", true)]
    [InlineData(true, "decoration", false)]
    [InlineData(true, "all", false)]
    public void TheGateTakesALockedItemUntilItsKindOfContentIsUnlocked(bool decoration, string unlocked, bool taken)
    {
        GameObject canvas = HomeTests.Canvas();
        RewardManager gate = new GameObject("scroll").AddComponent<RewardManager>();
        gate.m_isDecoration = decoration;
        gate.m_lockedItems.Add("locked");
        // Each row sets at most one flag; the empty string sets none.
        UnlockManager.instance.isFoodUnlocked = unlocked == "food";
        UnlockManager.instance.isDecorationUnlocked = unlocked == "decoration";
        UnlockManager.instance.isAllUnlocked = unlocked == "all";
        // An item missing from the locked list is not taken and shows no popup.
        Assert.False(gate.Requeset(new GameObject("free"), 0, true));
        Assert.Null(canvas.transform.Find("MiniShopLayer(Clone)"));
        // In these rows a taken item comes with the popup: a food gate is freed by the food flag,
        // a decoration gate by the decoration flag or by isAllUnlocked.
        Assert.Equal(taken, gate.Requeset(new GameObject("locked")));
        Assert.Equal(taken, canvas.transform.Find("MiniShopLayer(Clone)") != null);
    }
}
