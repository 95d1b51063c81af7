/*
 * Tests the Level1 steps one at a time. Inside Engine.Build, Step<T> puts each step under one
 * "Level" object, and the steps that follow are added inactive through Sibling or Step<T>(name,
 * false). The test then plays drags, taps and Messenger events and checks pictures, positions and
 * the values handed to later steps. The constructor counts the show-next, show-start and
 * show-eat-again events, and assertions read those counts through Heard. Dispose also checks the
 * log. Most tests end by dispatching the next-button click and asserting that the following step
 * became active.
 */
using System;
using System.Collections.Generic;
using module.Lv1;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rainbow bread level (Level1): each step built with only the objects its path reads, side
/// by side under one level object as in the scene, and played with drags, taps, Messenger events
/// and frames.
/// </summary>
public class RainbowBreadTests : LevelTest
{
    /// <summary>
    /// Counts per event name, filled only for the three events the constructor listens to.
    /// </summary>
    readonly Dictionary<string, int> m_heard = new Dictionary<string, int>();
    /// <summary>
    /// Created by the first Step call and null before it. Tests that read m_level or Find children
    /// on it must build a step first.
    /// </summary>
    GameObject m_level;

    public RainbowBreadTests()
    {
        // Each listener lambda captures the foreach variable. Since C# 5 every iteration has its
        // own copy, so each listener counts its own event.
        foreach (string e in new[] { GameUIManager.EVENT_SHOW_NEXT_BTN, GameUIManager.EVENT_SHOW_START_BTN, GameUIManager.EVENT_SHOW_EATAGAIN_BTN })
        {
            Messenger.AddListener(e, () => m_heard[e] = Heard(e) + 1);
        }
    }

    // No step may fail on the way: an exception in a script is logged, not thrown.
    public override void Dispose()
    {
        // The log is checked after base.Dispose. A test whose own asserts all passed can still
        // fail here.
        base.Dispose();
        Assert.DoesNotContain(m_log, line => line.StartsWith("Exception") || line.StartsWith("Error"));
    }

    int Heard(string e)
    {
        int n;
        // Events that were never heard read as 0 rather than throwing.
        return m_heard.TryGetValue(e, out n) ? n : 0;
    }

    // A step object under the level, active unless said otherwise (call inside Engine.Build).
    T Step<T>(string name, bool active = true) where T : StepBase
    {
        // In Unity a component added to an inactive object does not run Awake until the object is
        // activated. That is why activity is set before AddComponent.
        if (m_level == null)
        {
            m_level = new GameObject("Level");
        }
        GameObject go = new GameObject(name);
        go.transform.SetParent(m_level.transform);
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    GameObject Sibling(string name)
    {
        // A plain inactive StepBase named like the next step. Tests Find it by name to see that
        // Next activated it.
        return Step<StepBase>(name, false).gameObject;
    }

    // A picture set by path, with a collider when size is given.
    static GameObject Picture(string name, Vector3 position, GameObject parent = null, float size = 0f)
    {
        GameObject go = new GameObject(name, typeof(SpriteRenderer), typeof(DynamicAsset));
        if (parent != null)
        {
            // Parented without keeping the world position, then given a world position. The
            // position argument is therefore always in world space.
            go.transform.SetParent(parent.transform, false);
        }
        go.transform.position = position;
        if (size > 0f)
        {
            go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        }
        return go;
    }

    /// <summary>
    /// A picture with a square collider, by default one unit on a side, and a PourLogic.
    /// </summary>
    static GameObject Target(string name, Vector3 position, GameObject parent = null, float size = 1f)
    {
        GameObject go = Picture(name, position, parent, size);
        go.AddComponent<PourLogic>();
        return go;
    }

    /// <summary>
    /// A picture with a 0.6 collider and MySpriteDrag, so a press on it can drag it.
    /// </summary>
    static GameObject Tool(string name, Vector3 position)
    {
        GameObject go = Picture(name, position, null, 0.6f);
        go.AddComponent<MySpriteDrag>();
        return go;
    }

    /// <summary>
    /// Only a ParticleSystem. Tests check isPlaying on it.
    /// </summary>
    static GameObject Effect(string name)
    {
        return new GameObject(name, typeof(ParticleSystem));
    }

    static void Next()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_NEXT_BTN);
    }

    [Fact]
    public void TheIngredientsCircleInThenStartGoesOnToTheMould()
    {
        MakeCamera();
        Step0 step = null;
        List<GameObject> items = new List<GameObject>();
        Engine.Build(() =>
        {
            step = Step<Step0>("Step0");
            Sibling("Step1");
            step.canvas = new GameObject("Canvas").AddComponent<CanvasScaler>();
            step.canvas.transform.localScale = new Vector3(0.01f, 0.01f, 1);
            Child(Child(step.canvas.gameObject, "GameUILayer"), "Btn_Play");
            step.angleVelocity = 2f;
            for (int i = 0; i < 2; i++)
            {
                items.Add(new GameObject("item" + i, typeof(EnterRotation)));
            }
            step.ingredientsList = items;
        });
        Seconds(3.2f);
        Assert.Equal(0, Heard(GameUIManager.EVENT_SHOW_START_BTN));
        Assert.Equal(2.3f, items[1].transform.position.magnitude, 3);
        Seconds(1.6f);
        Assert.Equal(1, Heard(GameUIManager.EVENT_SHOW_START_BTN));
        Assert.Equal(2.3f, items[0].transform.position.magnitude, 3);
        Assert.Equal(0f, Vector3.Distance(items[0].transform.position, -items[1].transform.position), 3);

        Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_START_BTN);
        // After start, the button's particle system is playing. Step0 is gone by 1.1 s and Step1
        // is active.
        Assert.True(step.canvas.transform.Find("GameUILayer/Btn_Play").GetComponentInChildren<Particle2DSystem>().isPlaying);
        Seconds(1.1f);
        Assert.False(step.gameObject.activeSelf);
        Assert.True(m_level.transform.Find("Step1").gameObject.activeSelf);
    }

    [Fact]
    public void TheKnifeCutsOnlyAtTheNextCutPointAndAfterTheLastOneTheBreadGoes()
    {
        MakeCamera();
        Step2 step = null;
        GameObject knife = null;
        Engine.Build(() =>
        {
            step = Step<Step2>("Step2");
            Sibling("Step3");
            step.cutBoard = new GameObject("board").transform;
            step.Part1 = Picture("part1", new Vector3(-2, 0, 0));
            step.Part2 = Picture("part2", new Vector3(0, 0, 0));
            step.Part3 = Picture("part3", new Vector3(2, 0, 0));
            step.cutPoints = new Collider2D[3];
            string[] names = { "1_collider", "2_collider", "3_collider" };
            GameObject[] parts = { step.Part1, step.Part2, step.Part3 };
            for (int i = 0; i < 3; i++)
            {
                GameObject cut = Child(parts[i], names[i]);
                cut.transform.localPosition = new Vector3(0.5f, 1, 0);
                step.cutPoints[i] = cut.AddComponent<BoxCollider2D>();
                ((BoxCollider2D)step.cutPoints[i]).size = new Vector2(0.3f, 1);
            }
            knife = Picture("tool_knife", new Vector3(0, -3, 0), null, 1f);
            SpriteDrag drag = knife.AddComponent<SpriteDrag>();
            drag.triggerPos = Child(knife, "blade").transform;
            drag.triggerPos.localPosition = new Vector3(-0.5f, 0.5f, 0);
            knife.AddComponent<SpriteDragHoverListener>().onEnterSpecifiedTarget.AddListener(step.OnToolKnifeEnterTarget);
            step.toolKnife = drag;
        });
        Seconds(1.4f);
        Vector3 grip = new Vector3(0.5f, -0.5f, 0);

        // The first drag passes Part2's cut point before Part1's. Only Part1's, the next in order,
        // counts: one target is removed, Part1 shifts 0.3 left to -1.7, and Part2 stays put.
        Press(knife.transform.position);
        MoveTo(new Vector3(0.5f, 1, 0) + grip);
        MoveTo(new Vector3(-1.5f, 1, 0) + grip);
        Release();
        Seconds(1.7f);
        Assert.Equal(1, knife.GetComponent<SpriteDragHoverListener>().RemovedSpecifiedTargetCount);
        Assert.Equal(-1.7f, step.Part1.transform.position.x, 3);
        Assert.Equal(0f, step.Part2.transform.position.x, 3);

        Drag(knife.transform.position, new Vector3(0.5f, 1, 0) + grip);
        Seconds(1.7f);
        // The second cut raises the knife to sorting order 35 and shifts Part2 0.2 to the right.
        Assert.Equal(35, knife.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(0.2f, step.Part2.transform.position.x, 3);
        Drag(knife.transform.position, new Vector3(2.5f, 1, 0) + grip);
        Seconds(1.7f);
        // After the last cut, next is not shown at 1.7 s but is shown once by 3.3 s. The knife and
        // Part3 are hidden by then.
        Assert.Equal(0, Heard(GameUIManager.EVENT_SHOW_NEXT_BTN));
        Seconds(1.6f);
        Assert.Equal(1, Heard(GameUIManager.EVENT_SHOW_NEXT_BTN));
        Assert.False(knife.activeSelf);
        Assert.False(step.Part3.activeSelf);

        Next();
        Assert.True(m_level.transform.Find("Step3").gameObject.activeSelf);
    }

    /// <summary>
    /// Reads selectMold from the six steps that draw the bread. The true argument includes inactive
    /// steps, which is all of them here.
    /// </summary>
    int[] HandedMoulds()
    {
        return new[]
        {
            m_level.GetComponentInChildren<Step2>(true).selectMold, m_level.GetComponentInChildren<Step5>(true).selectMold,
            m_level.GetComponentInChildren<Step66>(true).selectMold, m_level.GetComponentInChildren<Step7>(true).selectMold,
            m_level.GetComponentInChildren<Step8>(true).selectMold, m_level.GetComponentInChildren<Step9>(true).selectMold
        };
    }

    [Fact]
    public void ALockedMouldIsNotTakenOnePastFiveIsOnlyTickedAndAPickedOneGoesToEveryStepThatDrawsTheBread()
    {
        Step1 step = null;
        Transform moulds = null;
        Engine.Build(() =>
        {
            step = Step<Step1>("Step1");
            Step<Step2>("Step2", false);
            Step<Step5>("Step5", false);
            Step<Step66>("Step66", false);
            Step<Step7>("Step7", false);
            Step<Step8>("Step8", false);
            Step<Step9>("Step9", false);
            new GameObject("Canvas", typeof(RectTransform));
            step.moldScroll = new GameObject("moulds", typeof(RectTransform)).GetComponent<RectTransform>();
            ScrollRectExtends scroll = step.moldScroll.gameObject.AddComponent<ScrollRectExtends>();
            scroll.content = Child(step.moldScroll.gameObject, "content", typeof(RectTransform)).GetComponent<RectTransform>();
            moulds = scroll.content;
            step.moldScroll.gameObject.AddComponent<RewardManager>().m_lockedItems.Add("2");
            foreach (string mould in new[] { "2", "4", "6" })
            {
                Child(Child(moulds.gameObject, mould, typeof(RectTransform)), "ok").SetActive(false);
            }
        });
        Frames(1);
        // The locked mould is refused: no tick, no next, and the steps keep their starting values
        // of 1, 1, 1, 1, 0, 0.
        step.SelectMold(moulds.Find("2").gameObject);
        Assert.Equal(new[] { 1, 1, 1, 1, 0, 0 }, HandedMoulds());
        Assert.False(moulds.Find("2/ok").gameObject.activeSelf);
        Assert.Equal(0, Heard(GameUIManager.EVENT_SHOW_NEXT_BTN));

        // Mould 6 is past five, so it is only ticked and no step's value changes.
        step.SelectMold(moulds.Find("6").gameObject);
        Assert.Equal(new[] { 1, 1, 1, 1, 0, 0 }, HandedMoulds());
        Assert.True(moulds.Find("6/ok").gameObject.activeSelf);
        // Mould 4 is picked twice. All six steps get 4, the tick moves off 6, and next is shown
        // only once.
        step.SelectMold(moulds.Find("4").gameObject);
        step.SelectMold(moulds.Find("4").gameObject);
        Assert.Equal(new[] { 4, 4, 4, 4, 4, 4 }, HandedMoulds());
        Assert.False(moulds.Find("6/ok").gameObject.activeSelf);
        Assert.Equal(1, Heard(GameUIManager.EVENT_SHOW_NEXT_BTN));

        Next();
        Assert.True(m_level.transform.Find("Step2").gameObject.activeSelf);
    }

    [Fact]
    public void CrumbsFallAtEachQuarterOfTenSecondsOfRubbingWhichLiftingPausesThenNextGoesOnToTheBowls()
    {
        MakeCamera();
        Step3 step = null;
        Engine.Build(() =>
        {
            step = Step<Step3>("Step3");
            Sibling("Step4");
            step.bowl = Picture("bowl", new Vector3(2, -3, 0));
            step.bowl.AddComponent<ScaleEffect>();
            Picture("Bowl_cheese", new Vector3(2, -3, 0), step.bowl);
            step.grater = Target("grater", new Vector3(2, 0, 0), null, 2f);
            Child(step.grater, "pos1");
            Child(step.grater, "pos2");
            step.crumb1 = new GameObject("crumb1");
            step.crumb2 = new GameObject("crumb2");
            step.crumb3 = new GameObject("crumb3");
            step.crumb4 = new GameObject("crumb4");
            step.Star = Effect("Star");
            step.cheese = Tool("Cheese", new Vector3(-3, 0, 0));
            step.cheese.AddComponent<MixLogic>();
        });
        Seconds(1f);
        GameObject cheese = step.cheese;
        Press(cheese.transform.position);
        MoveTo(new Vector3(2, 0, 0), 180);
        Assert.True(step.crumb1.activeSelf);
        Assert.False(step.crumb2.activeSelf);
        // Lifting the cheese off and releasing pauses the progress. Three more seconds away from
        // the grater do not bring crumb2.
        MoveTo(new Vector3(-2, 3, 0), 180);
        MoveTo(new Vector3(2, 0, 0), 2);
        Release();
        Seconds(3f);
        Assert.False(step.crumb2.activeSelf);

        Press(cheese.transform.position);
        // Rubbing again picks up where it paused: crumb2, then crumb3, then completion on release.
        // The bowl then shows picture 3 and the star plays.
        MoveTo(new Vector3(2.1f, 0, 0), 150);
        Assert.True(step.crumb2.activeSelf);
        Assert.False(step.crumb3.activeSelf);
        MoveTo(new Vector3(2, 0, 0), 260);
        Assert.True(step.crumb3.activeSelf);
        Assert.False(step.crumb4.activeSelf);
        MoveTo(new Vector3(2, 0, 0), 120);
        Release();
        Assert.Equal("Lv1_Step3/3.png", step.bowl.transform.Find("Bowl_cheese").GetComponent<DynamicAsset>().url);
        Assert.True(step.Star.GetComponent<ParticleSystem>().isPlaying);
        // The cheese object has been destroyed. A destroyed Unity object compares equal to null.
        Assert.True(cheese == null);
        Assert.Equal(1, Heard(GameUIManager.EVENT_SHOW_NEXT_BTN));

        Next();
        Assert.True(m_level.transform.Find("Step4").gameObject.activeSelf);
    }

    [Fact]
    public void TheBlenderPoursEachBowlOnceTheSourceCheeseThinsAndTheThirdPourGoesOnToButter()
    {
        MakeCamera();
        Step4 step = null;
        Engine.Build(() =>
        {
            step = Step<Step4>("Step4");
            Sibling("Step5");
            GameObject[] bowls = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                bowls[i] = Target("bowl" + (i + 1), new Vector3(-3 + 3 * i, -2, 0));
                bowls[i].AddComponent<ScaleEffect>();
                Picture("cheese", bowls[i].transform.position, bowls[i]);
                Child(bowls[i], "stars", typeof(ParticleSystem));
            }
            step.bowl1 = bowls[0];
            step.bowl2 = bowls[1];
            step.bowl3 = bowls[2];
            step.cheese = Picture("cheese", new Vector3(3, -4, 0));
            Picture("Bowl_cheese", new Vector3(3, -4, 0), step.cheese);
            step.blender = Tool("blender", new Vector3(3, 2, 0));
            step.blender.AddComponent<MyPourTool>();
            Picture("grated", new Vector3(3, 2, 0), step.blender);
        });
        Seconds(1f);
        SpriteRenderer source = step.cheese.transform.Find("Bowl_cheese").GetComponent<SpriteRenderer>();

        Drag(new Vector3(3, 2, 0), step.bowl1.transform.position);
        Seconds(6f);
        // One pour takes the source cheese from full to half alpha, and a second takes it to zero.
        Assert.Equal(0.5f, source.color.a, 3);
        // Pouring again into a bowl that was already poured is refused, but the blender stays
        // draggable.
        Drag(new Vector3(3, 2, 0), step.bowl1.transform.position);
        Assert.True(step.blender.GetComponent<MySpriteDrag>().enabled);
        Seconds(0.5f);
        Drag(new Vector3(3, 2, 0), step.bowl2.transform.position);
        Seconds(6f);
        Assert.Equal(0f, source.color.a, 3);
        // The third pour, not the source running out, brings next, and the third bowl's cheese
        // ends fully opaque.
        Assert.Equal(0, Heard(GameUIManager.EVENT_SHOW_NEXT_BTN));
        Drag(new Vector3(3, 2, 0), step.bowl3.transform.position);
        Seconds(6f);
        Assert.Equal(1, Heard(GameUIManager.EVENT_SHOW_NEXT_BTN));
        Assert.Equal(1f, step.bowl3.transform.Find("cheese").GetComponent<SpriteRenderer>().color.a, 3);

        Next();
        Assert.True(m_level.transform.Find("Step5").gameObject.activeSelf);
    }

    // Holds the tool on point, wiggling it a little every frame, for the seconds given.
    static void Rub(Vector3 from, Vector3 point, float seconds)
    {
        Press(from);
        // The loop runs ceil(seconds / Dt) frames. The pointer alternates 0.1 either side of the
        // point so it moves every frame.
        for (int i = 0; i < seconds / Dt; i++)
        {
            MoveTo(point + new Vector3(i % 2 == 0 ? 0.1f : -0.1f, 0, 0));
        }
        Release();
    }

    [Fact]
    public void RubbingButterOnBothSlicesEndsTheStepOnceThoughTheKnifeStaysOnTheBread()
    {
        MakeCamera();
        Step5 step = null;
        Engine.Build(() =>
        {
            step = Step<Step5>("Step5");
            Sibling("Step6");
            step.Bread = new GameObject("Bread");
            for (int i = 1; i <= 2; i++)
            {
                GameObject slice = Target("Bread" + i, new Vector3(i == 1 ? -2 : 2, 0, 0), step.Bread, 2f);
                Picture("butter", slice.transform.position, slice).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            }
            step.Knife = Tool("Knife", new Vector3(0, -3, 0));
            step.Box_Butter = new GameObject("butter box");
            step.Star = Effect("Star");
        });
        Seconds(1f);
        SpriteRenderer butter1 = step.Bread.transform.Find("Bread1/butter").GetComponent<SpriteRenderer>();
        SpriteRenderer butter2 = step.Bread.transform.Find("Bread2/butter").GetComponent<SpriteRenderer>();

        // 5.3 s on the left slice brings its butter to full alpha and leaves the right one below
        // 0.1.
        Rub(new Vector3(0, -3, 0), new Vector3(-2, 0, 0), 5.3f);
        Assert.True(butter1.color.a >= 1f);
        Assert.True(butter2.color.a < 0.1f);
        Seconds(2f);
        Rub(new Vector3(0, -3, 0), new Vector3(2, 0, 0), 5.6f);
        Assert.True(butter2.color.a >= 1f);
        // The knife is released still over the buttered bread, yet next is heard only once. The
        // knife is hidden a second later.
        Assert.Equal(1, Heard(GameUIManager.EVENT_SHOW_NEXT_BTN));
        Seconds(1f);
        Assert.False(step.Knife.activeSelf);

        Next();
        Assert.True(m_level.transform.Find("Step6").gameObject.activeSelf);
    }

    // The level controller above the steps, with its ingredient menu closed.
    void Controller()
    {
        // Added to the level object above the steps, with its menu layer kept inactive.
        ModuleBase module = m_level.AddComponent<ModuleBase>();
        GameObject menu = new GameObject("MenuLayer");
        menu.SetActive(false);
        module.menuLayer = menu.AddComponent<MenuLayer>();
    }

    [Fact]
    public void AColourPickedUncappedAndPouredDyesTheBowlsForTheBreadAndNextGoesOnToPouring()
    {
        MakeCamera();
        Step6 step = null;
        GameObject colour = null;
        Engine.Build(() =>
        {
            step = Step<Step6>("Step6");
            Step<Step66>("Step66", false);
            Controller();
            step.Bowl = new GameObject("Bowl");
            for (int i = 1; i <= 3; i++)
            {
                GameObject bowl = Target("Bowl" + i, new Vector3(-5 + 2.5f * i, -2, 0), step.Bowl);
                Picture("cheese", bowl.transform.position, bowl);
                Picture("cheese_finish", bowl.transform.position, bowl);
            }
            step.ColorBottle = Tool("bottle", new Vector3(0, 3, 0));
            step.ColorBottle.AddComponent<MyPourTool>();
            Child(step.ColorBottle, "top").SetActive(false);
            step.Drop = Picture("drop", Vector3.zero, step.ColorBottle);
            step.ColorScroll = new GameObject("colours", typeof(RectTransform), typeof(ScrollRectExtends));
            colour = Child(step.ColorScroll, "3", typeof(RectTransform));
            colour.transform.position = new Vector3(-3, 4, 0);
            Child(colour, "ok").SetActive(false);
            Child(Child(step.ColorScroll, "9", typeof(RectTransform)), "ok").SetActive(false);
        });
        Frames(1);
        // A palette item past the eight bottles is only ticked, and the next colour still comes.
        step.SelectMold(step.ColorScroll.transform.Find("9").gameObject);
        // Picking colour "3" renames the bottle "3" and shows next once, before any pouring.
        step.SelectMold(colour);
        Seconds(1.2f);
        Vector3 bottle = step.ColorBottle.transform.position;
        Assert.Equal("3", step.ColorBottle.name);
        Assert.Equal(1, Heard(GameUIManager.EVENT_SHOW_NEXT_BTN));
        // While the bottle is still capped, a drag onto a bowl leaves it back at its place.
        Drag(bottle, new Vector3(-2.5f, -2, 0));
        AssertNear(bottle, step.ColorBottle.transform.position);

        // TouchBottle uncaps it. After 1.1 s, pours onto the first and third bowls record colour 3
        // for those bowls in Step66 and 0 for the untouched middle bowl.
        step.TouchBottle();
        Seconds(1.1f);
        Drag(bottle, new Vector3(-2.5f, -2, 0));
        Seconds(6f);
        Drag(bottle, new Vector3(2.5f, -2, 0));
        Seconds(6f);
        Step66 pouring = m_level.GetComponentInChildren<Step66>(true);
        Assert.Equal(new[] { 3, 0, 3 }, new[] { pouring.BowlColor1, pouring.BowlColor2, pouring.BowlColor3 });
        Assert.Equal("Lv1_Step4/chheese3.png", step.Bowl.transform.Find("Bowl3/cheese").GetComponent<DynamicAsset>().url);

        Next();
        Assert.True(pouring.gameObject.activeSelf);
    }

    [Fact]
    public void EachColouredCheeseIsPouredOntoItsPartAndTheColoursGoOnToClosingAndDecorating()
    {
        MakeCamera();
        Step66 step = null;
        GameObject[] kettles = new GameObject[3];
        Engine.Build(() =>
        {
            step = Step<Step66>("Step66");
            Sibling("Step2");
            Step<Step7>("Step7", false);
            Step<Step9>("Step9", false);
            step.BowlColor1 = 2;
            step.BowlColor2 = 5;
            step.BowlColor3 = 8;
            step.referenceCanvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<CanvasScaler>();
            step.referenceCanvas.transform.localScale = new Vector3(0.01f, 0.01f, 1);
            step.Bowl = new GameObject("Bowl");
            step.Bread = Picture("Bread", new Vector3(0, 2, 0));
            for (int i = 0; i < 3; i++)
            {
                Target("part" + (i + 1), new Vector3(-2 + 2 * i, 2, 0), step.Bread, 1.5f);
                kettles[i] = Tool("Bowl" + (i + 1), new Vector3(-3 + 3 * i, -3, 0));
                kettles[i].transform.SetParent(step.Bowl.transform);
                kettles[i].AddComponent<MyPourTool>().pourTime = 5f;
                kettles[i].AddComponent<Container>();
                Picture("cheese", kettles[i].transform.position, kettles[i]);
                Child(kettles[i], "trigger");
            }
            step.cutLine1 = Picture("cut1", Vector3.zero);
            step.cutLine2 = Picture("cut2", Vector3.zero);
            step.particle = Effect("particle");
        });
        Frames(1);
        Assert.Equal("5", kettles[1].name);

        for (int i = 0; i < 3; i++)
        {
            Drag(kettles[i].transform.position, new Vector3(-2 + 2 * i, 2, 0));
            Seconds(7f);
        }
        Assert.Equal(1, Heard(GameUIManager.EVENT_SHOW_NEXT_BTN));
        // A part's picture combines its number and its colour: part 2 with colour 5 gives
        // "cheese2_5".
        Assert.Equal("Lv1_Step6/cheese2_5.png", step.Bread.transform.Find("part2").GetComponent<DynamicAsset>().url);
        Step7 closing = m_level.GetComponentInChildren<Step7>(true);
        Step9 decorating = m_level.GetComponentInChildren<Step9>(true);
        // The same three colours are handed on to both the closing step and the decorating step.
        Assert.Equal(new[] { 2, 5, 8 }, new[] { closing.part1Color, closing.part2Color, closing.part3Color });
        Assert.Equal(new[] { 2, 5, 8 }, new[] { decorating.selectColor1, decorating.selectColor2, decorating.selectColor3 });

        Next();
        Assert.True(closing.gameObject.activeSelf);
    }

    [Fact]
    public void TheTopSliceDroppedOnTheCheeseClosesTheSandwichAndNextGoesOnToToasting()
    {
        MakeCamera();
        Step7 step = null;
        Engine.Build(() =>
        {
            step = Step<Step7>("Step7");
            Sibling("Step8");
            step.part2Color = 5;
            step.Bread_down = Target("down", new Vector3(0, -1, 0), null, 2f);
            for (int i = 1; i <= 3; i++)
            {
                Picture("part" + i, new Vector3(0, -1, 0), step.Bread_down);
            }
            step.Bread_up = Tool("up", new Vector3(3, 2, 0));
            step.Star = Effect("Star");
        });
        Frames(1);
        // The colour given before the first frame already decides part2's picture.
        Assert.Equal("Lv1_Step6/cheese2_5.png", step.Bread_down.transform.Find("part2").GetComponent<DynamicAsset>().url);
        // The top slice is dropped half a unit off centre on the 2-unit bottom. Within 0.6 s it
        // snaps to the bottom's position, (0, -1).
        Drag(new Vector3(3, 2, 0), new Vector3(0.5f, -1, 0));
        Seconds(0.6f);
        AssertNear(new Vector3(0, -1, 0), step.Bread_up.transform.position);
        Assert.Equal(1, Heard(GameUIManager.EVENT_SHOW_NEXT_BTN));

        Next();
        Assert.True(m_level.transform.Find("Step8").gameObject.activeSelf);
    }

    [Fact]
    public void TheSandwichIsToastedFlippedWithTheClampToastedAgainAndPlatedThenNextGoesOnToDecorating()
    {
        MakeCamera();
        Step8 step = null;
        Engine.Build(() =>
        {
            step = Step<Step8>("Step8");
            Sibling("Step9");
            step.selectMold = 2;
            step.Oven = new GameObject("Oven");
            step.Oven_down = Target("Oven_down", new Vector3(0, -1, 0), step.Oven, 2f);
            step.Oven_up = Child(step.Oven, "Oven_up");
            step.Oven_up1 = Child(step.Oven, "Oven_up1");
            step.Oven_up1.SetActive(false);
            step.Gas = Picture("Gas", Vector3.zero);
            step.indicatelight = new GameObject("light");
            step.switchOn = new GameObject("on");
            step.switchOff = new GameObject("off");
            step.Bread = Tool("Bread", new Vector3(-3, -3, 0));
            step.Bread.AddComponent<PourLogic>();
            Picture("1", new Vector3(-3, -3, 0), step.Bread);
            Picture("2", new Vector3(-3, -3, 0), step.Bread);
            step.Clamp = Tool("clamp", new Vector3(3, 3, 0));
            step.Clamp.SetActive(false);
            step.Plate = Target("Plate", new Vector3(3, -3, 0), null, 2f);
            step.Plate.SetActive(false);
            step.particle = Effect("particle");
        });
        Seconds(1f);
        // The switch does nothing until the sandwich is in and the lid is closed.
        step.TurnOn();
        Seconds(11f);
        Assert.False(step.Clamp.activeSelf);
        // The sandwich is dragged onto the lower plate and settles at (0, -0.5), half a unit above
        // the plate's centre.
        Drag(new Vector3(-3, -3, 0), new Vector3(0, -1, 0));
        Seconds(0.6f);
        AssertNear(new Vector3(0, -0.5f, 0), step.Bread.transform.position);

        // Covered and switched on, the sandwich is hidden by 5 s and shown again by 11 s, along
        // with the clamp. The clamp dragged onto it is gone within 3 s, and the sandwich stays in
        // place.
        step.Cover();
        step.TurnOn();
        Assert.True(step.switchOn.activeSelf);
        Seconds(5f);
        Assert.False(step.Bread.activeSelf);
        Seconds(6f);
        Assert.True(step.Bread.activeSelf);
        Assert.True(step.Clamp.activeSelf);
        Drag(new Vector3(3, 3, 0), new Vector3(0, -0.5f, 0));
        Seconds(3f);
        Assert.False(step.Clamp.activeSelf);
        AssertNear(new Vector3(0, -0.5f, 0), step.Bread.transform.position);

        step.Cover();
        // The second bake gives side "2" the bake2 picture, and the plate appears.
        Seconds(11f);
        Assert.Equal("Lv1_Step8/bake2.png", step.Bread.transform.Find("2").GetComponent<DynamicAsset>().url);
        Assert.True(step.Plate.activeSelf);
        // The press starts away from the sandwich at (0, 5), and the pointer then passes over the
        // sandwich on its way to the plate.
        Press(new Vector3(0, 5, 0));
        MoveTo(new Vector3(0, -0.5f, 0));
        // The clamp lingers over the plate a few frames before it is let go.
        MoveTo(new Vector3(3, -3, 0), 5);
        Release();
        Seconds(3.5f);
        // Once released over the plate, the sandwich is reparented under it and the particle
        // plays.
        Assert.Same(step.Plate.transform, step.Bread.transform.parent);
        Assert.True(step.particle.GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(1, Heard(GameUIManager.EVENT_SHOW_NEXT_BTN));

        Next();
        Assert.True(m_level.transform.Find("Step9").gameObject.activeSelf);
    }

    // The eating step: the dial, the bread rebuilt from the choices, the food the bites paint
    // away (laid over a 2 by 2 area at the origin) with its tap area, and the box for rewards.
    Step10 EatingStep(bool active, float brushScale = 1f)
    {
        Step10 step = Step<Step10>("Step10", active);
        step.Dial = Child(step.gameObject, "Dial");
        Child(step.Dial, "pointer", typeof(RectTransform));
        Child(step.Dial, "goFaster", typeof(RectTransform), typeof(Image)).SetActive(false);
        step.ShiningStar = Child(step.gameObject, "ShiningStar");
        step.ShiningStar.SetActive(false);
        step.Rainbow = Child(step.gameObject, "Rainbow");
        step.Rainbow.SetActive(false);
        for (int i = 1; i <= 7; i++)
        {
            Child(step.Rainbow, i.ToString(), typeof(SpriteRenderer));
        }
        step.Bread = Child(step.gameObject, "Bread");
        foreach (string part in new[] { "1", "2", "cheese1", "cheese2", "cheese3" })
        {
            Picture(part, Vector3.zero, step.Bread);
        }
        step.syrup = Picture("syrup", Vector3.zero, step.gameObject);
        step.syrup1 = Picture("syrup1", Vector3.zero, step.gameObject);
        step.deco = Child(step.gameObject, "deco");
        step.Box = Child(step.gameObject, "Box");
        step.Box.transform.position = new Vector3(4, -4, 0);
        step.finalFood = Child(Child(step.gameObject, "table"), "food", typeof(SpriteRenderer), typeof(RenderTexturePainter), typeof(PaintCompleteChecker), typeof(ScreenCapture));
        step.finalFood.GetComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(200, 200), new Rect(0, 0, 200, 200), new Vector2(0.5f, 0.5f));
        step.finalFood.GetComponent<RenderTexturePainter>().isEraser = true;
        step.finalFood.GetComponent<RenderTexturePainter>().brushScale = brushScale;
        step.finalFood.SetActive(false);
        step.area = Box("area", Vector3.zero, new Vector2(2, 2));
        step.area.transform.SetParent(step.transform);
        return step;
    }

    [Fact]
    public void DecoratingPlacesCandyResetClearsItAndNextHandsTheBreadToEating()
    {
        MakeCamera();
        Step9 step = null;
        Step10 eating = null;
        Engine.Build(() =>
        {
            step = Step<Step9>("Step9");
            eating = EatingStep(false);
            step.selectMold = 2;
            step.selectColor1 = 5;
            step.Bread = new GameObject("Bread", typeof(PolygonCollider2D));
            step.Bread.transform.position = new Vector3(0, 4, 0);
            step.Bread.GetComponent<PolygonCollider2D>().enabled = false;
            foreach (string part in new[] { "1", "2", "break_1", "break_2" })
            {
                Picture(part, new Vector3(0, 4, 0), step.Bread).SetActive(part.Length == 1);
            }
            step.Cheese = new GameObject("Cheese");
            foreach (string part in new[] { "cheese1", "cheese2", "cheese3" })
            {
                Picture(part, Vector3.zero, step.Cheese);
            }
            step.waffle = Picture("waffle", new Vector3(0, -1, 0), null, 3f);
            step.syrup = Picture("syrup", Vector3.zero);
            step.syrup1 = Picture("syrup1", Vector3.zero);
            step.deco = new GameObject("deco");
            step.toggleGroup = new GameObject("tabs", typeof(ToggleGroup));
            step.toggleGroup.SetActive(false);
            // The tabs in their group, wired to the step as the scene wires them; syrup's is on.
            step.toggleList = new List<Toggle>();
            foreach (string tab in new[] { "syrup", "candy" })
            {
                Toggle toggle = Child(step.toggleGroup, tab, typeof(RectTransform), typeof(Toggle)).GetComponent<Toggle>();
                toggle.group = step.toggleGroup.GetComponent<ToggleGroup>();
                step.toggleList.Add(toggle);
            }
            step.toggleList[0].isOn = true;
            // Both listeners ignore the new value and pass the toggle itself to the step.
            step.toggleList[0].onValueChanged.AddListener(on => step.SwitchSyrup(step.toggleList[0]));
            step.toggleList[1].onValueChanged.AddListener(on => step.SwitchCandy(step.toggleList[1]));
            GameObject[] scrolls = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                scrolls[i] = new GameObject("scroll" + i, typeof(RectTransform));
                scrolls[i].SetActive(false);
                ScrollRectExtends scroll = scrolls[i].AddComponent<ScrollRectExtends>();
                scroll.content = Child(scrolls[i], "content", typeof(RectTransform)).GetComponent<RectTransform>();
                // Each scroll has one item, named 2 to 5 by scroll number, with a hidden "ok"
                // tick.
                Child(Child(scroll.content.gameObject, (i + 2).ToString(), typeof(RectTransform)), "ok").SetActive(false);
            }
            step.syrupScroll = scrolls[0];
            step.candyScroll = scrolls[1];
            step.sprincleScroll = scrolls[2];
            step.fruitsScroll = scrolls[3];
        });
        Frames(1);
        // Colour 5 already decides the cheese picture after one frame.
        Assert.Equal("Lv1_Step10/cheese5.png", step.Cheese.transform.Find("cheese1").GetComponent<DynamicAsset>().url);
        // Breaking the bread enables its collider and brings in the syrup bar by 1.6 s.
        step.BreadBreak();
        Seconds(1.6f);
        Assert.True(step.Bread.GetComponent<PolygonCollider2D>().enabled);
        Assert.True(step.syrupScroll.activeSelf);

        // The tabs stay locked for 1.2 s after the bar comes in, and the tab that is on stays on.
        Toggle syrupTab = step.toggleList[0];
        Toggle candyTab = step.toggleList[1];
        Tap(candyTab.gameObject);
        Assert.False(candyTab.isOn);
        Seconds(1.2f);
        Tap(syrupTab.gameObject);
        Assert.True(syrupTab.isOn);
        Tap(candyTab.gameObject);
        Assert.False(syrupTab.isOn);
        Assert.False(step.syrupScroll.activeSelf);
        Assert.True(step.candyScroll.activeSelf);
        // Picking candy 3 shows next once. A tap on the waffle at (0.5, -1) then places a
        // decoration using candy 3's picture under deco.
        step.SelectCandy(step.candyScroll.transform.Find("content/3").gameObject);
        Assert.Equal(1, Heard(GameUIManager.EVENT_SHOW_NEXT_BTN));
        Tap(new Vector3(0.5f, -1, 0));
        Assert.Equal("decorations/candy/3.png", step.deco.transform.GetChild(0).GetComponent<DynamicAsset>().url);
        step.SelectSyrup(step.syrupScroll.transform.Find("content/2").gameObject);
        // The reset event clears every decoration within a frame.
        Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_RESET_BTN);
        Frames(1);
        Assert.Equal(0, step.deco.transform.childCount);

        // The syrup picked before the reset can be picked again.

        step.SelectSyrup(step.syrupScroll.transform.Find("content/2").gameObject);
        Assert.Equal("Lv1_Step9/syrup/2.png", step.syrup.GetComponent<DynamicAsset>().url);
        // Within 0.2 s of next, the eating step is active and has rebuilt the bread from mould 2,
        // colour 5 and syrup 2.
        Next();
        Seconds(0.2f);
        Assert.True(eating.gameObject.activeSelf);
        Assert.Equal("Lv1_Step10/bake2_1.png", eating.Bread.transform.Find("1").GetComponent<DynamicAsset>().url);
        Assert.Equal("Lv1_Step10/cheese5.png", eating.Bread.transform.Find("cheese1").GetComponent<DynamicAsset>().url);
        Assert.Equal("Lv1_Step9/syrup/2.png", eating.syrup.GetComponent<DynamicAsset>().url);
    }

    // Taps the Eat button of the game's button bar.
    static void TapEat()
    {
        // The bar is made with only the Eat button, and one frame passes before the tap.
        GameUIManager bar = HomeTests.ButtonBar(new[] { GameUIManager.EatStr });
        Frames(1);
        HomeTests.Tap(bar.transform.Find(GameUIManager.EatStr).gameObject);
    }

    [Fact]
    public void TheEatButtonStartsEatingBitesEatTheFoodUpEatAgainRestoresItAndNextGoesToTheMap()
    {
        MakeCamera();
        Step10 step = null;
        Engine.Build(() =>
        {
            step = EatingStep(true, 18f);
        });
        Frames(1);
        TapEat();
        // Eating swaps the bread for finalFood. The food's texture is then as wide as the screen.
        Assert.True(step.finalFood.activeSelf);
        Assert.False(step.Bread.activeSelf);
        Assert.Equal(Screen.width, step.finalFood.GetComponent<SpriteRenderer>().sprite.texture.width);

        // With brushScale 18, a bite at y 0.5 is not enough. A second bite at y -0.5 eats the food
        // up, shows next and eat-again once each, and clears the checked pixel.
        Tap(new Vector3(0, 0.5f, 0));
        Assert.Equal(0, Heard(GameUIManager.EVENT_SHOW_NEXT_BTN));
        Tap(new Vector3(0, -0.5f, 0));
        Assert.Equal(1, Heard(GameUIManager.EVENT_SHOW_NEXT_BTN));
        Assert.Equal(1, Heard(GameUIManager.EVENT_SHOW_EATAGAIN_BTN));
        Assert.Equal(0f, step.finalFood.GetComponent<SpriteRenderer>().sprite.texture.GetPixel(540, 960).a);

        // Eat-again restores that pixel at once. Two more bites eat the food up again, and
        // eat-again is shown a second time.
        Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_EATAGAIN_BTN);
        Assert.Equal(1f, step.finalFood.GetComponent<SpriteRenderer>().sprite.texture.GetPixel(540, 960).a);
        Tap(new Vector3(0, 0.5f, 0));
        Tap(new Vector3(0, -0.5f, 0));
        Assert.Equal(2, Heard(GameUIManager.EVENT_SHOW_EATAGAIN_BTN));

        Next();
        Seconds(3f);
        // Next leaves the level, and within 3 s the map scene "0_3_ChooseScene" is active.
        Assert.Equal("0_3_ChooseScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ARewardTappedBeforeItFliesHomeByItselfGoesBackToThePoolOnce()
    {
        MakeCamera();
        Step10 step = null;
        Engine.Build(() =>
        {
            step = EatingStep(true);
        });
        Frames(1);
        TapEat();
        // Ten bites in one spot, then a tap at (-4, 4) a little over a second later. The test
        // expects no reward left on the table 3 s after.
        for (int i = 0; i < 10; i++)
        {
            Tap(new Vector3(0.5f, 0.5f, 0));
        }
        Seconds(1.2f);
        Tap(new Vector3(-4, 4, 0));
        Seconds(3f);
        Assert.Empty(Rewards(step));

        // Twenty more bites bring exactly two rewards. The count shows the tapped reward went back
        // to the pool only once.
        for (int i = 0; i < 20; i++)
        {
            Tap(new Vector3(0.5f, 0.5f, 0));
        }
        Assert.Equal(2, Rewards(step).Count);
    }

    [Fact]
    public void ARewardStillInTheAirWhenTheFoodIsEatenUpGoesBackToThePoolOnce()
    {
        MakeCamera();
        Step10 step = null;
        Engine.Build(() =>
        {
            step = EatingStep(true, 18f);
        });
        Frames(1);
        TapEat();
        Frames(1);
        // The bites are drawn small to keep the test quick; they are measured at the size taken
        // when eating began, so bites at two places eat the food up.
        step.finalFood.GetComponent<RenderTexturePainter>().brushScale = 1f;
        // Ten bites at the top and one at the bottom eat the food up while a reward from the top
        // bites may still be in the air. After 3 s none is left.
        for (int i = 0; i < 10; i++)
        {
            Tap(new Vector3(0, 0.5f, 0));
        }
        Tap(new Vector3(0, -0.5f, 0));
        Assert.Equal(1, Heard(GameUIManager.EVENT_SHOW_EATAGAIN_BTN));
        Seconds(3f);
        Assert.Empty(Rewards(step));

        // After eat-again, twenty bites bring exactly two rewards, the same count as in the tapped
        // case.
        Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_EATAGAIN_BTN);
        for (int i = 0; i < 20; i++)
        {
            Tap(new Vector3(0, 0.5f, 0));
        }
        Assert.Equal(2, Rewards(step).Count);
    }

    static List<SpriteRenderer> Rewards(Step10 step)
    {
        // Rewards are told apart by sorting order 500 under finalFood's parent.
        // GetComponentsInChildren without true skips inactive ones, so only rewards showing are
        // counted.
        return new List<SpriteRenderer>(step.finalFood.transform.parent.GetComponentsInChildren<SpriteRenderer>()).FindAll(r => r.sortingOrder == 500);
    }

    [Fact]
    public void TheLevelOpensOnTheIntroWithTheOtherStepsWaiting()
    {
        int buttons = 0;
        // Both events feed one counter, so the assert checks that the two events together fired
        // twice, not which one fired.
        Messenger.AddListener(GameUIManager.EVENT_SHOW_HOME_BTN, () => buttons++);
        Messenger.AddListener(GameUIManager.EVENT_SHOW_MENU_BTN, () => buttons++);
        GameObject level = null;
        Engine.Build(() =>
        {
            level = new GameObject("Level", typeof(RainbowBreadController));
            foreach (string name in new[] { "Step0", "Step1", "Step2", "Step3", "Step4", "Step5", "Step6", "Step66", "Step7", "Step8", "Step9", "Step10" })
            {
                // Every step starts active except Step5. After a frame only Step0 is active, so
                // the controller also leaves Step5 inactive.
                Child(level, name).SetActive(name != "Step5");
            }
        });
        Frames(1);
        List<string> active = new List<string>();
        foreach (Transform step in level.transform)
        {
            if (step.gameObject.activeSelf)
            {
                active.Add(step.name);
            }
        }
        Assert.Equal(new[] { "Step0" }, active);
        Assert.Equal(2, buttons);
    }
}
