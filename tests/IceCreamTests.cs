/*
 * Plays the ice cream rolls level one step at a time. Each builder (Plates, Pens, Decorate, Eating
 * and the inline Engine.Build blocks) assembles only the objects a step reads, under a Level
 * object where the following step waits inactive. The cases then drive scoops, pens, rolls and
 * taps and check sprite URLs, the shared IceScrollGameData and the Messenger events raised. UI
 * drags go through ExecuteEvents with Input's mouse mirrored alongside; sprite drags go through
 * Press, MoveTo and Release. Whether a flavour or a chocolate counts as done rests on the Row
 * constants' sample coverage.
 */
using System;
using System.Collections.Generic;
using icecreamrolls;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The ice cream rolls level (Level3): each step's job through the scene objects it reads, then
/// the rules the jobs rest on: the scoop's area tag, the paint coverages and the draw caps.
/// </summary>
public class IceCreamTests : LevelTest
{
    /// <summary>
    /// Centres of the five plate areas, 1.2 apart along y 2 from x -2.4 to 2.4. Plates places area
    /// k, plate k and painter k at Areas[k], and the cases stroke there.
    /// </summary>
    static readonly Vector3[] Areas =
    {
        new Vector3(-2.4f, 2f, 0), new Vector3(-1.2f, 2f, 0), new Vector3(0, 2f, 0), new Vector3(1.2f, 2f, 0), new Vector3(2.4f, 2f, 0)
    };

    // Rows of a stroke over a 1 x 1 painter (25 x 25 samples, pen 0.64 across): Row1 and Row80
    // cover 20 sample rows (0.80), Row1 and Row84 21 (0.84), Row1, Row84 and RowAll all of them.
    const float Row1 = -0.3f;
    const float Row80 = -0.035f;
    const float Row84 = 0.005f;
    const float RowAll = 0.3f;

    static GameObject At(GameObject go, Vector3 position)
    {
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// The list is one int per plate. Plates starts from all zeros, and a finished plate gets the
    /// flavour number of the scoop that painted it, e.g. 3 from m_scoops[2].
    /// </summary>
    static IceScrollGameData Data(params int[] flavours)
    {
        IceScrollGameData data = new GameObject("data").AddComponent<IceScrollGameData>();
        data.m_iceList = new List<int>(flavours);
        return data;
    }

    // The level object with the step after the one under test, waiting inactive.
    static Transform Level(string nextStep)
    {
        // Only nextStep is made here. The caller adds the step under test as a sibling, so
        // step.transform.parent.Find(nextStep) can check the hand-over after Next.
        Transform level = new GameObject("Level").transform;
        Child(level, nextStep).SetActive(false);
        return level;
    }

    static List<string> Heard(params string[] events)
    {
        List<string> heard = new List<string>();
        foreach (string e in events)
        {
            // Each lambda captures its own e, so the list records event names in dispatch order.
            // Callers set this up before building the scene, so events raised while the step
            // starts are caught too.
            Messenger.AddListener(e, () => heard.Add(e));
        }
        return heard;
    }

    static List<Vector3> TapHints()
    {
        List<Vector3> hints = new List<Vector3>();
        // Every show-tap position is kept in order, so the last entry is the hint currently asked
        // for.
        Messenger.AddListener<Vector3>(MessageEvent.EVENT_SHOW_TAP, p => hints.Add(p));
        return hints;
    }

    static void Next()
    {
        // One frame after the click so the step switch has run before the caller checks which step
        // is active.
        Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_NEXT_BTN);
        Frames(1);
    }

    static PointerEventData PointerAt(Vector3 world)
    {
        // Only position is filled in: the screen point of the given world point.
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.position = ScreenAt(world);
        return data;
    }

    // A UI drag as the event system delivers it, with the button held meanwhile.
    static void BeginUIDrag(GameObject tool)
    {
        Vector3 at = tool.transform.position;
        // Input's mouse position and button are set alongside the begin-drag event, so what Input
        // reports agrees with the pointer event the tool receives.
        Input.SetMousePosition(ScreenAt(at));
        Input.SetMouseButton(0, true);
        ExecuteEvents.Execute(tool, PointerAt(at), ExecuteEvents.beginDragHandler);
        Frames(1);
    }

    static void UIDragTo(GameObject tool, Vector3 world, int frames = 1)
    {
        Input.SetMousePosition(ScreenAt(world));
        ExecuteEvents.Execute(tool, PointerAt(world), ExecuteEvents.dragHandler);
        Frames(frames);
    }

    static void EndUIDrag(GameObject tool)
    {
        // The button is released before endDrag is sent, and the end is reported at the tool's
        // current position.
        Input.SetMouseButton(0, false);
        ExecuteEvents.Execute(tool, PointerAt(tool.transform.position), ExecuteEvents.endDragHandler);
        Frames(1);
    }

    // Drags tool to centre, rests while the paint gets ready, then draws the rows left to right.
    static void Draw(GameObject tool, Vector3 centre, params float[] rows)
    {
        BeginUIDrag(tool);
        // The 5-frame first move lands on the left end of the first row. Then x runs -0.45, -0.30
        // ... 0.45, seven points, because the next value 0.60 fails x < 0.5. One frame per point
        // makes each row span 0.9 of the 1-wide painter.
        UIDragTo(tool, centre + new Vector3(-0.45f, rows[0], 0), 5);
        foreach (float y in rows)
        {
            for (float x = -0.45f; x < 0.5f; x += 0.15f)
            {
                UIDragTo(tool, centre + new Vector3(x, y, 0));
            }
        }
    }

    // A drawing, then the tool let go and back home.
    static void Stroke(GameObject tool, Vector3 centre, params float[] rows)
    {
        Draw(tool, centre, rows);
        EndUIDrag(tool);
        Seconds(0.5f);
    }

    static GameObject Painter(string name, Vector3 position)
    {
        GameObject painter = At(new GameObject(name, typeof(SpriteRenderer), typeof(RenderTexturePainter), typeof(PaintCompleteChecker)), position);
        // A 1 x 1 collider, the unit square the Row constants' 25 x 25 samples assume.
        painter.AddComponent<BoxCollider2D>().size = Vector2.one;
        return painter;
    }

    // Step2's scene: the flavour list of eight scoops ("snoop", flavour i + 1, no area yet), the
    // five plate areas with their plates and painters, and the machine's switch.
    static Step2 Plates(IceScrollGameData data)
    {
        MakeCamera();
        Step2 step = null;
        Engine.Build(() =>
        {
            // Step2 under a Level with Step3 waiting inactive.
            step = Child(Level("Step3"), "Step2").AddComponent<Step2>();
            GameObject scroll = new GameObject("scrollView", typeof(RectTransform));
            GameObject content = Child(scroll.transform, "content", typeof(RectTransform));
            scroll.AddComponent<ScrollRectExtends>().content = (RectTransform)content.transform;
            step.scrollView = scroll;
            step.m_scoops = new GameObject[8];
            for (int i = 0; i < 8; i++)
            {
                // Items sit 0.6 apart along y -3.5: i = 0 at x -2.1, i = 7 at x 2.1.
                GameObject item = At(Child(content.transform, "item" + i, typeof(RectTransform)), new Vector3(i * 0.6f - 2.1f, -3.5f, 0));
                GameObject scoop = Child(Child(item.transform, "IceCreamLiquid").transform, "snoop", typeof(UGUIDrag), typeof(DragTool), typeof(BaseObject), typeof(BaseObjectTwo));
                // BaseObject's tag is the area under the scoop: -1 until it is dragged over one.
                // BaseObjectTwo's tag i + 1 is the flavour the scoop paints, so m_scoops[7 - k]
                // paints flavour 8 - k.
                scoop.GetComponent<BaseObject>().tag = -1;
                scoop.GetComponent<BaseObjectTwo>().tag = i + 1;
                Child(scoop.transform, "ice", typeof(SpriteRenderer), typeof(DynamicAsset));
                Child(scoop.transform, "trigger");
                step.m_scoops[i] = scoop;
            }
            step.m_spLogics = new ScoopPaintLogic[5];
            step.m_iceOnPlates = new GameObject[5];
            step.m_painters = new GameObject[5];
            for (int k = 0; k < 5; k++)
            {
                GameObject area = Box("area" + k, Areas[k], new Vector2(1.1f, 1.1f));
                // Area tags run 1 to 5, one above the index, which is why hovering over Areas[1]
                // gives tag 2.
                area.AddComponent<BaseObject>().tag = k + 1;
                step.m_spLogics[k] = area.AddComponent<ScoopPaintLogic>();
                step.m_iceOnPlates[k] = At(new GameObject("plate" + k, typeof(SpriteRenderer), typeof(DynamicAsset), typeof(IsIcePaintFlag)), Areas[k]);
                step.m_painters[k] = Painter("painter" + k, Areas[k]);
                // Painters start off; the first area a scoop hovers over switches its painter on.
                step.m_painters[k].SetActive(false);
            }
            step.m_machineBtn = Box("machineBtn", new Vector3(0, -1f, 0), Vector2.one);
            step.m_machineBtn.AddComponent<DynamicAsset>();
            // A tap on the switch calls the step's startMachine directly.
            step.m_machineBtn.AddComponent<SpriteTouch>().onTouch.AddListener(step.startMachine);
            step.m_machineLight = new GameObject("machineLight", typeof(DynamicAsset));
            step.m_iceShow = new GameObject("iceShow", typeof(SpriteRenderer), typeof(DynamicAsset));
            step.m_particleSnow = new GameObject("snow", typeof(Particle2DSystem));
            step.m_iceGamedata = data;
        });
        // One second for the step's opening before any play.
        Seconds(1f);
        return step;
    }

    // Step3's scene: the pen list with its eight slots, the pen to draw with (not draggable until
    // one is picked) in a UI scaled 0.01, the machine and its painter.
    static Step3 Pens(IceScrollGameData data)
    {
        MakeCamera();
        Step3 step = null;
        Engine.Build(() =>
        {
            step = Child(Level("Step4"), "Step3").AddComponent<Step3>();
            GameObject scroll = new GameObject("penScroll", typeof(RectTransform));
            GameObject content = Child(scroll.transform, "content", typeof(RectTransform));
            for (int i = 0; i < 8; i++)
            {
                // Slots are named ice1 to ice8, one-based, at the same x positions as the scoops.
                // PickPen taps icePen inside slot index + 1.
                At(Child(content.transform, "ice" + (i + 1), typeof(RectTransform)), new Vector3(i * 0.6f - 2.1f, -3.5f, 0));
            }
            scroll.AddComponent<ScrollRectExtends>().content = (RectTransform)content.transform;
            scroll.AddComponent<CupIceScrollView>().m_iceScrollView = scroll;
            step.m_icePenScroll = scroll;
            GameObject ui = new GameObject("ui");
            ui.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
            step.m_chPen = Child(ui.transform, "chPen", typeof(UGUIDrag), typeof(DragTool), typeof(BaseObject), typeof(DynamicAsset));
            // The pen cannot be dragged until one is picked from the list.
            step.m_chPen.GetComponent<UGUIDrag>().canDrag = false;
            Child(step.m_chPen.transform, "trigger");
            step.m_machine = Box("machine", new Vector3(0, 1.5f, 0), new Vector2(1.2f, 1.2f));
            step.m_machine.AddComponent<ChPenLogic>();
            // The chocolate target and the machine are the same object.
            step.m_chocholate = step.m_machine;
            step.m_painter = Painter("painter", new Vector3(0, 1.5f, 0));
            // The pen's collider container is the painter's transform, the surface the pen draws
            // on.
            step.m_chPen.GetComponent<DragTool>().collidersContainer = step.m_painter.transform;
            step.m_choSpawn = new GameObject("choSpawn");
            step.m_particle = new GameObject("particle", typeof(Particle2DSystem));
            step.m_dys = new GameObject[0];
            step.m_iceData = data;
        });
        Frames(2);
        return step;
    }

    // Taps pen index in the list and waits for it to fly in.
    static void PickPen(Step3 step, int index)
    {
        // Index is zero-based, and the slot name is one-based: index 3 taps ice4.
        Tap(step.m_icePenScroll.GetComponent<ScrollRectExtends>().content.Find("ice" + (index + 1) + "/icePen").gameObject);
        Seconds(0.8f);
    }

    // Step6_modify's scene: the food, the decoration layer, the four item lists (candy "3" and
    // cup "2" and "1" tappable) and the eating step beside it.
    static Step6_modify Decorate(out Step7_modify eat, params string[] lockedCups)
    {
        MakeCamera();
        Step6_modify step = null;
        Step7_modify next = null;
        Engine.Build(() =>
        {
            Transform level = new GameObject("Level").transform;
            next = Child(level, "Step7").AddComponent<Step7_modify>();
            next.enabled = false;
            next.gameObject.SetActive(false);
            step = Child(level, "Step6").AddComponent<Step6_modify>();
            // 8, 7, 6, 5, 4 is the order the plate step records when scoop 7 - k goes on plate k.
            step.m_iceData = Data(8, 7, 6, 5, 4);
            for (int i = 0; i < 5; i++)
            {
                step.m_rollList.Add(new GameObject("roll" + i, typeof(DynamicAsset)));
            }
            step.food = Box("food", Vector3.zero, new Vector2(2f, 2f));
            step.deco = new GameObject("deco");
            step.toggleGroup = new GameObject("toggles");
            step.toggleList = new List<Toggle>();
            step.sprincleScroll = Scroll("sprinkles");
            step.sprincleScroll.AddComponent<RewardManager>();
            step.candyScroll = Scroll("candy");
            step.fruitsScroll = Scroll("fruits");
            step.stickScroll = Scroll("cups");
            // lockedCups feeds the cup list's RewardManager. ACupIsAskedOfTheCupListsGate locks
            // cup "2" and expects its tap to be refused.
            step.stickScroll.AddComponent<RewardManager>().m_lockedItems = new List<string>(lockedCups);
            Item(step.candyScroll, "3", step.SelectCandy);
            Item(step.stickScroll, "2", step.SelectStick);
            Item(step.stickScroll, "1", step.SelectStick);
            step.cup_up = new GameObject("cup_up", typeof(DynamicAsset));
            step.cupParticle = new GameObject("cupParticle", typeof(Particle2DSystem));
        });
        // Half a second for the step's opening.
        Seconds(0.5f);
        eat = next;
        return step;
    }

    static GameObject Scroll(string name)
    {
        GameObject scroll = new GameObject(name, typeof(RectTransform));
        Child(scroll.transform, "content", typeof(RectTransform));
        scroll.AddComponent<ScrollRectExtends>().content = (RectTransform)scroll.transform.Find("content");
        return scroll;
    }

    // An item of a list, named by its number, with its tick; the scene wires its click.
    static void Item(GameObject scroll, string name, Action<GameObject> select)
    {
        GameObject item = Child(scroll.transform.Find("content"), name, typeof(RectTransform));
        // The tick starts off; a selection that is accepted turns it on.
        Child(item.transform, "right").SetActive(false);
        // The click hands the item itself to the step, so its name picks the sprite, e.g. candy
        // item "3" gives decorations/candy/3.png.
        item.AddComponent<Button>().onClick.AddListener(() => select(item));
    }

    static GameObject ListItem(GameObject scroll, string name)
    {
        return scroll.transform.Find("content/" + name).gameObject;
    }

    // Step7_modify's scene: the rolls, the cup and the decoration layer (if deco), the food to eat
    // over its 2 x 2 area, and the dial with its pointer, stars, go-faster warning and rainbow,
    // hidden until shown.
    static Step7_modify Eating(bool deco)
    {
        MakeCamera();
        Step7_modify step = null;
        Engine.Build(() =>
        {
            step = Child(new GameObject("Level").transform, "Step7").AddComponent<Step7_modify>();
            step.m_iceData = Data(8, 7, 6, 5, 4);
            // cupIndex is preset to 2 so the eating step has a cup.
            step.cupIndex = 2;
            step.m_rolls = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                step.m_rolls[i] = new GameObject("roll" + i, typeof(DynamicAsset));
            }
            step.m_cupUp = new GameObject("cup", typeof(DynamicAsset));
            if (deco)
            {
                step.deco = new GameObject("deco");
            }
            step.m_container = new GameObject("container");
            // finalFood is an eraser over a 2 x 2 sprite. Its PaintCompleteChecker progress is how
            // much has been eaten, and the eating case expects the end once progress reaches 0.65.
            step.finalFood = new GameObject("finalFood", typeof(SpriteRenderer), typeof(RenderTexturePainter), typeof(PaintCompleteChecker), typeof(ScreenCapture));
            step.finalFood.GetComponent<SpriteRenderer>().sprite = SpriteLoader.LoadSprite("food");
            step.finalFood.transform.localScale = new Vector3(2f, 2f, 1f);
            step.finalFood.GetComponent<RenderTexturePainter>().isEraser = true;
            step.finalFood.GetComponent<RenderTexturePainter>().brushScale = 12f;
            step.finalFood.SetActive(false);
            // The tap area matches finalFood's 2 x 2 extent at the origin.
            step.area = Box("area", Vector3.zero, new Vector2(2f, 2f));
            step.m_ban = new GameObject("ban");
            step.wallet = new GameObject("wallet");
            step.wallet.SetActive(false);
            step.Dial = new GameObject("dial");
            step.ShiningStar = new GameObject("star");
            step.m_GoFaster1 = new GameObject("goFaster1");
            step.m_GoFaster1.SetActive(false);
            step.m_GoFaster2 = new GameObject("goFaster2", typeof(RectTransform), typeof(Image));
            step.Rainbow = new GameObject("rainbow");
            step.Rainbow.SetActive(false);
            // Seven rainbow parts named 1 to 7.
            for (int i = 1; i <= 7; i++)
            {
                Child(step.Rainbow.transform, i.ToString(), typeof(SpriteRenderer));
            }
            step.pointer = (RectTransform)new GameObject("pointer", typeof(RectTransform)).transform;
        });
        return step;
    }

    [Fact]
    public void TheLevelOpensOnItsIngredientsCirclingInThenStartGoesToTheFreezer()
    {
        List<string> heard = Heard(GameUIManager.EVENT_SHOW_HOME_BTN, GameUIManager.EVENT_SHOW_MENU_BTN, GameUIManager.EVENT_SHOW_START_BTN);
        Step0 step = null;
        GameObject freezer = null;
        Vector3 centre = new Vector3(0, 1f, 0);
        Engine.Build(() =>
        {
            GameObject level = new GameObject("Level3");
            level.AddComponent<IceCreamRollsController>();
            step = Child(level.transform, "Step0").AddComponent<Step0>();
            freezer = Child(level.transform, "Step1");
            for (int i = 2; i < 8; i++)
            {
                Child(level.transform, "Step" + i);
            }
            step.canvas = new GameObject("Canvas").AddComponent<CanvasScaler>();
            step.canvas.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
            step.centerItem = At(new GameObject("center"), centre);
            // At PI radians per second the ingredients turn half a circle each second while they
            // circle in.
            step.angleVelocity = Mathf.PI;
            step.ingredientsList = new List<GameObject>
            {
                new GameObject("milk", typeof(EnterRotation)), new GameObject("cream", typeof(EnterRotation))
            };
        });
        Frames(1);
        Assert.False(freezer.activeSelf);
        // Home and menu are shown on the first frame. Start stays off past 3 s and is shown by 3.7
        // s.
        Assert.Equal(new[] { GameUIManager.EVENT_SHOW_HOME_BTN, GameUIManager.EVENT_SHOW_MENU_BTN }, heard);

        Seconds(3f);
        Assert.DoesNotContain(GameUIManager.EVENT_SHOW_START_BTN, heard);
        Seconds(0.7f);
        Assert.Contains(GameUIManager.EVENT_SHOW_START_BTN, heard);
        Vector3 milk = step.ingredientsList[0].transform.position;
        Vector3 cream = step.ingredientsList[1].transform.position;
        // Milk ends 2.3 from the centre, and milk + cream equals twice the centre, so the two sit
        // opposite each other on the circle.
        Assert.Equal(2.3f, Vector3.Distance(centre, milk), 3);
        AssertNear(centre * 2f, milk + cream);

        // Start turns Step0 off and the freezer on within one frame.
        Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_START_BTN);
        Frames(1);
        Assert.False(step.gameObject.activeSelf);
        Assert.True(freezer.activeSelf);
    }

    [Fact]
    public void TheFreezerSwitchStartsItsLightAndSnowAndNextGoesToTheScoops()
    {
        MakeCamera();
        List<string> heard = Heard(GameUIManager.EVENT_SHOW_NEXT_BTN, MessageEvent.EVENT_HIDE_TAP);
        List<Vector3> hints = TapHints();
        Step1 step = null;
        Engine.Build(() =>
        {
            step = Child(Level("Step2"), "Step1").AddComponent<Step1>();
            step.m_switchbtn = Box("switch", new Vector3(1f, 0, 0), Vector2.one);
            step.m_switchbtn.AddComponent<DynamicAsset>();
            step.m_switchbtn.AddComponent<SpriteTouch>().onTouch.AddListener(step.startMachine);
            step.m_swithlight = new GameObject("light", typeof(DynamicAsset));
            step.m_ice = new GameObject("ice", typeof(SpriteRenderer));
            step.m_ice.SetActive(false);
            Child(step.transform, "snow_particle", typeof(Particle2DSystem));
        });
        Seconds(1f);
        // Before the switch there is one tap hint, no light sprite yet, and neither event.
        Assert.Single(hints);
        Assert.Equal("", Url(step.m_swithlight));
        Assert.Empty(heard);

        Tap(new Vector3(1f, 0, 0));
        Assert.True(step.m_ice.activeSelf);
        Assert.Equal("machine/off.png", Url(step.m_switchbtn));
        // The hint is hidden before Next is shown, in that order, on the same tap that shows the
        // ice and the switch's off sprite.
        Assert.Equal(new[] { MessageEvent.EVENT_HIDE_TAP, GameUIManager.EVENT_SHOW_NEXT_BTN }, heard);
        Seconds(0.6f);
        Particle2DSystem snow = step.transform.Find("snow_particle").GetComponent<Particle2DSystem>();
        // The snow is playing 0.6 s after the switch. The light sprite changes between 0.6 s and
        // 0.9 s, so it cycles through frames, and the one seen first starts with
        // machine/machine_ligth.
        Assert.True(snow.isPlaying);
        string light = Url(step.m_swithlight);
        Seconds(0.3f);
        Assert.NotEqual(light, Url(step.m_swithlight));
        Assert.StartsWith("machine/machine_ligth", light);

        Next();
        // Next stops the snow and activates Step2.
        Assert.False(snow.isPlaying);
        Assert.True(step.transform.parent.Find("Step2").gameObject.activeSelf);
    }

    [Fact]
    public void FiveFlavoursPaintedOnTheFivePlatesAreFrozenByTheMachine()
    {
        List<string> heard = Heard(GameUIManager.EVENT_SHOW_NEXT_BTN);
        List<Vector3> hints = TapHints();
        IceScrollGameData data = Data(0, 0, 0, 0, 0);
        Step2 step = Plates(data);
        // The machine tapped before any plate is painted does nothing visible: 6 s later the ice
        // show is off and no event was heard.
        Tap(step.m_machineBtn.transform.position);
        Seconds(6f);
        Assert.False(step.m_iceShow.activeSelf);

        for (int k = 0; k < 5; k++)
        {
            // Three rows cover the whole unit plate, so each plate finishes on its first stroke,
            // and scoop 7 - k leaves flavour 8 - k on plate k.
            Stroke(step.m_scoops[7 - k], Areas[k], Row1, Row84, RowAll);
            Assert.True(step.m_iceOnPlates[k].GetComponent<IsIcePaintFlag>().m_isIcePaint);
            Assert.Equal("iceOnMachine/machine_cream" + (8 - k) + ".png", Url(step.m_iceOnPlates[k]));
        }
        Assert.Equal(new List<int> { 8, 7, 6, 5, 4 }, data.m_iceList);
        // After the fifth plate, the newest hint points at the machine switch, and the scroll list
        // is gone 1.5 s later.
        AssertNear(step.m_machineBtn.transform.position, hints[hints.Count - 1]);
        Seconds(1.5f);
        Assert.False(step.scrollView.activeSelf);

        Tap(step.m_machineBtn.transform.position);
        Seconds(4.5f);
        // The freezing run takes between 4.5 s and 5.5 s before Next is shown. Plate 2 then shows
        // icecream6 (8 - 2), and the switch's SpriteTouch is disabled.
        Assert.Empty(heard);
        Seconds(1f);
        Assert.Equal(new[] { GameUIManager.EVENT_SHOW_NEXT_BTN }, heard);
        Assert.Equal("iceOnMachine/icecream6.png", Url(step.m_iceOnPlates[2]));
        Assert.False(step.m_machineBtn.GetComponent<SpriteTouch>().enabled);
        Next();
        Assert.True(step.transform.parent.Find("Step3").gameObject.activeSelf);
    }

    [Fact]
    public void APickedPenDrawnOverTheMachinePutsItsChocolateOnTheIce()
    {
        List<string> heard = Heard(GameUIManager.EVENT_SHOW_NEXT_BTN);
        IceScrollGameData data = Data(8, 7, 6, 5, 4);
        Step3 step = Pens(data);
        // Index 3 picks slot ice4, so the pen is pen4, the chocolate is chocolate4 and m_cho
        // becomes 4: each is index + 1.
        PickPen(step, 3);
        Transform pen = step.m_icePenScroll.GetComponent<ScrollRectExtends>().content.Find("ice4/icePen");
        Assert.True(pen.Find("right").gameObject.activeSelf);
        Assert.Equal("chocolatePen/pen/pen4.png", Url(step.m_chPen));
        // After 0.8 s the picked pen rests at (2.6, 0.65).
        AssertNear(new Vector3(2.6f, 0.65f, 0), step.m_chPen.transform.position);

        Stroke(step.m_chPen, step.m_painter.transform.position, Row1, Row84, RowAll);
        Transform chocolate = step.m_choSpawn.transform.GetChild(0);
        Assert.Equal("chocolatePen/chocolate4.png", Url(chocolate.gameObject));
        // A finished chocolate records its number, hides the pen and shows Next.
        Assert.Equal(4, data.m_cho);
        Assert.False(step.m_chPen.activeSelf);
        Assert.Equal(new[] { GameUIManager.EVENT_SHOW_NEXT_BTN }, heard);
        Next();
        Assert.True(step.transform.parent.Find("Step4").gameObject.activeSelf);
    }

    [Fact]
    public void TheScoopScrapesEachStripIntoARollAndLeavesAfterTheFifth()
    {
        MakeCamera();
        List<string> heard = Heard(GameUIManager.EVENT_SHOW_NEXT_BTN);
        Step4 step = null;
        Engine.Build(() =>
        {
            step = Child(Level("Step5"), "Step4").AddComponent<Step4>();
            step.m_iceData = Data(8, 7, 6, 5, 4);
            // m_cho 2 makes each strip's chocolate chocolate2; the third strip's is checked once
            // the step has opened.
            step.m_iceData.m_cho = 2;
            step.m_scoop = Box("scoop", new Vector3(2.64f, 3.88f, 0), new Vector2(0.5f, 0.5f));
            // Reparented with world position kept, so the scoop stays at (2.64, 3.88) under the
            // step.
            step.m_scoop.transform.SetParent(step.transform, true);
            step.m_scoop.AddComponent<MySpriteDrag>();
            step.m_scoop.AddComponent<BaseObject>();
            step.m_ices = new GameObject[5];
            step.m_areaLogic = new IceScrollLogic[5];
            List<GameObject>[] chocolates = { step.m_icec1List, step.m_icec2List, step.m_icec3List, step.m_icec4List, step.m_icec5List };
            for (int k = 0; k < 5; k++)
            {
                // Strips are 1.25 apart from x -2.4, so strip 4 is at x 2.6.
                Vector3 strip = new Vector3(-2.4f + 1.25f * k, 1f, 0);
                step.m_ices[k] = At(new GameObject("iceC" + (k + 1), typeof(SpriteRenderer), typeof(DynamicAsset), typeof(IsIcePaintFlag)), strip);
                GameObject area = Box("area" + k, strip, Vector2.one);
                area.AddComponent<BaseObject>().tag = k + 1;
                step.m_areaLogic[k] = area.AddComponent<IceScrollLogic>();
                chocolates[k].Add(new GameObject("chocolate" + k, typeof(SpriteRenderer), typeof(DynamicAsset)));
                chocolates[k][0].SetActive(false);
                step.m_iceRollItems.Add(new GameObject("roll" + k, typeof(DynamicAsset)));
            }
            step.m_iceRoll = new GameObject("iceRoll", typeof(SpriteRenderer), typeof(DynamicAsset));
            step.m_particle = new GameObject("particle", typeof(Particle2DSystem));
            step.m_machine = new GameObject("machine");
        });
        Seconds(1f);
        Assert.Equal("chocolatePen/chocolate2.png", Url(step.m_icec3List[0]));

        for (int k = 0; k < 5; k++)
        {
            // Each strip gets its own press, move and release from wherever the scoop rests. Roll
            // k is still hidden on release and appears within 4.2 s with flavour 8 - k, and the
            // strip is marked painted. A further 0.9 s passes before the next strip.
            Press(step.m_scoop.transform.position);
            MoveTo(new Vector3(-2.4f + 1.25f * k, 1f, 0));
            Release();
            Assert.False(step.m_iceRollItems[k].activeSelf);
            Seconds(4.2f);
            Assert.True(step.m_iceRollItems[k].activeSelf);
            Assert.Equal("cream/rolls" + (8 - k) + ".png", Url(step.m_iceRollItems[k]));
            Assert.True(step.m_ices[k].GetComponent<IsIcePaintFlag>().m_isIcePaint);
            Seconds(0.9f);
        }
        // After the fifth roll, Next is shown once and the scoop is hidden.
        Assert.Equal(new[] { GameUIManager.EVENT_SHOW_NEXT_BTN }, heard);
        Assert.False(step.m_scoop.activeSelf);
        Next();
        Assert.True(step.transform.parent.Find("Step5").gameObject.activeSelf);
    }

    [Fact]
    public void TheFiveRollsDraggedIntoTheCupFillItsSlotsInTheOrderDropped()
    {
        MakeCamera();
        List<string> heard = Heard(GameUIManager.EVENT_SHOW_NEXT_BTN);
        Step5 step = null;
        Engine.Build(() =>
        {
            step = Child(Level("Step6"), "Step5").AddComponent<Step5>();
            step.m_rollData = Data(8, 7, 6, 5, 4);
            for (int k = 0; k < 5; k++)
            {
                GameObject roll = Box("roll" + k, new Vector3(-2.4f + 1.2f * k, -2.5f, 0), new Vector2(0.8f, 0.8f));
                roll.AddComponent<MySpriteDrag>();
                roll.AddComponent<BaseObject>();
                roll.AddComponent<DynamicAsset>();
                step.m_dragIceRolls.Add(roll);
                step.m_iceRolls.Add(new GameObject("slot" + k, typeof(DynamicAsset)));
                step.m_iceRolls[k].SetActive(false);
            }
            step.m_iceRollLogic = Box("cup", new Vector3(0, 1f, 0), new Vector2(1.5f, 1.5f)).AddComponent<IceRollLogic>();
            step.m_starParticle = new GameObject("stars", typeof(Particle2DSystem));
        });
        Frames(1);

        // Rolls are dropped from index 4 down to 0. Slot 0 gets cream/4, roll 4's flavour, and
        // slot 4 gets cream/8, roll 0's, so slots fill in drop order with each roll keeping its
        // own flavour.
        for (int k = 4; k >= 0; k--)
        {
            Press(step.m_dragIceRolls[k].transform.position);
            MoveTo(new Vector3(0, 1f, 0));
            Release();
            Assert.False(step.m_dragIceRolls[k].activeSelf);
        }
        Assert.Equal("cream/4.png", Url(step.m_iceRolls[0]));
        Assert.Equal("cream/8.png", Url(step.m_iceRolls[4]));
        Assert.True(step.m_starParticle.GetComponent<Particle2DSystem>().isPlaying);
        Assert.Equal(new[] { GameUIManager.EVENT_SHOW_NEXT_BTN }, heard);
        Next();
        Assert.True(step.transform.parent.Find("Step6").gameObject.activeSelf);
    }

    [Fact]
    public void TapsOnTheFoodPlaceThePickedDecorationAndThePickedCupGoesToTheEatingStep()
    {
        List<string> heard = Heard(GameUIManager.EVENT_SHOW_NEXT_BTN, GameUIManager.EVENT_HIDE_RESET_BTN);
        Step7_modify eat;
        Step6_modify step = Decorate(out eat);
        // A tap on the food before anything is picked places nothing.
        Tap(Vector3.zero);
        Assert.Equal(0, step.deco.transform.childCount);

        // Picking candy 3 shows Next at once, ticks the item, and lets the next tap on the food
        // place decorations/candy/3.png in the deco layer.
        Tap(ListItem(step.candyScroll, "3"));
        Assert.Equal(new[] { GameUIManager.EVENT_SHOW_NEXT_BTN }, heard);
        Assert.True(ListItem(step.candyScroll, "3").transform.Find("right").gameObject.activeSelf);
        Tap(new Vector3(0.5f, 0.5f, 0));
        Assert.Equal(1, step.deco.transform.childCount);
        Assert.Equal("decorations/candy/3.png", Url(step.deco.transform.GetChild(0).gameObject));

        // Picking cup 2 sets the cup sprite, hands 2 to the eating step's cupIndex and plays the
        // cup burst.
        Tap(ListItem(step.stickScroll, "2"));
        Assert.Equal("decorations/cup/cup2.png", Url(step.cup_up));
        Assert.Equal(2, eat.cupIndex);
        Assert.True(step.cupParticle.GetComponent<Particle2DSystem>().isPlaying);

        // Next hides reset within its frame, and by 0.2 s Step6 is off and Step7 on, though Step7
        // was built disabled and inactive.
        Next();
        Assert.Contains(GameUIManager.EVENT_HIDE_RESET_BTN, heard);
        Seconds(0.2f);
        Assert.False(step.gameObject.activeSelf);
        Assert.True(eat.gameObject.activeSelf);
    }

    [Fact]
    public void EatingStartsByItselfEndsOnceTwoThirdsAreEatenAndNextGoesToTheMap()
    {
        List<string> heard = Heard(GameUIManager.EVENT_HIDE_EAT_BTN, GameUIManager.EVENT_SHOW_NEXT_BTN, GameUIManager.EVENT_SHOW_EATAGAIN_BTN);
        Step7_modify step = Eating(true);
        // Eating starts by itself between 1.9 s and 2.1 s: the food and wallet show, the eat
        // button is hidden and the first roll is put away.
        Seconds(1.9f);
        Assert.False(step.finalFood.activeSelf);
        Seconds(0.2f);
        Assert.True(step.finalFood.activeSelf);
        Assert.True(step.wallet.activeSelf);
        Assert.Contains(GameUIManager.EVENT_HIDE_EAT_BTN, heard);
        Assert.False(step.m_rolls[0].activeSelf);

        PaintCompleteChecker checker = step.finalFood.GetComponent<PaintCompleteChecker>();
        float before = 0f;
        // Taps walk a grid of four columns 0.5 apart from x -0.75 and rows 0.4 apart from y -0.8,
        // e.g. i = 5 is (-0.25, -0.4). The loop stops once Next is heard, and before holds the
        // progress from just before the last tap. So the end falls on the tap that takes progress
        // to 0.65 or more.
        for (int i = 0; i < 30 && !heard.Contains(GameUIManager.EVENT_SHOW_NEXT_BTN); i++)
        {
            before = checker.Progress;
            Tap(new Vector3(-0.75f + 0.5f * (i % 4), -0.8f + 0.4f * (i / 4), 0));
        }
        Assert.True(before < 0.65f);
        Assert.True(checker.Progress >= 0.65f);
        Assert.Contains(GameUIManager.EVENT_SHOW_EATAGAIN_BTN, heard);
        // The end also shows Eat again and hides the dial; Next then reaches the map within 3.5 s.
        Assert.False(step.Dial.activeSelf);

        Next();
        Seconds(3.5f);
        Assert.Equal("0_3_ChooseScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EatingStartsWithoutADecorationLayer()
    {
        Step7_modify step = Eating(false);
        Seconds(2.1f);
        // With deco left null, the step still reaches the wallet on the same schedule.
        Assert.True(step.wallet.activeSelf);
    }

    [Fact]
    public void TheGoFasterWarningEndsWithTheEatingOfSlowTaps()
    {
        List<string> heard = Heard(GameUIManager.EVENT_SHOW_NEXT_BTN);
        Step7_modify step = Eating(true);
        // With no tap for 5.5 s, the go-faster warning is up. Taps 0.6 s apart still finish the
        // food, and finishing clears the warning.
        Seconds(5.5f);
        Assert.True(step.m_GoFaster1.activeSelf);
        for (int i = 0; i < 30 && heard.Count == 0; i++)
        {
            Tap(new Vector3(-0.75f + 0.5f * (i % 4), -0.8f + 0.4f * (i / 4), 0));
            Seconds(0.6f);
        }
        Assert.NotEmpty(heard);
        Assert.False(step.m_GoFaster1.activeSelf);
    }

    [Fact]
    public void TheScoopTakesTheTagOfTheAreaUnderItPaintsOnlyTheFirstAndRunsOneHandlerPerFrame()
    {
        Step2 step = Plates(Data(0, 0, 0, 0, 0));
        GameObject scoop = step.m_scoops[0];
        BaseObject area = scoop.GetComponent<BaseObject>();
        // Over area 1 the tag is 2 and painter 1 comes on. Over area 3 the tag is 4 but painter 3
        // stays off, since the drag paints only the first area reached. Off every area the tag is
        // back to -1.
        BeginUIDrag(scoop);
        UIDragTo(scoop, Areas[1], 3);
        Assert.Equal(2, area.tag);
        Assert.True(step.m_painters[1].activeSelf);
        UIDragTo(scoop, Areas[3], 3);
        Assert.Equal(4, area.tag);
        Assert.False(step.m_painters[3].activeSelf);
        UIDragTo(scoop, Vector3.zero, 1);
        Assert.Equal(-1, area.tag);
        EndUIDrag(scoop);

        // Two drags that begin and end without moving, each followed by half a second.
        for (int i = 0; i < 2; i++)
        {
            BeginUIDrag(scoop);
            EndUIDrag(scoop);
            Seconds(0.5f);
        }
        BeginUIDrag(scoop);
        UIDragTo(scoop, Areas[1], 3);
        // Exactly one line ending in the exclamation run is logged in a single frame while
        // hovering over area 1, so only one handler runs per frame even after several drags.
        int before = m_log.Count;
        Frames(1);
        Assert.Single(m_log.GetRange(before, m_log.Count - before), line => line.EndsWith("!!!!!!!!!!!!!!!!!!"));
    }

    [Fact]
    public void AFlavourIsDoneAt82PercentOfItsPlateAndNotBefore()
    {
        IceScrollGameData data = Data(0, 0, 0, 0, 0);
        Step2 step = Plates(data);
        // Scoop 2 (flavour 3) on plate 0 with Row1 and Row80 covers 20 of 25 sample rows, 0.80.
        // That is under 0.82, so the plate is not marked and the list keeps 0.
        Stroke(step.m_scoops[2], Areas[0], Row1, Row80);
        Assert.InRange(step.m_painters[0].GetComponent<PaintCompleteChecker>().Progress, 0.79f, 0.81f);
        Assert.False(step.m_iceOnPlates[0].GetComponent<IsIcePaintFlag>().m_isIcePaint);
        Assert.Equal(0, data.m_iceList[0]);

        // A second stroke adding Row84 brings 21 rows, 0.84, so coverage carries over between
        // strokes here. The plate is marked, flavour 3 is recorded and its painter turns off.
        Stroke(step.m_scoops[2], Areas[0], Row84);
        Assert.True(step.m_iceOnPlates[0].GetComponent<IsIcePaintFlag>().m_isIcePaint);
        Assert.Equal(3, data.m_iceList[0]);
        Assert.False(step.m_painters[0].activeSelf);
    }

    [Fact]
    public void AChocolateNeeds85PercentInOneStrokeAndADroppedPenStartsOver()
    {
        IceScrollGameData data = Data(8, 7, 6, 5, 4);
        Step3 step = Pens(data);
        PickPen(step, 0);
        PaintCompleteChecker checker = step.m_painter.GetComponent<PaintCompleteChecker>();
        for (int i = 0; i < 2; i++)
        {
            // Row1 and Row84 reach 0.84 in one stroke, just under 0.85. Releasing resets progress
            // to 0 with no chocolate placed and m_cho still -1, and the second pass behaves the
            // same.
            Draw(step.m_chPen, step.m_painter.transform.position, Row1, Row84);
            Assert.InRange(checker.Progress, 0.83f, 0.85f);
            EndUIDrag(step.m_chPen);
            Assert.Equal(0f, checker.Progress);
            Assert.Equal(0, step.m_choSpawn.transform.childCount);
            Assert.Equal(-1, data.m_cho);
            Seconds(0.5f);
        }
    }

    [Fact]
    public void ACupIsAskedOfTheCupListsGate()
    {
        HomeTests.Canvas();
        Step7_modify eat;
        // With cup "2" locked, its tap leaves cupIndex at 0 and its tick off. Unlocked cup "1" is
        // taken and sets the cup sprite.
        Step6_modify step = Decorate(out eat, "2");
        Tap(ListItem(step.stickScroll, "2"));
        Assert.Equal(0, eat.cupIndex);
        Assert.False(ListItem(step.stickScroll, "2").transform.Find("right").gameObject.activeSelf);
        Tap(ListItem(step.stickScroll, "1"));
        Assert.Equal(1, eat.cupIndex);
        Assert.Equal("decorations/cup/cup1.png", Url(step.cup_up));
    }

    [Fact]
    public void CandiesAndItemsKeepAtMostTheirCapInTheSharedContainerAndTapsOnTheUIDropNothing()
    {
        MakeCamera();
        // An EventSystem is created so EventSystem.current exists when the draw areas check for UI
        // under a tap.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Transform container = new GameObject("container").AddComponent<DecorationContainer>().transform;
        DrawCandy candy = Box("candyArea", new Vector3(-1f, 0, 0), new Vector2(1.5f, 1.5f)).AddComponent<DrawCandy>();
        candy.container = container;
        candy.candyIndex = 3;
        // The candy and fruit areas share one container and each have a cap of two.
        candy.maxCount = 2;
        DrawItem fruit = Box("fruitArea", new Vector3(1f, 0, 0), new Vector2(1.5f, 1.5f)).AddComponent<DrawItem>();
        fruit.container = container;
        fruit.prefabName = "Candy";
        fruit.resourcePath = "decorations/fruits/";
        fruit.displayIndex = 2;
        fruit.maxCount = 2;
        Frames(1);
        // Three taps on each area make six attempts, and four are kept: two candies and two
        // fruits, so each area keeps its own cap inside the shared container. Child 3 is the
        // latest fruit, whose sprite is resourcePath plus displayIndex.
        for (int i = 0; i < 3; i++)
        {
            Tap(new Vector3(-1f, 0, 0));
            Tap(new Vector3(1f, 0, 0));
        }
        Assert.Equal(4, container.childCount);
        Assert.Equal("decorations/fruits/2", container.GetChild(3).GetComponent<SpriteRenderer>().sprite.name);

        Transform oldest = container.GetChild(0);
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        GameObject button = Child(canvas.transform, "button", typeof(Image));
        // An Image placed over the candy area at its screen point. A tap there places nothing, and
        // the oldest candy survives.
        button.transform.position = ScreenAt(new Vector3(-1f, 0, 0));
        Tap(new Vector3(-1f, 0, 0));
        Assert.True(oldest);
        // With the button hidden, the tap places a candy and the cap destroys the oldest. Unity's
        // bool conversion reads false for it, and the count stays four.
        button.SetActive(false);
        Tap(new Vector3(-1f, 0, 0));
        Assert.False(oldest);
        Assert.Equal(4, container.childCount);
    }
}
