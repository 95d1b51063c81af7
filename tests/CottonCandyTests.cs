/*
 * Tests for the cotton candy level. Each test calls MakeLevel to build the button bar and a
 * CottonCandy controller holding only the steps it needs. It then drives the level with taps,
 * drags and elapsed time, and asserts on which steps, buttons and objects are active. The MakeStep
 * builders create each step's child objects, fill the step's fields and wire its button and touch
 * listeners. Menu gives a fresh MenuLayer whose ingredient ticks Ticked reads. m_ui and m_level
 * are only set inside MakeLevel's build callback, so Button and the builders work only in that
 * callback or after it.
 */
using System.Collections.Generic;
using cottoncandy;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The cotton candy level (scene "Level2"): the controller with the steps a test plays, the
/// button bar, and the objects each step reads, built as the scene has them (steps inactive
/// until the level starts them).
/// </summary>
public class CottonCandyTests : LevelTest
{
    /// <summary>
    /// Both are assigned inside the MakeLevel callback. m_level is the controller's transform, and
    /// every step builder parents its step under it.
    /// </summary>
    GameUIManager m_ui;
    Transform m_level;

    // The button bar and the level with its controller; build adds the steps and their objects.
    CottonCandy MakeLevel(System.Action build)
    {
        CottonCandy controller = null;
        Engine.Build(() =>
        {
            MakeCamera();
            new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            m_ui = new GameObject("UI", typeof(RectTransform)).AddComponent<GameUIManager>();
            // All seven buttons start hidden, so a button that a test finds active was shown by
            // the level itself, for example Btn_Eat right after MakeLevel in the eating test.
            foreach (string button in new[] { "Btn_Play", "Btn_Next", "Btn_Reset", "Btn_Eat", "Btn_EatAgain", "Btn_Home", "Btn_Menu" })
            {
                Child(m_ui.transform, button).SetActive(false);
            }
            controller = new GameObject("CottonCandy").AddComponent<CottonCandy>();
            m_level = controller.transform;
            build();
        });
        // One frame runs before returning, so tests start from the level as it stands after that
        // frame; the first test, for instance, finds Step0 already active.
        Frames(1);
        return controller;
    }

    GameObject Button(string name)
    {
        // Only direct children of the UI object are searched, so a name that is not one of the
        // seven made in MakeLevel makes Find return null and the member access throw.
        return m_ui.transform.Find(name).gameObject;
    }

    static T Step<T>(Transform level, string name) where T : StepBase
    {
        // The object is deactivated before the step component is added, so every step stays
        // inactive, as in the scene, until the level turns it on.
        GameObject go = Child(level, name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    // The nested layers "1" to "5" of the cotton candy, each inside the one before.
    static GameObject Layers(GameObject food)
    {
        Transform parent = food.transform;
        for (int i = 1; i <= 5; i++)
        {
            // Each layer becomes the parent of the next, so the innermost one is reached by the
            // path "1/2/3/4/5".
            parent = Child(parent, i.ToString(), typeof(SpriteRenderer), typeof(DynamicAsset)).transform;
        }
        return food;
    }

    // A scroll item: a button with its tick "right", hidden until the item is chosen.
    static GameObject Tappable(Transform parent, string name, UnityAction onClick)
    {
        GameObject go = Child(parent, name, typeof(RectTransform), typeof(Image));
        // The tick starts inactive; tests read it to tell whether a tap on the item was accepted.
        Child(go.transform, "right").SetActive(false);
        go.AddComponent<Button>().onClick.AddListener(onClick);
        return go;
    }

    MenuLayer Menu()
    {
        // Each call instantiates a new copy of the prefab; tests assign it to the controller's
        // menuLayer before driving steps that tick ingredients.
        GameObject menu = (GameObject)Object.Instantiate(Resources.Load("Prefab/MenuLayer"));
        return menu.GetComponent<MenuLayer>();
    }

    static bool Ticked(MenuLayer menu, string ingredient)
    {
        // The path is "<ingredient>/right" under the ingredients group; an ingredient that is not
        // in the group makes Find return null and the access throw.
        return menu.ingredientsGroup.transform.Find(ingredient + "/right").gameObject.activeSelf;
    }

    Step1 MakeStep1(Transform level)
    {
        Step1 step = Step<Step1>(level, "Step1");
        GameObject scroll = Child(step.transform, "moldScroll", typeof(RectTransform));
        scroll.AddComponent<ScrollRectExtends>();
        // Mould "2" is locked, which is why tapping it in the mould test leaves selectMold at 0,
        // keeps its tick hidden and puts one object under the Canvas.
        scroll.AddComponent<RewardManager>().m_lockedItems.Add("2");
        step.moldScroll = scroll;
        foreach (string mould in new[] { "1", "2" })
        {
            GameObject item = null;
            // item is declared inside the loop and assigned by Tappable before any click, so each
            // lambda passes its own mould object to SelectMold.
            item = Tappable(scroll.transform, mould, () => step.SelectMold(item));
        }
        return step;
    }

    Step2 MakeStep2(Transform level)
    {
        Step2 step = Step<Step2>(level, "Step2");
        Transform t = step.transform;
        Child(t, "cover");
        step.cart = Child(t, "cart");
        step.machine = Box("machine", new Vector3(0, -1, 0), new Vector2(2.4f, 2.4f));
        // worldPositionStays is true, so the machine keeps its world position (0, -1), which the
        // pouring test checks after a second.
        step.machine.transform.SetParent(t, true);
        step.machine.AddComponent<PourLogic>();
        step.machine.AddComponent<Container>();
        string[] colours = { "red", "pink", "yellow", "blue", "purple" };
        for (int i = 0; i < 5; i++)
        {
            GameObject cup = Box("cup_" + colours[i], new Vector3(-2 + i, -4, 0), new Vector2(0.8f, 0.8f));
            // worldPositionStays is false, so each cup keeps (-2 + i, -4) as an offset from the
            // cart: x runs from -2 to 2.
            cup.transform.SetParent(step.cart.transform, false);
            cup.AddComponent<SpriteRenderer>();
            cup.AddComponent<MySpriteDrag>();
            Child(cup.transform, "trigger").transform.localPosition = new Vector3(0.3f, -0.3f, 0);
            // topList, sugarList and colours share the index i; the five named sugar fields below
            // point at the same cups in that order.
            step.topList.Add(Child(cup.transform, "top", typeof(SpriteRenderer)));
            step.sugarList.Add(cup);
        }
        step.sugar = step.sugarList[0];
        step.pinkSugar = step.sugarList[1];
        step.yellowSugar = step.sugarList[2];
        step.blueSugar = step.sugarList[3];
        step.purpleSugar = step.sugarList[4];
        step.stick = Layers(Box("stick", new Vector3(-2, 3, 0), new Vector2(0.6f, 0.6f)));
        // With worldPositionStays false the stick keeps (-2, 3) as its local position under the
        // step.
        step.stick.transform.SetParent(t, false);
        step.stick.AddComponent<MySpriteDrag>();
        step.progressSlider = Child(t, "progress", typeof(RectTransform), typeof(Slider));
        Child(step.progressSlider.transform, "Star1").SetActive(false);
        step.nextStepClick = Child(t, "nextStepClick", typeof(RectTransform), typeof(Image));
        // The button calls the step's NextStepClick; it starts hidden, and the pouring test
        // expects the step to show it between 5 and 5.3 seconds after a cup is dragged in.
        step.nextStepClick.AddComponent<Button>().onClick.AddListener(step.NextStepClick);
        step.nextStepClick.SetActive(false);
        step.switchObj = Box("switch", new Vector3(2, -3, 0), Vector2.one);
        step.switchObj.transform.SetParent(t, true);
        step.switchObj.AddComponent<SpriteRenderer>();
        step.switchObj.AddComponent<DynamicAsset>();
        // The switch keeps its world position (2, -3), which is where the pouring test taps to
        // open the machine and remove the cover.
        step.switchObj.AddComponent<SpriteTouch>().onTouch.AddListener(() => step.SwitcherChange(step.switchObj));
        step.m_Particle = Child(t, "bling", typeof(Particle2DSystem));
        return step;
    }

    Step3 MakeStep3(Transform level)
    {
        Step3 step = Step<Step3>(level, "Step3");
        Transform t = step.transform;
        step.food = Layers(Child(t, "food", typeof(SpriteRenderer), typeof(DynamicAsset)));
        step.deco = Child(t, "deco");
        step.stick = Child(t, "stick", typeof(SpriteRenderer), typeof(DynamicAsset));
        step.m_particle = Child(t, "bling").AddComponent<Particle2DSystem>();
        step.toggleList = new List<Toggle>();
        // Every scroll gets item "2" locked. Each name plus "Scroll" gives the object that is
        // looked up by name below.
        foreach (string scroll in new[] { "sprincle", "candy", "fruits", "stick" })
        {
            GameObject go = Child(t, scroll + "Scroll", typeof(RectTransform));
            go.AddComponent<ScrollRectExtends>();
            go.AddComponent<RewardManager>().m_lockedItems.Add("2");
        }
        step.sprincleScroll = t.Find("sprincleScroll").gameObject;
        step.candyScroll = t.Find("candyScroll").gameObject;
        step.fruitsScroll = t.Find("fruitsScroll").gameObject;
        step.stickScroll = t.Find("stickScroll").gameObject;
        return step;
    }

    Step4 MakeStep4(Transform level)
    {
        Step4 step = Step<Step4>(level, "Step4");
        Transform t = step.transform;
        foreach (string name in new[] { "FinalFood1", "FinalFood2" })
        {
            // Both final foods sit directly under the level, not under Step4. Their painter erases
            // with brush scale 8, and with selectMold 1 the eating test expects FinalFood1 to be
            // used and FinalFood2 to stay inactive.
            GameObject food = Child(level, name, typeof(SpriteRenderer), typeof(DynamicAsset), typeof(ScreenCapture), typeof(RenderTexturePainter), typeof(PaintCompleteChecker));
            food.GetComponent<DynamicAsset>().url = "2cottoncandy/4/final.png";
            food.GetComponent<RenderTexturePainter>().isEraser = true;
            food.GetComponent<RenderTexturePainter>().brushScale = 8f;
        }
        step.food = Layers(Child(t, "food", typeof(SpriteRenderer)));
        step.stick = Child(t, "stick", typeof(SpriteRenderer), typeof(DynamicAsset));
        step.deco = Child(t, "deco");
        // The area is 1 by 1.8 around the origin, so it spans x from -0.5 to 0.5 and y from -0.9
        // to 0.9; EatUp's bite grid (x from -0.4 to 0.4, y from -0.8 to 0.8) lies inside it.
        step.area = Box("area", Vector3.zero, new Vector2(1f, 1.8f));
        step.area.transform.SetParent(t, true);
        step.pointer = Child(t, "pointer", typeof(RectTransform)).GetComponent<RectTransform>();
        step.m_GoFaster1 = Child(t, "goFaster1");
        step.m_GoFaster2 = Child(t, "goFaster2", typeof(RectTransform), typeof(Image));
        step.Dial = Child(t, "dial");
        step.wallet = Child(t, "wallet");
        step.Rainbow = Child(t, "rainbow");
        // The rainbow gets seven sprite children named "1" to "7".
        for (int i = 1; i <= 7; i++)
        {
            Child(step.Rainbow.transform, i.ToString(), typeof(SpriteRenderer));
        }
        step.starLists = new List<GameObject>();
        for (int i = 1; i <= 4; i++)
        {
            step.starLists.Add(Child(t, "stars" + i, typeof(SpriteRenderer)));
        }
        return step;
    }

    [Fact]
    public void TheIngredientsCircleInThenStartShowsAndStartGoesToTheMoulds()
    {
        Step0 step0 = null;
        Step1 step1 = null;
        List<GameObject> ingredients = new List<GameObject>();
        MakeLevel(() =>
        {
            step0 = Step<Step0>(m_level, "Step0");
            step0.canvas = Child(m_level, "canvas", typeof(RectTransform), typeof(CanvasScaler)).GetComponent<CanvasScaler>();
            // The canvas is scaled by 0.01 and the ingredients are placed under the step, not
            // under it. Their world positions below are measured from the origin.
            step0.canvas.transform.localScale = new Vector3(0.01f, 0.01f, 1);
            step0.angleVelocity = Mathf.PI;
            for (int i = 0; i < 2; i++)
            {
                ingredients.Add(Child(step0.transform, "ingredient" + i, typeof(EnterRotation)));
            }
            step0.ingredientsList = ingredients;
            step1 = Step<Step1>(m_level, "Step1");
        });
        Assert.True(step0.gameObject.activeSelf);

        Seconds(3f);
        Assert.False(Button("Btn_Play").activeSelf);
        Assert.Equal(2.3f, Vector3.Distance(Vector3.zero, ingredients[0].transform.position), 3);
        Assert.Equal(2.3f, Vector3.Distance(Vector3.zero, ingredients[1].transform.position), 3);
        // Each ingredient is 2.3 from the origin and the two are 4.6 apart (2 × 2.3), so they sit
        // on opposite sides of the centre.
        Assert.Equal(4.6f, Vector3.Distance(ingredients[0].transform.position, ingredients[1].transform.position), 2);
        Vector3 turning = ingredients[0].transform.position;
        Seconds(0.6f);
        // 0.6 seconds later the first ingredient has moved, so it is still circling, and Play has
        // appeared by then.
        Assert.NotEqual(turning, ingredients[0].transform.position);
        Assert.True(Button("Btn_Play").activeSelf);

        TapUI(Button("Btn_Play"));
        Assert.False(Button("Btn_Play").activeSelf);
        Assert.False(step0.gameObject.activeSelf);
        Assert.True(step1.gameObject.activeSelf);
    }

    [Fact]
    public void AFreeMouldIsChosenForTheNextStepsAndNextGoesOnToTheMachine()
    {
        Step1 step1 = null;
        Step2 step2 = null;
        Step3 step3 = null;
        Step4 step4 = null;
        MakeLevel(() =>
        {
            step1 = MakeStep1(m_level);
            step2 = MakeStep2(m_level);
            step3 = MakeStep3(m_level);
            step4 = MakeStep4(m_level);
        });
        Transform moulds = step1.moldScroll.transform;

        TapUI(moulds.Find("2").gameObject);
        // The locked mould is refused: no mould is chosen and its tick stays hidden.
        Assert.Equal(0, step2.selectMold);
        Assert.False(moulds.Find("2/right").gameObject.activeSelf);
        Assert.Equal(1, GameObject.Find("Canvas").transform.childCount);

        TapUI(moulds.Find("1").gameObject);
        // Choosing the free mould "1" sets selectMold to 1 on all three later steps.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { step2.selectMold, step3.selectMold, step4.selectMold });
        Assert.True(moulds.Find("1/right").gameObject.activeSelf);
        Assert.True(moulds.Find("1/CottonStar(Clone)").GetComponent<Particle2DSystem>().isPlaying);
        Assert.True(Button("Btn_Next").activeSelf);

        TapUI(Button("Btn_Next"));
        Assert.False(step1.gameObject.activeSelf);
        Assert.True(step2.gameObject.activeSelf);
        Assert.False(step1.moldScroll.activeSelf);
    }

    [Fact]
    public void EachSugarPouredIntoTheMachineIsWoundOntoTheStickAndNextGoesToDecorating()
    {
        Step2 step2 = null;
        Step3 step3 = null;
        CottonCandy level = MakeLevel(() =>
        {
            step2 = MakeStep2(m_level);
            step3 = MakeStep3(m_level);
        });
        level.menuLayer = Menu();
        // The menu lists the five sugars in the order of the cups, so cup i should tick ticks[i].
        level.menuLayer.Init(new List<string> { MenuLayer.pinksugar30g, MenuLayer.softpinksugar30g, MenuLayer.yellowsugar30g, MenuLayer.greensugar30g, MenuLayer.purplesugar30g });
        step2.selectMold = 2;
        Container machine = step2.machine.GetComponent<Container>();
        Seconds(1f);
        AssertNear(new Vector3(0, -1, 0), step2.machine.transform.position);

        // (2, -3) is the switch's world position.
        Tap(new Vector3(2, -3, 0));
        Seconds(1f);
        Assert.False(step2.transform.Find("cover").gameObject.activeSelf);
        string[] ticks = { MenuLayer.pinksugar30g, MenuLayer.softpinksugar30g, MenuLayer.yellowsugar30g, MenuLayer.greensugar30g, MenuLayer.purplesugar30g };
        for (int i = 0; i < 5; i++)
        {
            GameObject cup = step2.sugarList[i];
            // Each cup in turn is expected at (0, 2). It is then dragged down to (0, -0.5), just
            // above the machine at (0, -1).
            AssertNear(new Vector3(0, 2, 0), cup.transform.position);
            Press(new Vector3(0, 2, 0));
            MoveTo(new Vector3(0, -0.5f, 0));
            // Cup i gives the machine a sprite named with i + 1: the first cup gives
            // "2cottoncandy/3/1.png".
            Assert.Equal("2cottoncandy/3/" + (i + 1) + ".png", machine.GetFood()[0].GetComponent<SpriteRenderer>().sprite.name);
            Seconds(5f);
            Assert.False(step2.nextStepClick.activeSelf);
            Seconds(0.3f);
            Assert.True(step2.nextStepClick.activeSelf);
            Release();
            TapUI(step2.nextStepClick);
            Seconds(1f);
            // After Next the machine holds two foods and the used cup has moved off to the left of
            // x = -5.
            Assert.Equal(2, machine.GetFood().Count);
            Assert.True(cup.transform.position.x < -5);

            Press(new Vector3(1, 1.6f, 0));
            MoveTo(new Vector3(0, -0.5f, 0), 210);
            // The length 2 * i + 1 picks the layer for cup i: i = 0 gives "1", i = 2 gives "1/2/3"
            // and i = 4 gives "1/2/3/4/5".
            Transform layer = step2.stick.transform.Find("1/2/3/4/5".Substring(0, 2 * i + 1));
            Assert.Equal("2cottoncandy/3/2/" + (i + 1) + ".png", layer.GetComponent<SpriteRenderer>().sprite.name);
            Assert.True(layer.GetComponent<SpriteRenderer>().color.a >= 1f);
            Assert.True(Ticked(level.menuLayer, ticks[i]));
            Release();
            Seconds(3.5f);
        }
        Assert.True(Button("Btn_Next").activeSelf);

        TapUI(Button("Btn_Next"));
        Assert.False(step2.gameObject.activeSelf);
        Assert.True(step3.gameObject.activeSelf);
    }

    [Fact]
    public void SprinklesFallOnTheFoodWhereItIsTappedAndResetClearsThem()
    {
        Step3 step3 = null;
        Step4 step4 = null;
        CottonCandy level = MakeLevel(() =>
        {
            step3 = MakeStep3(m_level);
            step3.selectMold = 1;
            step4 = MakeStep4(m_level);
            step4.selectMold = 1;
        });
        level.menuLayer = Menu();
        level.menuLayer.Init(new List<string> { MenuLayer.decorations50g });
        GameObject sprinkle = null;
        // The sprinkle item "3" is added after the level is built; only "2" is locked in that
        // scroll, so it can be chosen.
        sprinkle = Tappable(step3.sprincleScroll.transform, "3", () => step3.SelectSprincle(sprinkle));
        TapUI(sprinkle);
        Assert.Equal("2cottoncandy/3/1/5.png", step3.food.transform.Find("1/2/3/4/5").GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Button("Btn_Reset").activeSelf);
        Assert.True(sprinkle.transform.Find("right").gameObject.activeSelf);
        Assert.True(Button("Btn_Next").activeSelf);
        Seconds(0.5f);
        // A tap near the food drops seven pieces, all within x from -0.7 to 0.9, that is, 0.8
        // either side of the tap's x of 0.1.
        Tap(new Vector3(0.1f, 0.1f, 0));
        Assert.Equal(7, step3.deco.transform.childCount);
        foreach (Transform piece in step3.deco.transform)
        {
            Assert.Equal("4MarshmallowWands/9/sprincle/3.png", piece.GetComponent<SpriteRenderer>().sprite.name);
            Assert.True(piece.GetComponent<DecoTool>().isAutoFall);
            Assert.InRange(piece.position.x, -0.7f, 0.9f);
        }
        Assert.True(Ticked(level.menuLayer, MenuLayer.decorations50g));
        Seconds(0.3f);
        // A tap at (2, 4), away from the food, adds no pieces.
        Tap(new Vector3(2, 4, 0));
        Assert.Equal(7, step3.deco.transform.childCount);

        TapUI(Button("Btn_Reset"));
        Assert.Equal(0, step3.deco.transform.childCount);

        Seconds(0.5f);
        TapUI(Button("Btn_Next"));
        Seconds(0.2f);
        Assert.False(step3.gameObject.activeSelf);
        Assert.True(step4.gameObject.activeSelf);
    }

    [Fact]
    public void TheStickAndSprinkleChoicesAskTheirOwnScrollsLock()
    {
        Step3 step3 = null;
        CottonCandy level = MakeLevel(() =>
        {
            step3 = MakeStep3(m_level);
            MakeStep4(m_level);
        });
        level.menuLayer = Menu();
        // Only the sprinkle scroll's lock list is cleared; the stick item "2" must still be
        // refused. That shows the stick choice asks the stick scroll's own RewardManager.
        step3.sprincleScroll.GetComponent<RewardManager>().m_lockedItems.Clear();
        GameObject lockedStick = null;
        lockedStick = Tappable(step3.stickScroll.transform, "2", () => step3.SelectStick(lockedStick));

        TapUI(lockedStick);
        Assert.False(lockedStick.transform.Find("right").gameObject.activeSelf);
        Assert.Equal(0, step3.stickCount);

        // After the food unlock the same item is accepted, and stickCount and the stick sprite
        // follow item "2".
        UnlockManager.instance.isFoodUnlocked = true;
        TapUI(lockedStick);
        Assert.True(lockedStick.transform.Find("right").gameObject.activeSelf);
        Assert.Equal(2, step3.stickCount);
        Assert.Equal("2cottoncandy/dec/stick/stick2.png", step3.stick.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void TheEatButtonStartsEatingTapsEatTheFoodAwayEatAgainResetsAndNextGoesToTheMap()
    {
        Step4 step4 = null;
        MakeLevel(() =>
        {
            step4 = MakeStep4(m_level);
            step4.selectMold = 1;
        });
        GameObject finalFood = m_level.Find("FinalFood1").gameObject;
        Assert.False(m_level.Find("FinalFood2").gameObject.activeSelf);
        Assert.True(Button("Btn_Eat").activeSelf);

        TapUI(Button("Btn_Eat"));
        Assert.False(step4.food.activeSelf);
        Assert.True(step4.Dial.activeSelf);
        Texture2D canvas = finalFood.GetComponent<SpriteRenderer>().sprite.texture;
        // The eaten image is painted on a texture the size of the screen.
        Assert.Equal(new Vector2(Screen.width, Screen.height), new Vector2(canvas.width, canvas.height));
        PaintCompleteChecker checker = finalFood.GetComponent<PaintCompleteChecker>();
        Tap(new Vector3(3, 3, 0));
        // (3, 3) is off the food, so nothing is eaten.
        Assert.Equal(0f, checker.Progress);
        Tap(Vector3.zero);
        Assert.Equal(0f, canvas.GetPixel(canvas.width / 2, canvas.height / 2).a);
        // A bite at the centre clears the centre pixel and eats 9 to 12 percent of the food.
        Assert.InRange(checker.Progress, 0.09f, 0.12f);
        // About one bite in ten drops a coin or a jewel, which flies into the wallet and goes.
        for (int i = 0; i < 300 && Object.FindObjectOfType<JewelAndCoin>() == null; i++)
        {
            Tap(Vector3.zero);
        }
        JewelAndCoin bonus = Object.FindObjectOfType<JewelAndCoin>();
        Assert.NotNull(bonus);
        Seconds(3f);
        // Unity's object-to-bool conversion gives false once the object is destroyed, so the bonus
        // is gone within three seconds.
        Assert.False(bonus);
        Assert.True(Played(SoundConfig.Sound_coin_toss_into_piggy_bank));

        EatUp();
        Assert.True(checker.Progress >= 0.65f);
        // Pixel (10, 10) is near the bottom-left corner of the canvas, since rows are stored from
        // the bottom; eating up the food clears it too.
        Assert.Equal(0f, canvas.GetPixel(10, 10).a);
        Assert.True(Button("Btn_Next").activeSelf);
        Seconds(3f);
        Assert.False(Button("Btn_Eat").activeSelf);

        TapUI(Button("Btn_EatAgain"));
        Assert.Equal(0f, checker.Progress);
        // Eat Again gives the canvas back and resets progress to zero.
        Assert.Equal(1f, canvas.GetPixel(10, 10).a);
        Seconds(1.1f);
        Assert.False(Button("Btn_Next").activeSelf);
        Assert.False(Button("Btn_EatAgain").activeSelf);

        EatUp();
        Assert.True(Button("Btn_Next").activeSelf);
        Seconds(0.5f);
        TapUI(Button("Btn_Next"));
        Seconds(4f);
        // Four seconds after Next, the active scene is the map scene.
        Assert.Equal("0_3_ChooseScene", SceneManager.GetActiveScene().name);

        // Bites on a grid over the food until it is eaten.
        void EatUp()
        {
            // The grid has up to five rows of three bites: x at -0.4, 0 and 0.4, and y from -0.8
            // in steps of 0.4. The row loop stops once Btn_EatAgain is shown.
            for (float y = -0.8f; y <= 0.8f && !Button("Btn_EatAgain").activeSelf; y += 0.4f)
            {
                for (float x = -0.4f; x <= 0.4f; x += 0.4f)
                {
                    Tap(new Vector3(x, y, 0));
                }
            }
        }
    }

    [Fact]
    public void TheRainbowShownOnASecondRiseStaysUntilItIsFullyIn()
    {
        Step4 step4 = null;
        MakeLevel(() =>
        {
            step4 = MakeStep4(m_level);
            step4.selectMold = 1;
        });
        TapUI(Button("Btn_Eat"));
        Rise();
        // After one rise and 3.5 seconds the rainbow is not shown.
        Seconds(3.5f);
        Assert.False(step4.Rainbow.activeSelf);

        // Back up, then down into the middle before the rainbow is fully in.
        Rise();
        Seconds(1.8f);
        Assert.True(step4.Rainbow.activeSelf);

        // Quick bites until the pointer is in the top zone.
        void Rise()
        {
            // localEulerAngles.z lies from 0 to 360, so the loop keeps biting while the angle is
            // within 60 degrees either side of zero. It stops once the angle is strictly between
            // 60 and 300.
            while (step4.pointer.localEulerAngles.z <= 60 || step4.pointer.localEulerAngles.z >= 300)
            {
                Tap(Vector3.zero);
            }
        }
    }

    [Fact]
    public void TheLevelLockShowsWhileTheFoodIsLockedAndTheMenuButtonOpensTheMenu()
    {
        Image screenLock = null;
        CottonCandy level = MakeLevel(() =>
        {
            screenLock = Child(m_level, "lock", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            CottonCandy controller = m_level.GetComponent<CottonCandy>();
            controller.ScreenLock = screenLock.gameObject;
            controller.menuLayer = Menu();
        });
        Assert.True(screenLock.enabled);
        Assert.True(Button("Btn_Home").activeSelf);
        Assert.True(Button("Btn_Menu").activeSelf);
        // An unlock of the decorations leaves the lock shown; only the food unlock hides it.
        Messenger.DispatchEvent("event_unlock_decoration", 0);
        Assert.True(screenLock.enabled);
        Messenger.DispatchEvent("event_unlock_food", 0);
        Assert.False(screenLock.enabled);

        // The menu is hidden first, so the final assertion shows that Btn_Menu is what turns it
        // on.
        level.menuLayer.gameObject.SetActive(false);
        TapUI(Button("Btn_Menu"));
        Assert.True(level.menuLayer.gameObject.activeSelf);
    }
}
