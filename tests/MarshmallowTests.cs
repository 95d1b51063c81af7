/*
 * Builds the marshmallow level and each of its steps from the objects that step reads, then drives
 * them with presses, drags, taps, button events and elapsed time, and checks sprites, visibility,
 * timings and the values each step hands on. Every scene is built inside Engine.Build under a
 * "Level" transform. The step under test is created active and the steps it hands over to are
 * created inactive beside it, so Next() can be seen switching between them. m_nextShown counts the
 * "show next" events for the whole test, and most tests use it to find the moment a step finishes.
 */
using System;
using System.Collections.Generic;
using marshmallow;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The marshmallow level (Level4): the controller and each step, built from only the objects its
/// path reads, under one "Level" parent beside the sibling steps it hands its choices to, and
/// driven by drags, taps, button events and frames.
/// </summary>
public class MarshmallowTests : LevelTest
{
    /// <summary>
    /// How many times EVENT_SHOW_NEXT_BTN has fired since this instance was built; tests compare it
    /// with 0 and 1 to pin down when a step completes.
    /// </summary>
    int m_nextShown;

    public MarshmallowTests()
    {
        // xUnit builds a new instance for each test, so each test starts its count at zero even
        // though the listener goes on the static Messenger.
        Messenger.AddListener(GameUIManager.EVENT_SHOW_NEXT_BTN, () => m_nextShown++);
    }

    /// <summary>
    /// Makes a Box from the base helper, moves it under parent, and adds each listed component type
    /// in the order given.
    /// </summary>
    static GameObject Box(string name, Transform parent, Vector3 position, Vector2 size, params Type[] types)
    {
        GameObject go = Box(name, position, size);
        // worldPositionStays is true, so the position passed to Box is kept in world space
        // whatever the parent's transform is.
        go.transform.SetParent(parent, true);
        foreach (Type type in types)
        {
            go.AddComponent(type);
        }
        return go;
    }

    // A step object beside the others; one not started yet waits inactive.
    static T Step<T>(Transform level, bool active) where T : StepBase
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.SetParent(level, false);
        // A step built inactive does not run Awake until it is activated, which is why Next() can
        // hand it values before it starts.
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// A bare root named "Level"; the steps sit under it and tests find them by their type names
    /// with level.Find.
    /// </summary>
    static Transform Level()
    {
        return new GameObject("Level").transform;
    }

    /// <summary>
    /// The "right" child begins hidden; selecting a free item is expected to activate it (see the
    /// mould test).
    /// </summary>
    static GameObject Button(GameObject scroll, string name)
    {
        GameObject button = Child(scroll.transform, name, typeof(RectTransform));
        Child(button.transform, "right").SetActive(false);
        return button;
    }

    /// <summary>
    /// Each name in locked goes into a RewardManager's m_lockedItems; with no names, no
    /// RewardManager is added at all.
    /// </summary>
    static GameObject Scroll(Transform parent, params string[] locked)
    {
        GameObject scroll = Child(parent, "scroll", typeof(RectTransform), typeof(ScrollRectExtends));
        if (locked.Length > 0)
        {
            scroll.AddComponent<RewardManager>().m_lockedItems.AddRange(locked);
        }
        return scroll;
    }

    /// <summary>
    /// Star1 to Star3 are the markers the mixing tests read through StarShown.
    /// </summary>
    static GameObject Slider(Transform parent)
    {
        GameObject slider = Child(parent, "slider", typeof(RectTransform), typeof(Slider));
        foreach (string star in new[] { "Star1", "Star2", "Star3" })
        {
            Child(slider.transform, star);
        }
        return slider;
    }

    /// <summary>
    /// Every pixel is white with alpha 1, so a painter using it starts from a fully opaque surface
    /// and its progress comes only from strokes.
    /// </summary>
    static Texture2D Opaque(int width, int height)
    {
        Texture2D texture = new Texture2D(width, height);
        Color[] pixels = new Color[width * height];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = Color.white;
        }
        texture.SetPixels(pixels);
        texture.Apply();
        return texture;
    }

    /// <summary>
    /// Stands for a click on the next button; the active step is expected to hide itself and
    /// activate the following one.
    /// </summary>
    static void Next()
    {
        Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_NEXT_BTN);
    }

    /// <summary>
    /// The mould picker has buttons "2", "3" and "5", and "3" is the locked one, so the same
    /// builder serves both the shop case and the free case.
    /// </summary>
    static Step1 MouldStep(Transform level)
    {
        Step1 step = Step<Step1>(level, true);
        step.mold = Child(step.transform, "mold", typeof(SpriteRenderer), typeof(DynamicAsset));
        // Passing "3" adds a RewardManager that lists that mould as locked.
        step.moldScroll = Scroll(step.transform, "3");
        foreach (string name in new[] { "2", "3", "5" })
        {
            Button(step.moldScroll, name);
        }
        return step;
    }

    // The bowl is the step's own "Bowl", where the colour layers are also kept for later.
    static Step3 ColourStep(Transform level, bool active)
    {
        Step3 step = Step<Step3>(level, active);
        step.moldScroll = Scroll(step.transform);
        // The colour swatch "5" sits at (-2, 3); the colour test presses there to pick up the
        // bottle after choosing that colour.
        GameObject swatch = Box("5", step.moldScroll.transform, new Vector3(-2, 3, 0), Vector2.one);
        Child(swatch.transform, "5", typeof(RectTransform), typeof(Image));
        // The bowl at (1, -1) is the drop target of the bottle's pour tool and, through its
        // Container, keeps the colour layers that the test reads back.
        step.bowl = Box("Bowl", step.transform, new Vector3(1, -1, 0), new Vector2(2, 2), typeof(SpriteRenderer), typeof(PourLogic), typeof(Container));
        step.referenceCanvas = Child(step.transform, "Canvas", typeof(RectTransform), typeof(CanvasScaler)).GetComponent<CanvasScaler>();
        // The canvas is scaled by 0.01, so its units line up with world units in the same way as
        // the intro's canvas.
        step.referenceCanvas.transform.localScale = Vector3.one * 0.01f;
        step.bottle = Box("bottle", step.transform, Vector3.zero, Vector2.one, typeof(SpriteRenderer), typeof(DynamicAsset), typeof(MySpriteDrag), typeof(Container), typeof(MyPourTool));
        // Pointing the pour tool at the bowl is what lets a drag end in a pour.
        step.bottle.GetComponent<MyPourTool>().target = step.bowl;
        // The trigger child is offset (0.3, -0.3) from the bottle's centre.
        Child(step.bottle.transform, "trigger").transform.localPosition = new Vector3(0.3f, -0.3f, 0);
        // The bottle stays hidden until a colour is chosen, and the colour test checks that
        // choosing one shows it.
        step.bottle.SetActive(false);
        step.top1 = Child(step.transform, "top1");
        return step;
    }

    /// <summary>
    /// The manual blender starts at (-2, 2) and the electric one at (2, 2), with the bowl at the
    /// origin between them; the mixing tests drag from (-2, 2) to the origin.
    /// </summary>
    static Step4 MixStep(Transform level, bool active)
    {
        Step4 step = Step<Step4>(level, active);
        step.bowl = Box("bowl", step.transform, Vector3.zero, new Vector2(2, 2), typeof(SpriteRenderer), typeof(PourLogic), typeof(Container));
        Child(step.bowl.transform, "color", typeof(SpriteRenderer), typeof(DynamicAsset));
        step.normalBlender = Box("NormalBlender", step.transform, new Vector3(-2, 2, 0), Vector2.one, typeof(SpriteRenderer), typeof(DynamicAsset), typeof(MySpriteDrag), typeof(MixLogic));
        Child(step.normalBlender.transform, "CreamBit");
        step.elecBlender = Box("ElecBlender", step.transform, new Vector3(2, 2, 0), Vector2.one, typeof(SpriteRenderer), typeof(DynamicAsset), typeof(MySpriteDrag), typeof(MixLogic));
        Child(step.elecBlender.transform, "mixer", typeof(SpriteRenderer), typeof(DynamicAsset), typeof(AnimationHelp));
        Child(step.elecBlender.transform, "CreamBit");
        // progressSlider carries the three star markers checked by StarShown.
        step.progressSlider = Slider(step.transform);
        // pang starts hidden; leaving the bowl too early is expected to show it.
        step.pang = Child(step.transform, "pang");
        step.pang.SetActive(false);
        step.mixture = Child(step.transform, "mixture");
        return step;
    }

    // mouldCount moulds of four slots each, all in the same place; the chosen one shows.
    static Step5 SpoonStep(Transform level, bool active, int mouldCount)
    {
        // Builds with the spoon at (-2, -3) and the bowl at (2, -3).
        Step5 step = Step<Step5>(level, active);
        step.spoon = Box("spoon", step.transform, new Vector3(-2, -3, 0), Vector2.one, typeof(SpriteRenderer), typeof(MySpriteDrag));
        step.spoon_mixture = Child(step.spoon.transform, "mixture", typeof(SpriteRenderer), typeof(DynamicAsset));
        step.bowl = Box("bowl", step.transform, new Vector3(2, -3, 0), new Vector2(1.5f, 1.5f), typeof(SpriteRenderer), typeof(PourLogic), typeof(Container));
        // origin is placed at the spoon's start, and the empty-spoon check expects the spoon to
        // come back to exactly that point.
        step.origin = Child(step.transform, "origin");
        step.origin.transform.position = new Vector3(-2, -3, 0);
        step.m_particle = Child(step.transform, "particle", typeof(Particle2DSystem));
        step.mouldLists = new List<GameObject>();
        for (int m = 1; m <= mouldCount; m++)
        {
            GameObject mould = Child(step.transform, "mould" + m);
            for (int i = 1; i <= 4; i++)
            {
                // The target x positions come from -2.25 + 1.5 * (i - 1): -2.25, -0.75, 0.75 and
                // 2.25 for slots 1 to 4, all at y = 1.
                GameObject target = Box("target" + i, mould.transform, new Vector3(-2.25f + 1.5f * (i - 1), 1, 0), Vector2.one, typeof(MixLogic));
                // front is hidden until a spoonful lands in that slot, and marsh starts visible.
                Child(target.transform, "front" + i, typeof(SpriteRenderer), typeof(DynamicAsset)).SetActive(false);
                Child(target.transform, "marsh" + i, typeof(SpriteRenderer), typeof(DynamicAsset));
            }
            // Every mould starts hidden; the step is expected to show only the one its mouldIndex
            // names.
            mould.SetActive(false);
            step.mouldLists.Add(mould);
        }
        return step;
    }

    /// <summary>
    /// Checks the intro: the screen lock held until the unlock event, the launch picture hidden,
    /// two ingredients circling into opposite places, and the start button moving on to Step1.
    /// </summary>
    [Fact]
    public void TheLevelOpensOnItsIntroWhoseIngredientsCircleInAndStartGoesToTheMoulds()
    {
        GameObject pic = null;
        GameObject screenLock = null;
        Step0 intro = null;
        Transform level = null;
        List<GameObject> items = new List<GameObject>();
        Engine.Build(() =>
        {
            LaunchPic launchPic = new GameObject("LaunchPic").AddComponent<LaunchPic>();
            pic = Child(launchPic.transform, "pic");
            launchPic.pic = pic;
            level = Level();
            MarshmallowController controller = level.gameObject.AddComponent<MarshmallowController>();
            screenLock = Child(level, "lock", typeof(RectTransform), typeof(Image));
            controller.ScreenLock = screenLock;
            intro = Step<Step0>(level, false);
            intro.canvas = Child(level, "Canvas", typeof(RectTransform), typeof(CanvasScaler)).GetComponent<CanvasScaler>();
            intro.canvas.transform.localScale = Vector3.one * 0.01f;
            intro.centerItem = Child(level, "center");
            intro.centerItem.transform.position = new Vector3(0, 1, 0);
            // Two ingredients half a turn apart, a second each to come round.
            intro.angleVelocity = Mathf.PI;
            items.Add(Child(level, "sugar", typeof(EnterRotation)));
            items.Add(Child(level, "gelatin", typeof(EnterRotation)));
            intro.ingredientsList = items;
            Step<Step1>(level, false);
        });
        int startShown = 0;
        Messenger.AddListener(GameUIManager.EVENT_SHOW_START_BTN, () => startShown++);
        // Two frames let the controller start the level before the opening state is checked.
        Frames(2);
        Assert.True(intro.gameObject.activeSelf);
        Assert.False(level.Find("Step1").gameObject.activeSelf);
        // m_log holds the log lines the level writes; the intro should log the start of screen
        // food1.0_level4.
        Assert.Contains("Log: ScreenBegin: food1.0_level4", m_log);
        Assert.True(screenLock.GetComponent<Image>().enabled);
        // Until this event the lock Image stays enabled and covers the screen.
        Messenger.DispatchEvent("event_unlock_food", 0);
        Assert.False(screenLock.GetComponent<Image>().enabled);

        // Half a second, then a second for each ingredient and one more.
        Seconds(3.3f);
        // 0.5 s + 1 s per ingredient × 2 + 1 s = 3.5 s, so at 3.3 s the start button must not yet
        // have been shown.
        Assert.False(pic.activeSelf);
        Assert.Equal(0, startShown);
        // 3.3 + 0.3 = 3.6 s, which is past 3.5, so the start button event has now fired exactly
        // once.
        Seconds(0.3f);
        Assert.Equal(1, startShown);
        foreach (GameObject item in items)
        {
            // Each ingredient ends 2.3 units from the centre at (0, 1, 0), checked to 3 decimal
            // places.
            Assert.Equal(2.3f, Vector3.Distance(new Vector3(0, 1, 0), item.transform.position), 3);
        }
        // Half the gap between the two ingredients is also 2.3, the radius, so they stand on
        // opposite ends of one diameter.
        Assert.Equal(2.3f, Vector3.Distance(items[0].transform.position, items[1].transform.position) / 2f, 3);

        // Start hides the intro and shows Step1; the extra frame lets Step1 run once.
        Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_START_BTN);
        Assert.False(intro.gameObject.activeSelf);
        Assert.True(level.Find("Step1").gameObject.activeSelf);
        Frames(1);
    }

    /// <summary>
    /// Picking the locked mould "3" should add one child to the scene's Canvas and not show next;
    /// the free mould "2" ticks its button and shows next.
    /// </summary>
    [Fact]
    public void ALockedMouldOpensTheShopAndAFreeOneIsShown()
    {
        Transform level = null;
        Step1 step = null;
        GameObject canvas = null;
        Engine.Build(() =>
        {
            canvas = new GameObject("Canvas", typeof(RectTransform));
            level = Level();
            step = MouldStep(level);
            Step<Step2>(level, false);
            Step<Step5>(level, false);
            Step<Step10>(level, false);
        });
        Frames(1);
        step.SelectMold(step.moldScroll.transform.Find("3").gameObject);
        // The new child is the one thing the locked pick leaves in Canvas; a free pick does not
        // add one.
        Assert.Equal(1, canvas.transform.childCount);
        Assert.Equal(0, m_nextShown);

        GameObject free = step.moldScroll.transform.Find("2").gameObject;
        step.SelectMold(free);
        Assert.True(free.transform.Find("right").gameObject.activeSelf);
        // Mould 2 is drawn from the folder "1".
        Assert.Equal("4MarshmallowWands/1/2.png", Url(step.mold));
        Assert.Equal(1, m_nextShown);

        // Moving on skips nothing: Step2 becomes active and this step is hidden.
        Next();
        Assert.True(level.Find("Step2").gameObject.activeSelf);
        Assert.False(step.gameObject.activeSelf);
    }

    /// <summary>
    /// Step2 takes its mould sprite from selectMold, then lets the sugar be dragged to the bowl and
    /// dusted over the mould by painting the sugar's texture.
    /// </summary>
    [Fact]
    public void SugarDraggedToTheBowlIsDustedOverTheMouldUntilFourFifthsAreCovered()
    {
        Transform level = null;
        Step2 step = null;
        Engine.Build(() =>
        {
            MakeCamera();
            level = Level();
            step = Step<Step2>(level, true);
            step.bowl = Box("bowl", level, new Vector3(2, 0, 0), new Vector2(2, 2), typeof(PourLogic));
            step.ms = Box("ms", level, new Vector3(-2, 0, 0), Vector2.one, typeof(SpriteRenderer), typeof(DynamicAsset), typeof(MySpriteDrag));
            step.mould = Child(level, "mould", typeof(SpriteRenderer), typeof(DynamicAsset), typeof(PourLogic));
            step.flow = Child(level, "flow", typeof(SpriteRenderer));
            step.targetPos = Child(level, "target");
            GameObject sugar = Child(step.transform, "sugar", typeof(SpriteRenderer), typeof(RenderTexturePainter), typeof(PaintCompleteChecker));
            sugar.transform.position = new Vector3(0, -2, 0);
            sugar.GetComponent<RenderTexturePainter>().sourceTexture = Opaque(100, 100);
            Step<Step3>(level, false);
        });
        // Set before the first frame, so the step reads it when it starts.
        step.selectMold = 2;
        Frames(1);
        Assert.Equal("4MarshmallowWands/1/2.png", Url(step.mould));
        // 0.9 s lets the step's opening finish before the first press.
        Seconds(0.9f);

        Press(new Vector3(-2, 0, 0));
        MoveTo(new Vector3(2, 0, 0));
        Release();
        // After the drop, the sugar box is expected to stop being draggable and switch to its ms2
        // sprite within 1.2 s.
        Seconds(1.2f);
        Assert.False(step.ms.GetComponent<MySpriteDrag>().enabled);
        Assert.Equal("4MarshmallowWands/2/ms2.png", Url(step.ms));

        // Two strokes across the sugar's square, the pen half its width.
        Press(new Vector3(-0.5f, -2.25f, 0));
        // The first stroke alone does not reach the threshold, but the flow image is already
        // shown.
        for (float x = -0.5f; x <= 0.5f; x += 0.1f)
        {
            MoveTo(new Vector3(x, -2.25f, 0));
        }
        Assert.Equal(0, m_nextShown);
        Assert.True(step.flow.activeSelf);
        // The loop stops at the first move after next is shown, so progress is read just after it
        // crosses four fifths.
        for (float x = 0.5f; x >= -0.5f && m_nextShown == 0; x -= 0.1f)
        {
            MoveTo(new Vector3(x, -1.75f, 0));
        }
        Assert.True(m_nextShown > 0);
        Assert.True(step.GetComponentInChildren<PaintCompleteChecker>().Progress > 0.8f);
        // ms is expected to be hidden after the release.
        Seconds(0.3f);
        Release();
        Assert.False(step.ms.activeSelf);

        Next();
        Assert.True(level.Find("Step3").gameObject.activeSelf);
    }

    /// <summary>
    /// Choosing colour 5 shows bottle5; cracking the cap does nothing until the bottle has been
    /// dragged onto the bowl, then it switches to bottle5_1 and pours.
    /// </summary>
    [Fact]
    public void TheChosenColourIsPouredFromItsBottleOnceTheCapIsOff()
    {
        Transform level = null;
        Step3 step = null;
        Engine.Build(() =>
        {
            MakeCamera();
            level = Level();
            step = ColourStep(level, true);
            Step<Step4>(level, false);
        });
        Frames(1);
        step.SelectColor(step.moldScroll.transform.Find("5").gameObject);
        Assert.True(step.bottle.activeSelf);
        Assert.Equal("4MarshmallowWands/4/bottle5.png", Url(step.bottle));
        Seconds(0.2f);
        // Cracking before the drag leaves the sprite at bottle5.png.
        step.CrackBottleTop_Step2(step.top1);
        Assert.Equal("4MarshmallowWands/4/bottle5.png", Url(step.bottle));

        Press(new Vector3(-2, 3, 0));
        MoveTo(new Vector3(1, -1, 0));
        Release();
        // The drop disables dragging, so the bottle cannot be moved while it pours.
        Assert.False(step.bottle.GetComponent<MySpriteDrag>().enabled);
        step.CrackBottleTop_Step2(step.top1);
        Assert.Equal("4MarshmallowWands/4/bottle5_1.png", Url(step.bottle));
        Seconds(2.5f);
        // During the pour two AnimationHelp objects exist; by 5.5 s after the crack both are gone
        // and next has been shown once.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<AnimationHelp>().Length);
        Assert.Equal(0, m_nextShown);
        Seconds(3f);
        Assert.Equal(1, m_nextShown);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<AnimationHelp>());
        List<GameObject> layers = step.bowl.GetComponent<Container>().GetFood();
        // The bowl's Container ends up with two layers; the second is the chosen colour, and both
        // texture names recorded are color5.png.
        Assert.Equal(2, layers.Count);
        Assert.Equal("4MarshmallowWands/4/color5.png", Url(layers[1]));
        Assert.Equal(new List<string> { "4MarshmallowWands/4/color5.png", "4MarshmallowWands/4/color5.png" }, step.bowl.GetComponent<Container>().m_foodTextureArr);

        Next();
        Assert.True(level.Find("Step4").gameObject.activeSelf);
    }

    /// <summary>
    /// Builds a Step4 with colour 5 chosen and Step5 and Step9 beside it, runs one frame and one
    /// second, and returns the step with its level through the out parameter.
    /// </summary>
    static Step4 MixLevel(out Transform level)
    {
        Transform root = null;
        Step4 step = null;
        Engine.Build(() =>
        {
            MakeCamera();
            root = Level();
            step = MixStep(root, true);
            // Set before the first frame so the step can load color5 into the bowl's "color"
            // child.
            step.seletColor = 5;
            Step<Step5>(root, false);
            Step<Step9>(root, false);
        });
        level = root;
        Frames(1);
        Seconds(1f);
        return step;
    }

    /// <summary>
    /// True when the named star under the slider is active.
    /// </summary>
    static bool StarShown(Step4 step, string star)
    {
        return step.progressSlider.transform.Find(star).gameObject.activeSelf;
    }

    [Fact]
    public void AMixerHeldOverTheBowlForSixteenSecondsMixesItAndLeaves()
    {
        Transform level;
        // Holding the manual blender over the bowl: the electric blender is gone after 1 s, Star3
        // and mixture5_4 show by 12.2 s, and next fires between 16.2 and 17.1 s.
        Step4 step = MixLevel(out level);
        Assert.Equal("4MarshmallowWands/4/color5.png", Url(step.bowl.transform.Find("color").gameObject));
        Press(new Vector3(-2, 2, 0));
        MoveTo(Vector3.zero);
        Seconds(1f);
        // A destroyed Unity object compares as false, so this checks that the other blender has
        // been destroyed.
        Assert.False(step.elecBlender);
        Seconds(11.2f);
        Assert.True(StarShown(step, "Star3"));
        Assert.Equal("4MarshmallowWands/5/mixture5_4.png", Url(step.bowl.GetComponent<Container>().GetFood()[0]));
        Seconds(4f);
        Assert.Equal(0, m_nextShown);
        Seconds(0.9f);
        Assert.Equal(1, m_nextShown);
        // Once the mix is done, both the manual blender and the slider are expected to be
        // destroyed.
        Assert.False(step.normalBlender);
        Assert.False(step.progressSlider);
        Release();

        Next();
        Assert.True(level.Find("Step5").gameObject.activeSelf);
    }

    /// <summary>
    /// Leaving early resets the mix, and time spent before leaving does not count afterwards; only
    /// a full stretch held in one go finishes it.
    /// </summary>
    [Fact]
    public void LeavingTheBowlBeforeSixteenSecondsShakesItAndTheMixStartsOver()
    {
        Transform level;
        Step4 step = MixLevel(out level);
        Press(new Vector3(-2, 2, 0));
        MoveTo(Vector3.zero);
        Seconds(10f);
        Assert.True(StarShown(step, "Star2"));
        // 10 s of 16 gives 0.625; the check allows one decimal place.
        Assert.Equal(10f / 16f, step.progressSlider.GetComponent<Slider>().normalizedValue, 1);

        // Moving away shows pang within 0.15 s; after the release pang is hidden, every star and
        // the slider are back to zero, and the blender is back at (-2, 2).
        MoveTo(new Vector3(-2, 2, 0));
        Seconds(0.15f);
        Assert.True(step.pang.activeSelf);
        Seconds(0.3f);
        Release();
        Assert.False(step.pang.activeSelf);
        Assert.False(StarShown(step, "Star1"));
        Assert.Equal(0f, step.progressSlider.GetComponent<Slider>().normalizedValue);
        AssertNear(new Vector3(-2, 2, 0), step.normalBlender.transform.position);

        Press(new Vector3(-2, 2, 0));
        MoveTo(Vector3.zero);
        // 15.5 s is not enough, and releasing must throw that time away too: a new 16.2 s hold has
        // still shown nothing, and the event arrives only within the next second.
        Seconds(15.5f);
        Assert.Equal(0, m_nextShown);
        Release();
        Seconds(0.5f);
        Press(new Vector3(-2, 2, 0));
        MoveTo(Vector3.zero);
        Seconds(16.2f);
        Assert.Equal(0, m_nextShown);
        Seconds(1f);
        Assert.Equal(1, m_nextShown);
    }

    /// <summary>
    /// With no colour chosen, the stirring variant Step4_un should set Step5.seletMix to 1 within
    /// its first frame.
    /// </summary>
    [Fact]
    public void TheStirringStepWithNoColourChosenHandsColourOneToTheSpooning()
    {
        Step4_un step = null;
        Step5 spoon = null;
        Engine.Build(() =>
        {
            Transform level = Level();
            step = Step<Step4_un>(level, true);
            step.blender1 = Child(step.transform, "blender1");
            step.blender2 = Child(step.transform, "blender2");
            step.agitator = Child(step.transform, "Agitator");
            spoon = Step<Step5>(level, false);
        });
        Frames(1);
        Assert.Equal(1, spoon.seletMix);
    }

    /// <summary>
    /// Drags the spoon through the bowl, where it fills, and then onto target before letting go.
    /// </summary>
    static void Pour(Step5 step, GameObject target)
    {
        Press(step.spoon.transform.position);
        MoveTo(step.bowl.transform.position);
        MoveTo(target.transform.position);
        Release();
    }

    /// <summary>
    /// One mould with mix 3: an empty spoon is sent back, each filled spoonful shows that slot's
    /// front and disables its collider, and only the fourth shows next.
    /// </summary>
    [Fact]
    public void FourSpoonfulsFillTheFourMouldsAndEndTheSpooningOnce()
    {
        Transform level = null;
        Step5 step = null;
        Engine.Build(() =>
        {
            MakeCamera();
            level = Level();
            step = SpoonStep(level, true, 1);
            // mouldIndex 1 picks mouldLists[0], so the list is read from 1 upward.
            step.mouldIndex = 1;
            step.seletMix = 3;
            Step<Step6>(level, false);
        });
        Frames(1);
        Seconds(0.9f);
        GameObject mould = step.mouldLists[0];
        Assert.True(mould.activeSelf);

        // An empty spoon pours nothing.
        Press(step.spoon.transform.position);
        MoveTo(mould.transform.Find("target1").position);
        Release();
        Seconds(0.4f);
        // The spoon is draggable again and back at its origin, so a drop without first passing the
        // bowl is only returned.
        Assert.True(step.spoon.GetComponent<MySpriteDrag>().enabled);
        AssertNear(new Vector3(-2, -3, 0), step.spoon.transform.position);

        for (int i = 1; i <= 4; i++)
        {
            Transform target = mould.transform.Find("target" + i);
            Pour(step, target.gameObject);
            // Dragging stays off while a pour plays, about 7.2 s each time.
            Assert.False(step.spoon.GetComponent<MySpriteDrag>().enabled);
            Seconds(7.2f);
            Assert.True(target.Find("front" + i).gameObject.activeSelf);
            // With the slot's collider off, that slot cannot be filled a second time.
            Assert.False(target.GetComponent<BoxCollider2D>().enabled);
            Assert.Equal(i == 4 ? 1 : 0, m_nextShown);
        }
        // The spoon's mixture is fully opaque and uses the spoon_mixture3 sprite for mix 3.
        Assert.Equal(1f, step.spoon_mixture.GetComponent<SpriteRenderer>().color.a);
        Assert.Equal("4MarshmallowWands/6/spoon_mixture3.png", Url(step.spoon_mixture));
        // One more second: next has still fired only once, and the spoon and bowl are hidden.
        Seconds(1f);
        Assert.Equal(1, m_nextShown);
        Assert.False(step.spoon.activeSelf);
        Assert.False(step.bowl.activeSelf);

        Next();
        Assert.True(level.Find("Step6").gameObject.activeSelf);
    }

    /// <summary>
    /// Step6 shows the mould-1, mix-3 treats, takes them out between 12.9 and 13.1 s, and passes
    /// treat 1 and both indices to Step7.
    /// </summary>
    [Fact]
    public void TheTreatsSetAndAreHandedToTheStickStepInsideTheMould()
    {
        Transform level = null;
        Step6 step = null;
        Engine.Build(() =>
        {
            level = Level();
            step = Step<Step6>(level, true);
            step.mouldIndex = 1;
            step.seletMix = 3;
            GameObject sand = Child(step.transform, "Sand");
            Child(sand.transform, "CreamBit", typeof(Particle2DSystem));
            Child(step.transform, "CreamBit", typeof(Particle2DSystem));
            step.sand1 = Child(sand.transform, "sand1", typeof(SpriteRenderer));
            step.sand3 = Child(sand.transform, "sand3", typeof(SpriteRenderer));
            GameObject mould = Child(step.transform, "mould");
            for (int i = 1; i <= 4; i++)
            {
                GameObject target = Child(mould.transform, "target" + i);
                foreach (string part in new[] { "front", "marsh", "marshmallow" })
                {
                    Child(target.transform, part + i, typeof(SpriteRenderer), typeof(DynamicAsset));
                }
            }
            mould.SetActive(false);
            // The single mould is hidden here; the step shows it because mouldIndex is 1.
            step.mouldLists = new List<GameObject> { mould };
            Step<Step7>(level, false);
        });
        Frames(1);
        GameObject mouldShown = step.mouldLists[0];
        Transform treat = mouldShown.transform.Find("target1/marshmallow1");
        // The treat sprite path takes its folder from mouldIndex and its file from seletMix:
        // 7/1/3.
        Assert.Equal("4MarshmallowWands/7/1/3.png", Url(treat.gameObject));
        Seconds(12.9f);
        Assert.Equal(0, m_nextShown);
        Assert.False(mouldShown.transform.Find("target1/front1").gameObject.activeSelf);
        Seconds(0.2f);
        Assert.Equal(1, m_nextShown);
        // The treat is moved from its slot to the step itself, so it stays shown after the mould
        // is hidden.
        Assert.Same(step.transform, treat.parent);
        Seconds(0.9f);
        Assert.False(mouldShown.activeSelf);

        Next();
        Step7 sticks = level.Find("Step7").GetComponent<Step7>();
        Assert.True(sticks.gameObject.activeSelf);
        // Step7 gets the treat object itself as marshmallow1, not a copy.
        Assert.Same(treat.gameObject, sticks.marshmallow1);
        Assert.Equal(1, sticks.mouldIndex);
        Assert.Equal(3, sticks.seletMix);
    }

    /// <summary>
    /// Step7 swaps the loose treats for one marshmallow drawn from mould 2 and mix 5; picking stick
    /// 4 shows that stick and shows next about 2.2 s later, and passes 4 on to Step9 and Step10.
    /// </summary>
    [Fact]
    public void AStickPickedJumpsIntoPlaceUnderTheTreat()
    {
        Transform level = null;
        Step7 step = null;
        Engine.Build(() =>
        {
            level = Level();
            step = Step<Step7>(level, true);
            step.mouldIndex = 2;
            step.seletMix = 5;
            for (int i = 1; i <= 4; i++)
            {
                // The four loose treats stand at x = -1, 0, 1, 2 at y = 2.
                Child(step.transform, "marshmallow" + i, typeof(SpriteRenderer)).transform.position = new Vector3(i - 2, 2, 0);
            }
            step.marshmallow = Child(step.transform, "marshmallow", typeof(SpriteRenderer), typeof(DynamicAsset));
            step.stick = Child(step.transform, "stick", typeof(SpriteRenderer), typeof(DynamicAsset));
            step.stick.transform.position = new Vector3(0, -1, 0);
            Child(step.stick.transform, "CreamBit", typeof(Particle2DSystem));
            step.stickScrollView = Scroll(step.transform);
            Button(step.stickScrollView, "4").transform.position = new Vector3(2, 3, 0);
            Step<Step8>(level, false);
            Step<Step9>(level, false);
            Step<Step10>(level, false);
        });
        Frames(1);
        // The stick is hidden at the start, and by 1.3 s the combined marshmallow has replaced
        // marshmallow1.
        Assert.False(step.stick.activeSelf);
        Seconds(1.3f);
        Assert.True(step.marshmallow.activeSelf);
        Assert.False(step.marshmallow1.activeSelf);
        Assert.Equal("4MarshmallowWands/7/2/5.png", Url(step.marshmallow));

        step.SelectStick(step.stickScrollView.transform.Find("4").gameObject);
        Assert.True(step.stick.activeSelf);
        Assert.Equal("4MarshmallowWands/7/stick4.png", Url(step.stick));
        Seconds(2f);
        Assert.Equal(0, m_nextShown);
        Seconds(0.2f);
        Assert.Equal(1, m_nextShown);
        // The stick comes to rest where it was placed, (0, -1), at scale 1.
        AssertNear(new Vector3(0, -1, 0), step.stick.transform.position);
        Assert.Equal(1f, step.stick.transform.localScale.x);
        Step9 dip = level.Find("Step9").GetComponent<Step9>();
        Assert.Equal(4, dip.slectStickIndex);
        Assert.Equal(2, dip.mouldIndex);
        Assert.Equal(4, level.Find("Step10").GetComponent<Step10>().stickCountIndex);

        Next();
        // Next goes to Step8 even though values were written into Step9 and Step10.
        Assert.True(level.Find("Step8").gameObject.activeSelf);
    }

    /// <summary>
    /// Step8: the switch turns to 80° and the light blinks; chocolate 2 is dragged onto the pot and
    /// cracked piece by piece, then stirred with the spoon for about 12 s.
    /// </summary>
    [Fact]
    public void ChocolateIsCrackedIntoTheWarmPotInFourPiecesAndStirredForTwelveSeconds()
    {
        Transform level = null;
        Step8 step = null;
        Engine.Build(() =>
        {
            MakeCamera();
            level = Level();
            step = Step<Step8>(level, true);
            step.chocolateScrollView = Scroll(step.transform);
            Button(step.chocolateScrollView, "2");
            step.pot = Box("Pot", step.transform, new Vector3(0, -2, 0), new Vector2(2, 2), typeof(SpriteRenderer), typeof(PourLogic), typeof(Container));
            step.chocolate = Box("chocolate", step.transform, new Vector3(-2, 2, 0), Vector2.one, typeof(SpriteRenderer), typeof(DynamicAsset), typeof(MySpriteDrag));
            step.dish = Child(step.transform, "dish", typeof(SpriteRenderer));
            step.spoon = Box("spoon", step.transform, new Vector3(2, 2, 0), Vector2.one, typeof(SpriteRenderer), typeof(DynamicAsset), typeof(MySpriteDrag));
            step.progressSlider = Slider(step.transform);
            step.light2 = Child(step.transform, "light", typeof(SpriteRenderer)).transform;
            step.light2.GetComponent<SpriteRenderer>().color = Color.clear;
            step.swither = Child(step.transform, "switch").transform;
            Step<Step9>(level, false);
            Step<Step10>(level, false);
        });
        Frames(1);
        // The switch turns on and the light blinks once a second.
        Seconds(0.5f);
        // After 0.5 s the switch is at 80° and the light at full alpha; 0.5 s later the light
        // alpha is between 0 and 0.2.
        Assert.Equal(80f, step.swither.eulerAngles.z, 1);
        Assert.Equal(1f, step.light2.GetComponent<SpriteRenderer>().color.a, 1);
        Seconds(0.5f);
        Assert.InRange(step.light2.GetComponent<SpriteRenderer>().color.a, 0f, 0.2f);

        step.SelectChocolate(step.chocolateScrollView.transform.Find("2").gameObject);
        Assert.Equal("4MarshmallowWands/8/cut/chocolate2_chunk1.png", Url(step.chocolate));
        // 0.9 s lets the pick finish before the chocolate is dragged from (-2, 2) to the pot at
        // (0, -2).
        Seconds(0.9f);
        Press(new Vector3(-2, 2, 0));
        MoveTo(new Vector3(0, -2, 0));
        Release();
        Seconds(0.6f);
        // The chocolate settles at (0, 0.3, -1) above the pot, with z = -1.
        AssertNear(new Vector3(0, 0.3f, -1), step.chocolate.transform.position);

        step.CrackChocolate();
        Frames(1);
        // Cracking makes a clone named DropChocolateContainer under the level holding four chips;
        // a frame later they can be counted.
        Transform chips = level.Find("DropChocolateContainer(Clone)");
        Assert.Equal(4, chips.childCount);
        step.CrackChocolate();
        Seconds(1.2f);
        // The chips are destroyed within 1.2 s, and the chocolate has moved on to chunk2.
        Assert.False(chips);
        Assert.Equal("4MarshmallowWands/8/cut/chocolate2_chunk2.png", Url(step.chocolate));
        // Three more cracks, 1.1 s apart, use up the chocolate: it is destroyed, and the pot shows
        // chocolate2_4.
        for (int i = 2; i <= 4; i++)
        {
            step.CrackChocolate();
            Seconds(1.1f);
        }
        Assert.False(step.chocolate);
        Assert.Equal("4MarshmallowWands/8/mix/chocolate2_4.png", Url(step.pot.GetComponent<Container>().GetFood()[0]));
        Seconds(0.9f);

        Press(new Vector3(2, 2, 0));
        MoveTo(new Vector3(0, -2, 0));
        // Stirring from (2, 2) onto the pot: 0.9 s + 11.8 s shows nothing; 0.3 s more does, and
        // the pot's food is then chocolate2_7.
        Seconds(11.8f);
        Assert.Equal(0, m_nextShown);
        Seconds(0.3f);
        Release();
        Assert.Equal(1, m_nextShown);
        Assert.Equal("4MarshmallowWands/8/mix/chocolate2_7.png", Url(step.pot.GetComponent<Container>().GetFood()[0]));
        // The chocolate number 2 is passed to Step9 as m_selectChocholateNum and to Step10 as
        // chocolateIndex.
        Assert.Equal(2, level.Find("Step9").GetComponent<Step9>().m_selectChocholateNum);
        Assert.Equal(2, level.Find("Step10").GetComponent<Step10>().chocolateIndex);

        Next();
        Assert.True(level.Find("Step9").gameObject.activeSelf);
    }

    /// <summary>
    /// Step9 builds the treat on its stick from mould 3, colour 5 and stick 4; dipping it in the
    /// pot swaps in the chocolate-2 coating, next shows between 6.2 and 6.5 s, then the pot is
    /// hidden.
    /// </summary>
    [Fact]
    public void TheTreatDippedInThePotComesOutCoatedInTheChosenChocolate()
    {
        Transform level = null;
        Step9 step = null;
        Engine.Build(() =>
        {
            MakeCamera();
            level = Level();
            step = Step<Step9>(level, true);
            step.m_selectChocholateNum = 2;
            step.mouldIndex = 3;
            step.slectStickIndex = 4;
            step.colorIndex = 5;
            step.pot = Box("pot", step.transform, new Vector3(0, -2, 0), new Vector2(2, 2), typeof(SpriteRenderer), typeof(PourLogic), typeof(Container));
            step.marshmallowTool = Box("MashmallowToll", step.transform, new Vector3(2, 2, 0), Vector2.one, typeof(MySpriteDrag));
            foreach (string part in new[] { "marshmallow_1", "marshmallow_2", "stick" })
            {
                Child(step.marshmallowTool.transform, part, typeof(SpriteRenderer), typeof(DynamicAsset));
            }
            // marshmallow_2 starts hidden; it takes over from marshmallow_1 once dipped.
            step.marshmallowTool.transform.Find("marshmallow_2").gameObject.SetActive(false);
            Child(step.marshmallowTool.transform, "triggerAnimation", typeof(SpriteRenderer), typeof(DynamicAsset), typeof(AnimationHelp));
            Step<Step10>(level, false);
        });
        Frames(1);
        Transform tool = step.marshmallowTool.transform;
        Assert.Equal("4MarshmallowWands/7/3/5.png", Url(tool.Find("marshmallow_1").gameObject));
        Assert.Equal("4MarshmallowWands/7/stick4.png", Url(tool.Find("stick").gameObject));
        Seconds(0.9f);

        Press(new Vector3(2, 2, 0));
        MoveTo(new Vector3(0, -2, 0));
        Release();
        Assert.False(tool.Find("marshmallow_1").gameObject.activeSelf);
        // The coated sprite path takes its folder from mouldIndex and its file from the chocolate
        // number: 8/3/chocolate2.
        Assert.Equal("4MarshmallowWands/8/3/chocolate2.png", Url(tool.Find("marshmallow_2").gameObject));
        Seconds(6.2f);
        Assert.Equal(0, m_nextShown);
        Seconds(0.3f);
        Assert.Equal(1, m_nextShown);
        Seconds(0.6f);
        Assert.False(step.pot.activeSelf);
        // After the dip the tool ends at (0, 1.81, 0).
        AssertNear(new Vector3(0, 1.81f, 0), tool.position);

        Next();
        Assert.True(level.Find("Step10").gameObject.activeSelf);
    }

    /// <summary>
    /// Step10 hands its three indices to Step11 in its first frame and draws the food from mould 2
    /// and chocolate 3; candy goes only where the food is tapped, and reset removes it.
    /// </summary>
    [Fact]
    public void CandyIsPlacedWhereTheTreatIsTappedAndResetClearsIt()
    {
        Transform level = null;
        Step10 step = null;
        Engine.Build(() =>
        {
            MakeCamera();
            level = Level();
            step = Step<Step10>(level, true);
            step.mouldIndex = 2;
            step.chocolateIndex = 3;
            step.stickCountIndex = 4;
            // The food spans -1 to 1 on both axes, so (2.5, 3) misses it while the other taps land
            // on it.
            step.food = Box("food", step.transform, Vector3.zero, new Vector2(2, 2), typeof(SpriteRenderer), typeof(DynamicAsset));
            step.deco = Child(step.transform, "deco");
            step.candyScroll = Scroll(step.transform);
            Button(step.candyScroll, "3");
            step.toggleList = new List<Toggle>();
            Step<Step11>(level, false);
        });
        Frames(1);
        Step11 eat = level.Find("Step11").GetComponent<Step11>();
        Assert.Equal(2, eat.mouldIndex);
        Assert.Equal(3, eat.chocolateIndex);
        Assert.Equal(4, eat.stickCountIndex);
        Assert.Equal("4MarshmallowWands/8/2/chocolate3.png", Url(step.food));

        step.SelectCandy(step.candyScroll.transform.Find("3").gameObject);
        // Picking a candy shows next straight away, with nothing yet placed.
        Assert.Equal(1, m_nextShown);
        // Taps place one piece each, at most one every 0.3 s, and only on the treat.
        Seconds(0.3f);
        Tap(new Vector3(0.5f, 0.5f, 0));
        // Too soon after the tap at (0.5, 0.5), so nothing is placed.
        Tap(new Vector3(-0.5f, 0.5f, 0));
        Seconds(0.3f);
        Tap(new Vector3(2.5f, 3f, 0));
        // The tap at (2.5, 3) misses the food, but (-0.5, -0.5) still lands, for two pieces in
        // total, the first at x = 0.5.
        Tap(new Vector3(-0.5f, -0.5f, 0));
        Assert.Equal(2, step.deco.transform.childCount);
        Transform candy = step.deco.transform.GetChild(0);
        Assert.Equal("decorations/candy/3.png", Url(candy.gameObject));
        Assert.Equal(0.5f, candy.position.x, 3);

        Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_RESET_BTN);
        // Destroyed objects leave the hierarchy only at the end of the frame, so the count is read
        // after one frame.
        Frames(1);
        Assert.Equal(0, step.deco.transform.childCount);

        // Step11 comes a tenth of a second later; the test ends before it plays.
        Next();
        Frames(6);
        Assert.False(eat.gameObject.activeSelf);
        // Waits for the activation itself, so the test does not depend on the exact frame count.
        while (!eat.gameObject.activeSelf)
        {
            Frames(1);
        }
    }

    // The eating step with its dial; eating starts 2 s in.
    static Step11 EatStep()
    {
        // Builds Step11 with a 6 by 10 area, a hidden eraser painter for the eaten treat, a
        // seven-piece rainbow, the dial pointer and the hurry-up objects.
        Step11 step = null;
        Engine.Build(() =>
        {
            MakeCamera();
            Transform level = Level();
            step = Step<Step11>(level, true);
            step.food = Child(step.transform, "food", typeof(SpriteRenderer), typeof(DynamicAsset));
            step.deco = Child(step.transform, "deco");
            step.area = Box("area", step.transform, Vector3.zero, new Vector2(6, 10));
            // The capture is the screen's size; at half scale it fills the view.
            step.finalFood = Child(step.transform, "final", typeof(SpriteRenderer), typeof(RenderTexturePainter), typeof(PaintCompleteChecker), typeof(ScreenCapture));
            step.finalFood.transform.localScale = Vector3.one * 0.5f;
            // An eraser with brushScale 10, so each tap clears a large patch.
            step.finalFood.GetComponent<RenderTexturePainter>().isEraser = true;
            step.finalFood.GetComponent<RenderTexturePainter>().brushScale = 10f;
            step.finalFood.SetActive(false);
            step.pointer = Child(step.transform, "pointer", typeof(RectTransform)).GetComponent<RectTransform>();
            step.ShiningStar = Child(step.transform, "stars");
            step.Rainbow = Child(step.transform, "rainbow");
            for (int i = 1; i <= 7; i++)
            {
                Child(step.Rainbow.transform, i.ToString(), typeof(SpriteRenderer));
            }
            step.Dial = Child(step.transform, "dial");
            step.m_GoFaster1 = Child(step.transform, "faster1");
            step.m_GoFaster2 = Child(step.transform, "faster2", typeof(RectTransform), typeof(Image));
            step.wallet = Child(step.transform, "wallet");
        });
        return step;
    }

    /// <summary>
    /// After 2.1 s the painted treat replaces the plain one; eight bites across the area finish it,
    /// eat again restores it, and Next leads to 0_3_ChooseScene.
    /// </summary>
    [Fact]
    public void TheTreatIsEatenTapByTapEatenAgainAndThenTheMapComes()
    {
        Step11 step = EatStep();
        int eatAgainShown = 0;
        Messenger.AddListener(GameUIManager.EVENT_SHOW_EATAGAIN_BTN, () => eatAgainShown++);
        Frames(1);
        Seconds(2.1f);
        Assert.True(step.finalFood.activeSelf);
        Assert.False(step.food.activeSelf);
        PaintCompleteChecker checker = step.finalFood.GetComponent<PaintCompleteChecker>();
        // The sprite's texture is read directly so single pixels can be checked after each bite.
        Texture2D bitten = step.finalFood.GetComponent<SpriteRenderer>().sprite.texture;

        // A grid of two columns at x = ±1.35 and four rows 2.4 apart, from y = -3.6 to 3.6.
        Vector3[] bites =
        {
            new Vector3(-1.35f, -3.6f, 0), new Vector3(1.35f, -3.6f, 0), new Vector3(-1.35f, -1.2f, 0), new Vector3(1.35f, -1.2f, 0),
            new Vector3(-1.35f, 1.2f, 0), new Vector3(1.35f, 1.2f, 0), new Vector3(-1.35f, 3.6f, 0), new Vector3(1.35f, 3.6f, 0)
        };
        Tap(bites[0]);
        // A pixel under the first bite is cleared, while another one away from it keeps alpha 1.
        Assert.Equal(0f, bitten.GetPixel(270, 240).a);
        Assert.Equal(1f, bitten.GetPixel(810, 1680).a);
        // bites[0] is tapped again in this loop; every bite together should leave progress between
        // 0.65 and 1, with next and eat again each shown once.
        foreach (Vector3 bite in bites)
        {
            Tap(bite);
        }
        Assert.InRange(checker.Progress, 0.65f, 1f);
        Assert.Equal(1, m_nextShown);
        Assert.Equal(1, eatAgainShown);

        Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_EATAGAIN_BTN);
        // Eat again sets progress back to 0 and makes the cleared pixel opaque again, so the same
        // bite clears it once more.
        Assert.Equal(0f, checker.Progress);
        Assert.Equal(1f, bitten.GetPixel(270, 240).a);
        Tap(bites[0]);
        Assert.Equal(0f, bitten.GetPixel(270, 240).a);
        // Five idle seconds with the pointer low bring the hurry-up warning again.
        Seconds(5.1f);
        Assert.True(step.m_GoFaster1.activeSelf);

        Next();
        // 3.5 s after Next, the active scene is 0_3_ChooseScene.
        Seconds(3.5f);
        Assert.Equal("0_3_ChooseScene", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// The first rise to the top zone leaves the rainbow hidden after 3.5 s; a second rise shows
    /// it, and it is still shown 1.8 s later.
    /// </summary>
    [Fact]
    public void TheRainbowShownOnASecondRiseStaysUntilItIsFullyIn()
    {
        Step11 step = EatStep();
        Frames(1);
        Seconds(2.1f);
        Rise();
        Seconds(3.5f);
        Assert.False(step.Rainbow.activeSelf);

        // Back up, then down into the middle before the rainbow is fully in.
        Rise();
        Seconds(1.8f);
        Assert.True(step.Rainbow.activeSelf);

        // Quick bites on one spot until the pointer is in the top zone.
        void Rise()
        {
            // Keeps tapping until the pointer's z angle is strictly between 60 and 300 degrees,
            // the band treated as the top zone.
            while (step.pointer.localEulerAngles.z <= 60 || step.pointer.localEulerAngles.z >= 300)
            {
                Tap(new Vector3(2.7f, 4.5f, 0));
            }
        }
    }

    /// <summary>
    /// Runs the chain from the mould pick to the spoon step and checks that mould 2 and colour 5
    /// reach Step2, Step4, Step5, Step6, Step9 and Step10.
    /// </summary>
    [Fact]
    public void TheMouldAndColourPickedEarlyAreWhatTheMixingAndSpooningShow()
    {
        Transform level = null;
        Step1 moulds = null;
        Step3 colours = null;
        Step4 mix = null;
        Step5 spoon = null;
        Engine.Build(() =>
        {
            level = Level();
            moulds = MouldStep(level);
            Step<Step2>(level, false);
            colours = ColourStep(level, false);
            mix = MixStep(level, false);
            spoon = SpoonStep(level, false, 2);
            Step<Step6>(level, false);
            Step<Step9>(level, false);
            Step<Step10>(level, false);
        });
        Frames(1);
        // Only moulds 1 to 4 go on to the later steps.
        moulds.SelectMold(moulds.moldScroll.transform.Find("5").gameObject);
        // Mould 5 keeps scale 1 and leaves spoon.mouldIndex at 0; mould 2 is shown at scale 0.8
        // and written to Step2 and Step10.
        Assert.Equal(1f, moulds.mold.transform.localScale.x);
        Assert.Equal(0, spoon.mouldIndex);
        moulds.SelectMold(moulds.moldScroll.transform.Find("2").gameObject);
        Assert.Equal(0.8f, moulds.mold.transform.localScale.x);
        Assert.Equal(2, level.Find("Step2").GetComponent<Step2>().selectMold);
        Assert.Equal(2, level.Find("Step10").GetComponent<Step10>().mouldIndex);

        // Step1 is switched off by hand, so the colour step starts without going through Step2.
        moulds.gameObject.SetActive(false);
        colours.gameObject.SetActive(true);
        Frames(1);
        colours.SelectColor(colours.moldScroll.transform.Find("5").gameObject);
        // The colour reaches Step4 as soon as it is picked, before Next.
        Assert.Equal(5, mix.seletColor);
        Next();
        Frames(1);
        // After Next and a frame, Step4 shows color5 in its bowl, and Step9 has colorIndex 5.
        Assert.Equal("4MarshmallowWands/4/color5.png", Url(mix.bowl.transform.Find("color").gameObject));
        Assert.Equal(5, level.Find("Step9").GetComponent<Step9>().colorIndex);

        Next();
        Frames(1);
        Assert.True(spoon.gameObject.activeSelf);
        // With mouldIndex 2 only mouldLists[1] is shown, and its first slot's front uses
        // spoon_mixture5 for colour 5.
        Assert.False(spoon.mouldLists[0].activeSelf);
        Assert.True(spoon.mouldLists[1].activeSelf);
        Assert.Equal("4MarshmallowWands/6/spoon_mixture5.png", Url(spoon.mouldLists[1].transform.Find("target1/front1").gameObject));
        Step6 setting = level.Find("Step6").GetComponent<Step6>();
        // Step6 has mouldIndex 2 and seletMix 5 by the time the spoon step starts.
        Assert.Equal(2, setting.mouldIndex);
        Assert.Equal(5, setting.seletMix);
    }
}
