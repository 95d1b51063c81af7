/*
 * Plays the rainbow latte level one step at a time under simulated time, taps, drags and presses,
 * then checks pictures, positions, active flags and the values that steps hand to one another.
 * Each level test calls MakeLevel, which builds a canvas with a button bar and a
 * RainbowLatteController, and then a callback that adds only the steps the test needs as inactive
 * children of the controller. The Make* helpers give each step the child names and components that
 * its fields point at. Steps that a test only passes through are bare components or RelayStep
 * components under the next step's name. The last tests run Progress, Freezer and the
 * Blender0/Blender1 prefabs without the level.
 */
using System.Collections.Generic;
using System.Reflection;
using module.Lv5;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rainbow latte level (scene "Level5"): the canvas with its button bar, the controller with
/// the steps a test plays, and the objects each step reads, built as the scene has them (steps
/// inactive until the level starts them).
/// </summary>
public class RainbowLatteTests : LevelTest
{
    /// <summary>
    /// The scaler whose reference resolution is 1080x1920. Steps that convert between screen and
    /// world receive it as canvas or referenceCanvas.
    /// </summary>
    CanvasScaler m_canvas;
    /// <summary>
    /// Parent of the seven named buttons. Button() looks them up among its direct children, so
    /// button names must stay unique and unnested.
    /// </summary>
    GameUIManager m_ui;
    /// <summary>
    /// Every step, the shared fruit bar and each fresh copy a step leaves behind are direct
    /// children of this transform. StepCount and m_level.Find therefore search only one level deep.
    /// </summary>
    Transform m_level;

    public RainbowLatteTests()
    {
        // isPouring is static, so a value set during one test would reach the next. xUnit builds a
        // new instance for each test, so clearing it here runs before every test, and the Step4
        // test can then see it become true.
        MyPourTool.isPouring = false;
    }

    void MakeLevel(System.Action build)
    {
        // The callback runs inside one Engine.Build, after m_level exists. Steps made by build()
        // can therefore parent themselves under the controller.
        Engine.Build(() =>
        {
            MakeCamera();
            GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
            // With a 1080x1920 size and a 0.01 scale, the canvas spans 10.8 by 19.2 world units.
            canvas.transform.localScale = new Vector3(0.01f, 0.01f, 1);
            m_canvas = canvas.AddComponent<CanvasScaler>();
            m_canvas.referenceResolution = new Vector2(1080, 1920);
            m_ui = Child(canvas.transform, "GameUILayer", typeof(RectTransform)).AddComponent<GameUIManager>();
            // All seven buttons start inactive, so every activeSelf check in the tests reflects
            // what the level turned on.
            foreach (string button in new[] { "Btn_Play", "Btn_Next", "Btn_Reset", "Btn_Eat", "Btn_EatAgain", "Btn_Home", "Btn_Menu" })
            {
                Child(m_ui.transform, button).SetActive(false);
            }
            m_level = new GameObject("RainbowLatte").AddComponent<RainbowLatteController>().transform;
            // build() must come after m_level is assigned, because Step<T> and the Make* helpers
            // parent to it.
            build();
        });
        // One frame is advanced before returning, so the first assertion in each test sees the
        // state after the level's first frame.
        Frames(1);
    }

    GameObject Button(string name)
    {
        // Transform.Find returns null for a missing name, so a misspelt button fails here with a
        // NullReferenceException rather than an assertion.
        return m_ui.transform.Find(name).gameObject;
    }

    // A sprite with a box collider of that size, placed in the world.
    static GameObject Sprite(Transform parent, string name, Vector3 position, Vector2 size, params System.Type[] components)
    {
        GameObject go = Box(name, position, size);
        go.AddComponent<SpriteRenderer>();
        foreach (System.Type type in components)
        {
            go.AddComponent(type);
        }
        // With worldPositionStays true, the position argument stays a world position under any
        // parent. For example, straw "1" at (-1, 3, 0) under Straws at (0, 3, 0) ends at local
        // (-1, 0, 0).
        go.transform.SetParent(parent, true);
        return go;
    }

    T Step<T>(string name) where T : StepBase
    {
        // The child is deactivated before the step component is added, so the component's Awake
        // waits until the level first activates the object.
        GameObject go = Child(m_level, name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    static string Picture(GameObject go)
    {
        // The tests compare this name with asset paths such as "Lv5/Lv5_Step1/cup1.png". An object
        // without a SpriteRenderer or sprite throws here.
        return go.GetComponent<SpriteRenderer>().sprite.name;
    }

    static ScrollRectExtends Scroll(Transform parent, string name)
    {
        ScrollRectExtends scroll = Child(parent, name, typeof(RectTransform)).AddComponent<ScrollRectExtends>();
        // Unrestricted movement lets the content be moved to any offset without the scroll rect
        // clamping it back.
        scroll.movementType = ScrollRect.MovementType.Unrestricted;
        scroll.content = Child(scroll.transform, "content", typeof(RectTransform)).GetComponent<RectTransform>();
        return scroll;
    }

    // A scroll item wired to its step as the scene wires it, with its tick "ok".
    static GameObject Tappable(Transform parent, string name, UnityAction<GameObject> onClick)
    {
        GameObject go = Child(parent, name, typeof(RectTransform), typeof(Image));
        // The tick starts hidden. The tests treat an active "ok" as the item having been chosen,
        // and an inactive one after a tap as a refused, locked item.
        Child(go.transform, "ok").SetActive(false);
        // The lambda captures go, so the step's handler receives the tapped item itself, whose
        // name ("1", "2", "3") is the choice.
        go.AddComponent<Button>().onClick.AddListener(() => onClick(go));
        return go;
    }

    // A bar 400 wide starting at -200, its marks under "check".
    static Progress MakeProgress(Transform parent, string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // Passing false keeps the local values. The parent may be null, as in the bar-only tests,
        // which leaves the bar at the scene root.
        go.transform.SetParent(parent, false);
        Progress progress = go.AddComponent<Progress>();
        progress.m_bar = Child(go.transform, "bar", typeof(RectTransform));
        progress.m_bar.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 40);
        // The bar's x encodes the percentage: 0% at -200 and 100% at +200, so x = -200 + 4 ×
        // percent. For example, 25% gives -100 and 60% gives 40.
        progress.m_bar.transform.localPosition = new Vector3(-200, 0, 0);
        // The marks placed as the bar passes sections are children of "check", which is where the
        // tests count them and read their names.
        progress.m_check = Child(go.transform, "check", typeof(RectTransform));
        go.AddComponent<UIEffect>();
        return progress;
    }

    static float BarX(Progress progress)
    {
        // Local x is read rather than world x, so the value does not depend on where the bar is
        // parented.
        return progress.m_bar.transform.localPosition.x;
    }

    void Next()
    {
        // Half a second of game time passes before the tap, after the actions that show the Next
        // button.
        Seconds(0.5f);
        TapUI(Button("Btn_Next"));
    }

    int StepCount(string name)
    {
        int count = 0;
        // Only direct children are counted. While a step runs, the tests expect 2 (the running
        // step plus the fresh copy beside it); after Next they expect 1 (only the copy).
        foreach (Transform child in m_level)
        {
            count += child.name == name ? 1 : 0;
        }
        return count;
    }

    Step0 MakeStep0(List<GameObject> ingredients)
    {
        Step0 step = Step<Step0>("Step0");
        step.canvas = m_canvas;
        step.angleVelocity = Mathf.PI;
        for (int i = 0; i < 2; i++)
        {
            // The caller's list is filled in place, so the test keeps direct references to both
            // ingredients after MakeLevel returns.
            ingredients.Add(Child(step.transform, "ingredient" + i, typeof(EnterRotation)));
        }
        step.ingredientsList = ingredients;
        return step;
    }

    Step1 MakeStep1()
    {
        Step1 step = Step<Step1>("Step1");
        Transform t = step.transform;
        step.Cup = Child(t, "cup");
        // Step1 changes the picture of this child named "Cup", which is what the test reads after
        // a cup is chosen.
        Child(step.Cup.transform, "Cup", typeof(SpriteRenderer), typeof(DynamicAsset));
        step.Track1 = Child(t, "track1");
        step.Track2 = Child(t, "track2");
        ScrollRectExtends scroll = Scroll(t, "CupScroll");
        // Item "2" is locked through the RewardManager. Tapping it is expected to open
        // "MiniShopLayer(Clone)" on the canvas, leave its tick hidden and leave Next hidden.
        scroll.gameObject.AddComponent<RewardManager>().m_lockedItems.Add("2");
        step.CupScroll = scroll.gameObject;
        // Only item "1" is moved, to world (-1, 2, 0). Item "2" stays where Tappable left it.
        Tappable(scroll.content, "1", step.SelectMold).transform.position = new Vector3(-1, 2, 0);
        Tappable(scroll.content, "2", step.SelectMold);
        return step;
    }

    // Machines 1, 2 and 3 lie 3 apart, leftwards from the cup; only 1 is unlocked at first.
    Step2 MakeStep2()
    {
        Step2 step = Step<Step2>("Step2");
        Transform t = step.transform;
        step.referenceCanvas = m_canvas;
        step.Cup = Child(t, "Cup");
        // The cup sits at world (0, -2, 0). Its "mask" child collects the juice layers that the
        // machines pour.
        step.Cup.transform.position = new Vector3(0, -2, 0);
        Child(step.Cup.transform, "cup", typeof(SpriteRenderer), typeof(DynamicAsset));
        Child(step.Cup.transform, "mask");
        ScrollRectExtends scroll = Scroll(t, "MachineScroll");
        step.MachineScroll = scroll.gameObject;
        for (int id = 1; id <= 3; id++)
        {
            // A copy is taken per iteration because the for loop variable is shared by all
            // lambdas. Without the copy, every add button would call ClickAddBtn(4), the value id
            // holds when the loop ends.
            int machineId = id;
            GameObject machine = Child(scroll.content, id.ToString());
            // Machines sit at local x 0, -3 and -6 for ids 1, 2 and 3. Bringing machine 2 under
            // the cup means shifting the content right by 3.
            machine.transform.localPosition = new Vector3(-3 * (id - 1), 1, 0);
            foreach (string part in new[] { "shadow", "juice" })
            {
                Child(machine.transform, part);
            }
            // The add button is a UI Button whose click goes to ClickAddBtn with this machine's
            // id. The tests expect it hidden once the machine is unlocked.
            Child(machine.transform, "add_btn", typeof(RectTransform), typeof(Image)).AddComponent<Button>().onClick.AddListener(() => step.ClickAddBtn(machineId));
            // Whether press_btn's BoxCollider2D is enabled is the tests' sign that a machine can
            // pour: off for locked machines 2 and 3, on after their loop completes.
            Child(machine.transform, "press_btn", typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(DynamicAsset));
        }
        step.MachineMask = Child(t, "MachineMask");
        // The mask starts hidden. The Step55 test expects it shown while the scroll moves to an
        // unlocked machine and hidden afterwards.
        step.MachineMask.SetActive(false);
        step.particleObj = Child(t, "particle", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        return step;
    }

    GameObject Machine(Step2 step, int id)
    {
        // The lookup goes through the ScrollRectExtends content, because machines are named by id
        // only ("1", "2", "3") and sit under content.
        return step.MachineScroll.GetComponent<ScrollRectExtends>().content.Find(id.ToString()).gameObject;
    }

    // The progress bar is the level's, outside the step, so the step's copies share it.
    Step3 MakeStep3()
    {
        Step3 step = Step<Step3>("Step3");
        step.particleObj = Child(step.transform, "particle", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        Progress bar = MakeProgress(m_level, "FruitProgress");
        for (int i = 1; i <= 5; i++)
        {
            // Marks "1" to "5" match five cuts. The Step3 test expects "5" active after the fifth
            // cut and inactive again after Next.
            Child(bar.transform, i.ToString()).SetActive(false);
        }
        // The bar starts hidden; Step3 is expected to show it within a second of starting.
        bar.gameObject.SetActive(false);
        step.FruitProgress = bar.gameObject;
        return step;
    }

    // The cup is named "Blender"; the bowl (tag 1, fruit) and the carton (tag 0, coconut) pour
    // into it.
    Step4 MakeStep4()
    {
        Step4 step = Step<Step4>("Step4");
        Transform t = step.transform;
        step.referenceCanvas = m_canvas;
        // The blender stands at (0, -2) with a 2x2 box. The tests drag the bowl from (-1.5, 2) and
        // the coconut from (1.5, 2) to just above it.
        step.m_cup = Sprite(t, "Blender", new Vector3(0, -2, 0), new Vector2(2, 2), typeof(PourLogic), typeof(Container));
        step.m_bowl = Sprite(t, "bowl", new Vector3(-1.5f, 2, 0), new Vector2(1.5f, 1), typeof(MySpriteDrag), typeof(MyPourTool), typeof(Container));
        step.m_bowl.AddComponent<BaseObject>().tag = 1;
        // The fruit pieces' holder has a polygon collider. The test expects it reparented under
        // the bowl's foodRoot at start, moved to the blender by the pour, and then disabled.
        step.m_bowlFruit = Child(t, "bowlFruit", typeof(PolygonCollider2D));
        step.Coconut = Sprite(t, "coconut", new Vector3(1.5f, 2, 0), new Vector2(1, 1.5f), typeof(MySpriteDrag), typeof(MyPourTool), typeof(Container));
        step.Coconut.AddComponent<BaseObject>().tag = 0;
        // The trigger sits half a unit above the coconut's centre.
        Child(step.Coconut.transform, "trigger").transform.localPosition = new Vector3(0, 0.5f, 0);
        return step;
    }

    // The blender choice lets Item0 (the switch blender) through and locks Item1.
    Step5 MakeStep5()
    {
        Step5 step = Step<Step5>("Step5");
        Transform t = step.transform;
        step.m_blenderNode = Child(t, "blenderNode");
        step.m_progress = MakeProgress(t, "progress").gameObject;
        // The progress bar stays hidden until a blender has been chosen and switched on.
        step.m_progress.SetActive(false);
        step.m_ChooseBlender = Child(t, "ChooseBlender", typeof(RectTransform), typeof(UIEffect));
        // Item1 is locked, so tapping it is expected to add nothing under blenderNode. Item0
        // instantiates "Blender0(Clone)".
        step.m_ChooseBlender.AddComponent<RewardManager>().m_lockedItems.Add("Item1");
        GameObject frame = Child(step.m_ChooseBlender.transform, "Frame", typeof(RectTransform));
        Child(frame.transform, "Item0", typeof(RectTransform), typeof(Image), typeof(Button));
        Child(frame.transform, "Item1", typeof(RectTransform), typeof(Image), typeof(Button));
        // The choice panel starts hidden; the Step5 test expects it shown after one second and
        // hidden again a second after choosing.
        step.m_ChooseBlender.SetActive(false);
        return step;
    }

    // The jug "Blender" holds the blend; the machine "Machine" takes it.
    Step55 MakeStep55()
    {
        Step55 step = Step<Step55>("Step55");
        Transform t = step.transform;
        step.referenceCanvas = m_canvas;
        step.Machine = Sprite(t, "Machine", new Vector3(0, -2, 0), new Vector2(2, 2), typeof(PourLogic), typeof(Container));
        Child(step.Machine.transform, "front", typeof(SpriteRenderer), typeof(DynamicAsset));
        step.Blender = Sprite(t, "Blender", new Vector3(1, 2, 0), new Vector2(1.5f, 2), typeof(MySpriteDrag), typeof(MyPourTool), typeof(Container));
        // The jug starts with one placeholder texture at index 0. The Step55 test expects the step
        // to replace it with the texture for selectFruit, for example "Lv5/Lv5_Step5/2.png" for
        // fruit 2.
        step.Blender.GetComponent<Container>().m_foodTextureArr.Add("Lv5/Lv5_Step5/0.png");
        // The Step55 test reads this mask's rect position after one second.
        Child(step.Blender.transform, "foodmask", typeof(SpriteMask));
        Child(step.Blender.transform, "Cup_down", typeof(SpriteRenderer));
        Child(step.Blender.transform, "trigger").transform.localPosition = new Vector3(0, 0.5f, 0);
        return step;
    }

    Step6 MakeStep6()
    {
        Step6 step = Step<Step6>("Step6");
        ScrollRectExtends scroll = Scroll(step.transform, "IceShapeScroll");
        // Mould "2" is locked, so in the Step6 test only mould "3" gives a tick, the shape and the
        // Next button.
        scroll.gameObject.AddComponent<RewardManager>().m_lockedItems.Add("2");
        step.IceShapeScroll = scroll.gameObject;
        Tappable(scroll.content, "3", step.SelectShape);
        Tappable(scroll.content, "2", step.SelectShape);
        return step;
    }

    Step7 MakeStep7()
    {
        Step7 step = Step<Step7>("Step7");
        Transform t = step.transform;
        step.referenceCanvas = m_canvas;
        step.Shape = Sprite(t, "Shape", new Vector3(0, -2, 0), new Vector2(2, 2), typeof(PourLogic), typeof(Container), typeof(DynamicAsset));
        // The object is named "kettle" but assigned to Bottle. Its drag start at (1.5, 2.5) is
        // where the Step7 test picks it up four times.
        step.Bottle = Sprite(t, "kettle", new Vector3(1.5f, 2.5f, 0), new Vector2(1, 1), typeof(MySpriteDrag), typeof(MyPourTool), typeof(Container), typeof(DynamicAsset));
        Child(step.Bottle.transform, "trigger");
        return step;
    }

    // The door (closed by a tap) and the switch are wired to the freezer as the scene wires them;
    // the bar runs by time and marks the ok point at 80.
    Step8 MakeStep8()
    {
        Step8 step = Step<Step8>("Step8");
        Transform t = step.transform;
        // With shape 2, the freezer test expects mould pictures such as
        // "Lv5/Lv5_Step6/water2_4.png" and "ice2_1.png".
        step.selectShape = 2;
        step.m_freezer = MakeFreezer(t).gameObject;
        step.m_freezer.AddComponent<UIEffect>();
        step.m_model = Child(t, "model", typeof(SpriteRenderer), typeof(Container), typeof(UIEffect));
        Progress progress = MakeProgress(t, "progress");
        // BadTime makes the bar run by time. The freezer test stops it with the switch near 80–85,
        // i.e. 70%–71.25% (x = -200 + 4 × percent).
        progress.m_type = Progress.ProgressType.BadTime;
        progress.m_okPercent = 80;
        progress.gameObject.SetActive(false);
        step.m_progress = progress.gameObject;
        step.particleObj = Child(t, "particle", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        return step;
    }

    static Freezer MakeFreezer(Transform parent)
    {
        // The parent may be null, as in the freezer-only tests, which leave the freezer at the
        // scene root.
        Freezer freezer = Child(parent, "freezer").AddComponent<Freezer>();
        // The door's 3x4 box sits at the freezer's origin. In the level the test expects it at (0,
        // 3, 0) (open) first, and back at the origin 0.6 s after a tap.
        freezer.m_door = Sprite(freezer.transform, "door", Vector3.zero, new Vector2(3, 4), typeof(SpriteTouch));
        freezer.m_door.GetComponent<SpriteTouch>().onTouch.AddListener(freezer.OnDoorMoveEnd);
        // The switch at (2, -3) is what the tests tap to start and stop freezing. Its SpriteTouch
        // is expected enabled only while the door is shut.
        freezer.m_switch = Sprite(freezer.transform, "switch", new Vector3(2, -3, 0), Vector2.one, typeof(SpriteTouch));
        freezer.m_switch.GetComponent<SpriteTouch>().onTouch.AddListener(freezer.OnSwitchClick);
        freezer.m_glass = Child(freezer.transform, "glass", typeof(SpriteRenderer));
        freezer.m_glass2 = Child(freezer.transform, "glass2", typeof(SpriteRenderer));
        // The tests read the alpha of these three renderers: badIce is expected fully opaque once
        // ice spoils, and glass and glass2 transparent after a reset.
        freezer.m_badIce = Child(freezer.transform, "badIce", typeof(SpriteRenderer));
        return freezer;
    }

    static GameObject MakeCup(Transform parent, Vector3 position)
    {
        // The cup shared by steps 9 to 12 has a 2x3 box. Its "mask" child is where the Step2 and
        // Step9 tests find the juice layers.
        GameObject cup = Sprite(parent, "Cup", position, new Vector2(2, 3), typeof(PourLogic));
        Child(cup.transform, "cup", typeof(SpriteRenderer), typeof(DynamicAsset));
        Child(cup.transform, "mask");
        return cup;
    }

    Step9 MakeStep9()
    {
        Step9 step = Step<Step9>("Step9");
        // Cup 1 and shape 2 decide the pictures; with shape 2, the test expects mould food
        // "Lv5/Lv5_Step6/ice2_4.png".
        step.selectCup = 1;
        step.selectShape = 2;
        step.m_cup = MakeCup(step.transform, new Vector3(0, -2.5f, 0));
        // The model is built at the origin, but the test expects it at (0, 3.5, 0) after a second.
        // Its 1.5 box is half-width 0.75, which the drop in the Step9 test relies on.
        step.m_iceModel = Sprite(step.transform, "model", Vector3.zero, new Vector2(1.5f, 1.5f), typeof(Container), typeof(CollisionSpriteTool), typeof(MySpriteDrag), typeof(MyPourTool));
        return step;
    }

    Step10 MakeStep10()
    {
        Step10 step = Step<Step10>("Step10");
        Transform t = step.transform;
        step.selectShape = 2;
        step.Cup = MakeCup(t, new Vector3(0, -1, 0));
        // A 4x1.5 area centred at (0, 3) above the cup. The Step10 test taps inside it at (0, 3).
        step.area = Sprite(t, "area", new Vector3(0, 3, 0), new Vector2(4, 1.5f));
        step.deco = Child(t, "deco");
        ScrollRectExtends scroll = Scroll(t, "sprincleScroll");
        RewardManager lockGate = scroll.gameObject.AddComponent<RewardManager>();
        lockGate.m_lockedItems.Add("2");
        // The gate locks topping "2" and is marked as a decoration gate; the test expects a tap on
        // it to leave the tick hidden and add nothing.
        lockGate.m_isDecoration = true;
        step.sprincleScroll = scroll.gameObject;
        Tappable(scroll.content, "1", step.SelectSprincle);
        Tappable(scroll.content, "2", step.SelectSprincle);
        return step;
    }

    Step11 MakeStep11()
    {
        Step11 step = Step<Step11>("Step11");
        step.Cup = MakeCup(step.transform, new Vector3(0, -2, 0));
        // The cap starts at (1.5, 3) and is draggable. The Step11 test expects the drag switched
        // off as soon as the cap is dropped over the cup.
        step.Cap = Sprite(step.transform, "Cap", new Vector3(1.5f, 3, 0), new Vector2(1.5f, 0.5f), typeof(MySpriteDrag));
        step.particleObj = Child(step.transform, "particle", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        return step;
    }

    Step12 MakeStep12()
    {
        Step12 step = Step<Step12>("Step12");
        step.Cup = MakeCup(step.transform, new Vector3(0, -2, 0));
        step.Straws = Child(step.transform, "Straws");
        step.Straws.transform.position = new Vector3(0, 3, 0);
        Sprite(step.Straws.transform, "1", new Vector3(-1, 3, 0), new Vector2(0.5f, 1.5f), typeof(MySpriteDrag));
        Sprite(step.Straws.transform, "2", new Vector3(1, 3, 0), new Vector2(0.5f, 1.5f), typeof(MySpriteDrag));
        step.StrawPos = Child(step.transform, "StrawPos");
        // A dropped straw is expected to end at this world point, (0.5, -1, 0). A straw that is
        // sent back returns to where it started, e.g. (-1, 3, 0) for "1".
        step.StrawPos.transform.position = new Vector3(0.5f, -1, 0);
        return step;
    }

    // The cup with its straw; the stars and the rainbow wait hidden; rewards fly to the box.
    Step13 MakeStep13()
    {
        Step13 step = Step<Step13>("Step13");
        Transform t = step.transform;
        step.AllFood = Child(t, "AllFood");
        step.Cup = Sprite(t, "Cup", new Vector3(0, -1, 0), new Vector2(2, 3));
        Child(step.Cup.transform, "cup", typeof(SpriteRenderer), typeof(DynamicAsset));
        // "Physic" is expected inactive after the first frame of Step13.
        Child(step.Cup.transform, "Physic");
        Sprite(step.Cup.transform, "straw", new Vector3(0.5f, 1, 0), new Vector2(0.3f, 1.5f), typeof(DynamicAsset));
        step.ShiningStar = Child(t, "stars");
        Child(step.ShiningStar.transform, "star", typeof(SpriteRenderer));
        step.ShiningStar.SetActive(false);
        step.Rainbow = Child(t, "Rainbow");
        // Seven pieces under "Rainbow", all hidden with it until drinking shows them.
        for (int i = 1; i <= 7; i++)
        {
            Child(step.Rainbow.transform, i.ToString(), typeof(SpriteRenderer));
        }
        step.Rainbow.SetActive(false);
        step.Box = Child(t, "Box");
        // Rewards are expected to end at this world point, (2, 4, 0), inactive, after the cup is
        // released.
        step.Box.transform.position = new Vector3(2, 4, 0);
        return step;
    }

    List<GameObject> Rewards(Step13 step)
    {
        List<GameObject> rewards = new List<GameObject>();
        // Rewards are spawned as direct children of the step, named starting with "Gem" or "Gold";
        // nested objects are not searched.
        foreach (Transform child in step.transform)
        {
            if (child.name.StartsWith("Gem") || child.name.StartsWith("Gold"))
            {
                rewards.Add(child.gameObject);
            }
        }
        return rewards;
    }

    [Fact]
    public void TheLevelStartsWithTheIngredientsCirclingInThenStartGoesToTheCups()
    {
        Step0 step0 = null;
        Step1 step1 = null;
        List<GameObject> ingredients = new List<GameObject>();
        MakeLevel(() =>
        {
            step0 = MakeStep0(ingredients);
            step1 = Step<Step1>("Step1");
        });
        Assert.True(step0.gameObject.activeSelf);
        Assert.False(step1.gameObject.activeSelf);
        Assert.True(Button("Btn_Home").activeSelf);
        Assert.True(Button("Btn_Menu").activeSelf);

        Seconds(3f);
        Assert.False(Button("Btn_Play").activeSelf);
        // After three seconds the two ingredients are expected 4.6 units apart, to two decimal
        // places.
        Assert.Equal(4.6f, Vector3.Distance(ingredients[0].transform.position, ingredients[1].transform.position), 2);
        Seconds(0.6f);
        // Play is hidden at 3 s and shown by 3.6 s.
        Assert.True(Button("Btn_Play").activeSelf);

        TapUI(Button("Btn_Play"));
        // The tap is expected to start a particle system named "Start(Clone)" under the Play
        // button.
        Assert.True(Button("Btn_Play").transform.Find("Start(Clone)").GetComponent<Particle2DSystem>().isPlaying);
        Seconds(1f);
        Assert.False(Button("Btn_Play").activeSelf);
        Assert.False(step0.gameObject.activeSelf);
        // One second after Play, the button hides and the level has moved from Step0 to Step1.
        Assert.True(step1.gameObject.activeSelf);
    }

    [Fact]
    public void AFreeCupJumpsOntoTheBeltItsNumberGoesToTheLaterStepsAndNextGoesToTheMachines()
    {
        Step1 step1 = null;
        Step2 step2 = null;
        Step9 step9 = null;
        Step13 step13 = null;
        MakeLevel(() =>
        {
            step1 = MakeStep1();
            step2 = MakeStep2();
            step9 = Step<Step9>("Step9");
            Step<Step10>("Step10");
            Step<Step11>("Step11");
            Step<Step12>("Step12");
            step13 = Step<Step13>("Step13");
        });
        Transform cups = step1.CupScroll.GetComponent<ScrollRectExtends>().content;
        float contentX = cups.position.x;
        Seconds(1f);
        // The cup list's content must move more than half a unit left in its first second.
        Assert.True(cups.position.x < contentX - 0.5f);

        TapUI(cups.Find("2").gameObject);
        Assert.False(cups.Find("2/ok").gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("Canvas/MiniShopLayer(Clone)"));
        Assert.False(Button("Btn_Next").activeSelf);

        TapUI(cups.Find("1").gameObject);
        Assert.True(cups.Find("1/ok").gameObject.activeSelf);
        Assert.Equal("Lv5/Lv5_Step1/cup1.png", Picture(step1.Cup.transform.Find("Cup").gameObject));
        Assert.True(Button("Btn_Next").activeSelf);
        // The chosen cup number is not passed on at the tap; step2 still holds 0 here.
        Assert.Equal(0, step2.selectCup);
        Seconds(1f);
        AssertNear(new Vector3(0, -1, 0), step1.Cup.transform.position);
        // One second later, steps 2, 9 and 13 all hold cup 1 and the cup has settled at (0, -1,
        // 0).
        Assert.Equal(new[] { 1, 1, 1 }, new[] { step2.selectCup, step9.selectCup, step13.selectCup });

        TapUI(Button("Btn_Next"));
        Assert.False(step1.gameObject.activeSelf);
        Assert.True(step2.gameObject.activeSelf);
        Seconds(1f);
        Assert.False(step1.CupScroll.activeSelf);
        // The cup picture chosen in Step1 carries over to Step2's own "cup" child.
        Assert.Equal("Lv5/Lv5_Step1/cup1.png", Picture(step2.Cup.transform.Find("cup").gameObject));
    }

    [Fact]
    public void HoldingTheMachineOverTheCupFillsItLayerByLayerAndNextTakesTheLayersOn()
    {
        Step2 step2 = null;
        Step6 step6 = null;
        Step9 step9 = null;
        Step13 step13 = null;
        MakeLevel(() =>
        {
            step2 = MakeStep2();
            step6 = Step<Step6>("Step6");
            step9 = Step<Step9>("Step9");
            Step<Step10>("Step10");
            Step<Step11>("Step11");
            Step<Step12>("Step12");
            step13 = Step<Step13>("Step13");
        });
        Seconds(1f);
        GameObject machine = Machine(step2, 1);
        Assert.False(machine.transform.Find("shadow").gameObject.activeSelf);
        Assert.True(Machine(step2, 2).transform.Find("add_btn").gameObject.activeSelf);
        // Machine 2 is locked at start: its add button shows and its press collider is off.
        Assert.False(Machine(step2, 2).transform.Find("press_btn").GetComponent<BoxCollider2D>().enabled);

        // The press and release handlers are called directly with the machine instead of touching
        // press_btn.
        step2.OnPressButton(machine);
        Seconds(2f);
        Transform layer = step2.Cup.transform.Find("mask/juice(Clone)");
        Assert.Equal("Lv5/Lv5_Step2/CupJuice/1.png", Picture(layer.gameObject));
        // While pouring, a layer with picture "CupJuice/1.png" grows under the cup mask and a drop
        // named "juicedrop(Clone)" shows frames starting "flow1_".
        Assert.StartsWith("Lv5/Lv5_Step2/flow1_", Picture(GameObject.Find("juicedrop(Clone)")));
        step2.OnUpButton(machine);
        Seconds(1f);
        float height = layer.localPosition.y;
        // One second after release, the layer rests at local y between -1.7 and -1.5, the drop is
        // gone and Next is still hidden.
        Assert.InRange(height, -1.7f, -1.5f);
        Assert.Null(GameObject.Find("juicedrop(Clone)"));
        Assert.False(Button("Btn_Next").activeSelf);

        step2.OnPressButton(machine);
        Seconds(3f);
        // Pressing again: after three seconds, the mask holds exactly one child.
        Assert.Equal(1, step2.Cup.transform.Find("mask").childCount);
        Seconds(2f);
        // Two seconds later, the mask's child is "lastOne" with picture "Lv5/Lv5_Step2/1.png" and
        // Next shows while the machine is still held.
        Assert.Equal("Lv5/Lv5_Step2/1.png", Picture(step2.Cup.transform.Find("mask/lastOne").gameObject));
        Assert.True(Button("Btn_Next").activeSelf);
        step2.OnUpButton(machine);

        TapUI(Button("Btn_Next"));
        Assert.True(step6.gameObject.activeSelf);
        // Step9 and Step13 must hold the same list instance, so a change made through one is seen
        // by the other.
        Assert.Same(step9.JuiceInfoList, step13.JuiceInfoList);
        Assert.Equal(1, Assert.Single(step9.JuiceInfoList).JuiceId);
        // One layer of juice 1, recorded at a height of at least 0.1.
        Assert.True(step9.JuiceInfoList[0].Postion.y >= 0.1f);
    }

    [Fact]
    public void HeldOverTheThrownFruitThePointerCutsItFiveCutsFillTheBarAndNextLeavesAFreshCopy()
    {
        Step3 step3 = null;
        MakeLevel(() =>
        {
            step3 = MakeStep3();
            step3.selectMold = 4;
            // A RelayStep under the name "Step4", with nextStep 5, is what Next is expected to
            // activate here.
            Step<RelayStep>("Step4").nextStep = 5;
        });
        Progress bar = step3.FruitProgress.GetComponent<Progress>();
        Seconds(1f);
        Assert.True(step3.FruitProgress.activeSelf);
        // Two Step3 children are expected at start: the running step and its fresh inactive copy.
        Assert.Equal(2, StepCount("Step3"));
        CutFruits fruit = step3.GetComponentInChildren<CutFruits>();
        // Mold 4 gives the thrown fruit the picture "Lv5/Lv5_Step3/4.png".
        Assert.Equal("Lv5/Lv5_Step3/4.png", Picture(fruit.gameObject));
        Assert.True(fruit.transform.position.y > -5.75f);

        Input.SetMouseButton(0, true);
        // The mouse stays down while the pointer follows whichever fruit is current. The frame cap
        // of 900 stops the loop if cuts never reach 5, and the count check below then fails.
        for (int i = 0; i < 900 && step3.CutFruitCount < 5; i++)
        {
            fruit = step3.GetComponentInChildren<CutFruits>();
            // Between throws there may be no fruit, so the pointer stays where it was.
            if (fruit != null)
            {
                Input.SetMousePosition(ScreenAt(fruit.transform.position));
            }
            Frames(1);
        }
        Release();
        Assert.Equal(5, step3.CutFruitCount);
        Assert.Equal("Lv5/Lv5_Step3/4_1.png", Picture(GameObject.Find("fruit_cut1(Clone)")));
        Assert.True(bar.transform.Find("5").gameObject.activeSelf);
        // Five cuts fill the bar: x = -200 + 4 × 100 = 200.
        Assert.Equal(200f, BarX(bar), 3);
        Assert.True(step3.particleObj.isPlaying);
        Assert.True(Button("Btn_Next").activeSelf);
        Seconds(1f);
        Assert.Null(step3.GetComponentInChildren<CutFruits>());

        TapUI(Button("Btn_Next"));
        Assert.True(m_level.Find("Step4").gameObject.activeSelf);
        // Unity overloads bool for destroyed objects, so false means Next destroyed the played
        // step even though the C# reference still exists.
        Assert.False(step3);
        Assert.False(step3.FruitProgress.activeSelf);
        // The shared bar is hidden and its fifth mark cleared, so the copy starts from an empty
        // bar.
        Assert.False(bar.transform.Find("5").gameObject.activeSelf);
        Step3 copy = m_level.Find("Step3").GetComponent<Step3>();
        Assert.False(copy.gameObject.activeSelf);
        // The copy left behind is inactive with a cut count of 0.
        Assert.Equal(0, copy.CutFruitCount);
    }

    [Fact]
    public void TheFruitBowlAndTheCoconutDraggedOntoTheCupPourInAndNextGoesToBlending()
    {
        Step4 step4 = null;
        MakeLevel(() =>
        {
            step4 = MakeStep4();
            step4.selectFruit = 2;
            Step<RelayStep>("Step5");
        });
        Seconds(1f);
        Assert.Equal(2, StepCount("Step4"));
        Container bowl = step4.m_bowl.GetComponent<Container>();
        // At start, the fruit pieces are under the bowl's foodRoot: 12 pieces with pictures from
        // fruit 2 ("Lv5/Lv5_Step3/2_").
        Assert.Same(bowl.foodRoot.transform, step4.m_bowlFruit.transform.parent);
        Assert.Equal(12, step4.m_bowlFruit.transform.childCount);
        Assert.StartsWith("Lv5/Lv5_Step3/2_", Picture(step4.m_bowlFruit.transform.GetChild(0).gameObject));

        Drag(new Vector3(-1.5f, 2, 0), new Vector3(0, -2, 0));
        Seconds(2f);
        Assert.Same(step4.m_cup.transform, step4.m_bowlFruit.transform.parent);
        // Two seconds after the bowl is dragged onto the blender, the fruit is under the blender
        // and the static pour flag is set.
        Assert.True(MyPourTool.isPouring);
        Drag(new Vector3(1.5f, 2, 0), new Vector3(0, -2.5f, 0));
        Seconds(1f);
        // The coconut dragged in while the bowl is still pouring is expected back at its start.
        AssertNear(new Vector3(1.5f, 2, 0), step4.Coconut.transform.position);
        Seconds(2f);
        Assert.False(step4.m_bowlFruit.GetComponent<PolygonCollider2D>().enabled);
        // After the bowl finishes, the fruit's collider is off and Next stays hidden until the
        // coconut is poured.
        Assert.False(Button("Btn_Next").activeSelf);

        Drag(new Vector3(1.5f, 2, 0), new Vector3(0, -2.5f, 0));
        Seconds(3f);
        Container cup = step4.m_cup.GetComponent<Container>();
        // Once the coconut has poured, the blender holds a single food object with the picture
        // "Lv5/Lv5_Step4/coconut.png".
        Assert.Equal("Lv5/Lv5_Step4/coconut.png", Picture(Assert.Single(cup.GetFood())));
        Assert.False(Button("Btn_Next").activeSelf);
        Seconds(2f);
        // Next shows between three and five seconds after the coconut drag.
        Assert.True(Button("Btn_Next").activeSelf);

        TapUI(Button("Btn_Next"));
        Assert.True(m_level.Find("Step5").gameObject.activeSelf);
        Assert.False(step4);
        // The played Step4 is destroyed, and its copy stays inactive.
        Assert.False(m_level.Find("Step4").gameObject.activeSelf);
    }

    [Fact]
    public void TheFreeBlenderIsFilledWithFruitItsSwitchRunsItWithTheBarToTheEndAndNextGoesToPouring()
    {
        Step5 step5 = null;
        MakeLevel(() =>
        {
            step5 = MakeStep5();
            step5.selectFruit = 3;
            Step<RelayStep>("Step55");
        });
        Seconds(1f);
        Assert.True(step5.m_ChooseBlender.activeSelf);
        Transform frame = step5.m_ChooseBlender.transform.Find("Frame");

        TapUI(frame.Find("Item1").gameObject);
        Assert.Equal(0, step5.m_blenderNode.transform.childCount);
        TapUI(frame.Find("Item0").gameObject);
        Blender blender = step5.m_blenderNode.GetComponentInChildren<Blender>();
        // Choosing Item0 instantiates the prefab under blenderNode, keeping Unity's "(Clone)"
        // suffix.
        Assert.Equal("Blender0(Clone)", blender.name);
        Container cup = blender.m_cup.GetComponent<Container>();
        // Fruit 3 fills the blender cup with 25 pieces, and the cup pours with a fade.
        Assert.Equal(25, cup.foodRoot.transform.childCount);
        Seconds(1f);
        Assert.False(step5.m_ChooseBlender.activeSelf);
        Assert.Equal(Container.PourAnimationType.Fade, cup.m_pourAnimationType);

        Tap(blender.m_switch.transform.position);
        Progress bar = step5.m_progress.GetComponent<Progress>();
        Assert.Equal(Progress.ProgressType.Normal, bar.m_type);
        Seconds(5.2f);
        Assert.Equal("Lv5/Lv5_Step5/crushed_fruit3.png", Picture(Assert.Single(cup.GetFood())));
        // At 5.2 s the bar lies between -75 and -55, i.e. 31.25%–36.25% (x = -200 + 4 × percent),
        // while the food shows "crushed_fruit3.png".
        Assert.InRange(BarX(bar), -75f, -55f);
        Seconds(5f);
        Assert.Equal("Lv5/Lv5_Step5/3.png", Picture(Assert.Single(cup.GetFood())));
        Assert.False(Button("Btn_Next").activeSelf);
        Seconds(5f);
        // About 15 s after the switch, the food is "3.png", the bar is full at 200, Next shows and
        // the coconut has faded out.
        Assert.Equal(200f, BarX(bar), 3);
        Assert.True(Button("Btn_Next").activeSelf);
        Assert.True(blender.m_Coconut.GetComponent<SpriteRenderer>().color.a < 0.01f);

        TapUI(Button("Btn_Next"));
        Assert.True(m_level.Find("Step55").gameObject.activeSelf);
        Assert.False(step5);
        Step5 copy = m_level.Find("Step5").GetComponent<Step5>();
        Assert.False(copy.gameObject.activeSelf);
        // The copy left behind has an empty blenderNode, so the next visit chooses a blender
        // again.
        Assert.Equal(0, copy.m_blenderNode.transform.childCount);
    }

    [Fact]
    public void TheBlendPouredIntoTheMachineUnlocksItAndNextGoesBackToTheMachinesScrolledToIt()
    {
        Step2 step2 = null;
        Step55 step55 = null;
        MakeLevel(() =>
        {
            step55 = MakeStep55();
            step55.selectFruit = 2;
            step2 = MakeStep2();
        });
        // The add button's loop has come round to this step.
        step2.gameObject.SetActive(false);
        step55.gameObject.SetActive(true);
        Seconds(1f);
        // Two Step55 children are expected: the running step and its copy.
        Assert.Equal(2, StepCount("Step55"));
        Assert.Equal("Lv5/Lv5_Step2/cup2.png", Picture(step55.Machine.transform.Find("front").gameObject));
        // The jug's food mask is expected at (-2, -1.75) after one second.
        Assert.Equal(new Vector2(-2, -1.75f), step55.Blender.transform.Find("foodmask").GetComponent<SpriteMask>().maskSize.position);
        Assert.Equal("Lv5/Lv5_Step5/2.png", step55.Blender.GetComponent<Container>().m_foodTextureArr[0]);

        Drag(new Vector3(1, 2, 0), new Vector3(0, -2.5f, 0));
        Seconds(3f);
        Assert.Equal("Lv5/Lv5_Step2/juice2.png", Picture(Assert.Single(step55.Machine.GetComponent<Container>().GetFood())));
        // The pour puts juice 2 in the machine both as a food object and as an entry in the
        // machine's texture list.
        Assert.Contains("Lv5/Lv5_Step2/juice2.png", step55.Machine.GetComponent<Container>().m_foodTextureArr);
        Assert.False(Button("Btn_Next").activeSelf);
        Seconds(2f);
        // Next shows between three and five seconds after the drag.
        Assert.True(Button("Btn_Next").activeSelf);

        TapUI(Button("Btn_Next"));
        Assert.False(step55);
        Assert.True(step2.gameObject.activeSelf);
        Seconds(1f);
        Assert.True(step2.MachineMask.activeSelf);
        Seconds(3f);
        Transform machine = Machine(step2, 2).transform;
        // Four seconds after MachineMask shows, machine 2, which sits 3 to the left in the
        // content, is expected within 0.06 of x = 0.
        Assert.InRange(machine.position.x, -0.06f, 0.06f);
        Assert.False(step2.MachineMask.activeSelf);
        Assert.False(machine.Find("add_btn").gameObject.activeSelf);
        Assert.True(machine.Find("press_btn").GetComponent<BoxCollider2D>().enabled);
        // The machine ends unlocked: add button hidden, press collider on and the step's particles
        // playing.
        Assert.True(step2.particleObj.isPlaying);
    }

    [Fact]
    public void AFreeMouldIsChosenForTheLaterStepsAndNextGoesToTheWater()
    {
        Step6 step6 = null;
        Step7 step7 = null;
        Step13 step13 = null;
        MakeLevel(() =>
        {
            step6 = MakeStep6();
            step7 = MakeStep7();
            Step<Step8>("Step8");
            Step<Step9>("Step9");
            Step<Step10>("Step10");
            Step<Step11>("Step11");
            Step<Step12>("Step12");
            step13 = Step<Step13>("Step13");
        });
        Seconds(1f);
        Transform moulds = step6.IceShapeScroll.GetComponent<ScrollRectExtends>().content;

        TapUI(moulds.Find("2").gameObject);
        Assert.False(moulds.Find("2/ok").gameObject.activeSelf);
        // Tapping the locked mould "2" shows no tick and no Next.
        Assert.False(Button("Btn_Next").activeSelf);
        TapUI(moulds.Find("3").gameObject);
        Assert.True(moulds.Find("3/ok").gameObject.activeSelf);
        // Mould 3 goes both to Step7 and to Step13.
        Assert.Equal(new[] { 3, 3 }, new[] { step7.selectShape, step13.selectShape });
        Assert.True(Button("Btn_Next").activeSelf);

        TapUI(Button("Btn_Next"));
        Assert.True(step7.gameObject.activeSelf);
        Frames(1);
        // Step7 needs one frame after being activated before its mould shows "mode3.png".
        Assert.Equal("Lv5/Lv5_Step6/mode3.png", Picture(step7.Shape));
        Seconds(1f);
        // One second after Next, the Step6 scroll is hidden.
        Assert.False(step6.IceShapeScroll.activeSelf);
    }

    [Fact]
    public void TheKettleDraggedOntoTheMouldFourTimesPoursFourWaterLayersAndNextGoesToTheFreezer()
    {
        Step7 step7 = null;
        MakeLevel(() =>
        {
            step7 = MakeStep7();
            step7.selectShape = 3;
            Step<RelayStep>("Step8");
        });
        Seconds(1f);
        Container mould = step7.Shape.GetComponent<Container>();
        for (int pour = 1; pour <= 4; pour++)
        {
            Assert.False(Button("Btn_Next").activeSelf);
            Drag(new Vector3(1.5f, 2.5f, 0), new Vector3(0, -2, 0));
            Seconds(5f);
            // Each pour adds the next water layer of shape 3, from "water3_1" to "water3_4", both
            // as a food object and as a texture entry, in the same order.
            Assert.Equal("Lv5/Lv5_Step6/water3_" + pour + ".png", Picture(mould.GetFood()[pour - 1]));
            Assert.Equal("Lv5/Lv5_Step6/water3_" + pour + ".png", mould.m_foodTextureArr[pour - 1]);
        }
        Assert.Equal(4, mould.GetFood().Count);
        Assert.True(Button("Btn_Next").activeSelf);
        Seconds(1f);
        // One second after the fourth pour, the kettle is hidden.
        Assert.False(step7.Bottle.activeSelf);

        TapUI(Button("Btn_Next"));
        Assert.True(m_level.Find("Step8").gameObject.activeSelf);
    }

    [Fact]
    public void TheFreezerSpoilsIceLeftTooLongThenFreezesAgainAndStoppedInTimeGoesOnToTheCup()
    {
        Step8 step8 = null;
        MakeLevel(() =>
        {
            step8 = MakeStep8();
            Step<RelayStep>("Step9");
        });
        Freezer freezer = step8.m_freezer.GetComponent<Freezer>();
        Container mould = step8.m_model.GetComponent<Container>();
        Progress bar = step8.m_progress.GetComponent<Progress>();
        Seconds(1f);
        Assert.Equal("Lv5/Lv5_Step6/water2_4.png", Picture(mould.GetFood()[3]));
        // Round 0 lets the ice spoil and checks the freezer is back to its start state. Round 1
        // repeats the same opening and falls through to stopping the freezer in time.
        for (int round = 0; round < 2; round++)
        {
            AssertNear(new Vector3(0, 3, 0), freezer.m_door.transform.position);
            Assert.False(freezer.m_switch.GetComponent<SpriteTouch>().enabled);
            // Tapping the open door at (0, 3) closes it. The switch's SpriteTouch is enabled only
            // once the door is at the origin.
            Tap(new Vector3(0, 3, 0));
            Seconds(0.6f);
            AssertNear(Vector3.zero, freezer.m_door.transform.position);
            Assert.True(freezer.m_switch.GetComponent<SpriteTouch>().enabled);

            Tap(new Vector3(2, -3, 0));
            Assert.True(step8.m_progress.activeSelf);
            // Starting the freezer shows the bar and turns the mould's first layer into
            // "ice2_1.png".
            Assert.Equal("Lv5/Lv5_Step6/ice2_1.png", Picture(mould.GetFood()[0]));
            Seconds(7.1f);
            // At 7.1 s the bar is at 80–85 (70%–71.25%), and the switch can still be used.
            Assert.InRange(BarX(bar), 80f, 85f);
            Assert.True(freezer.m_switch.GetComponent<SpriteTouch>().enabled);
            if (round == 0)
            {
                Seconds(4f);
                // At 11.1 s the switch is off. By 17.1 s the bar is hidden and back at -200, and
                // the first layer is "water2_1.png" again.
                Assert.False(freezer.m_switch.GetComponent<SpriteTouch>().enabled);
                Seconds(6f);
                Assert.False(step8.m_progress.activeSelf);
                Assert.True(step8.m_freezer.activeSelf);
                Assert.Equal("Lv5/Lv5_Step6/water2_1.png", Picture(mould.GetFood()[0]));
                Assert.Equal(-200f, BarX(bar), 3);
            }
        }
        Tap(new Vector3(2, -3, 0));
        float stoppedAt = BarX(bar);
        Seconds(0.4f);
        // A tap on the switch in time stops the bar, whose x holds for the next 0.4 s.
        Assert.Equal(stoppedAt, BarX(bar), 3);
        Seconds(2.6f);
        Assert.True(Button("Btn_Next").activeSelf);
        Assert.True(step8.particleObj.isPlaying);
        // About three seconds later, Next shows, the particles play and the freezer is hidden.
        Assert.False(step8.m_freezer.activeSelf);

        TapUI(Button("Btn_Next"));
        Assert.True(m_level.Find("Step9").gameObject.activeSelf);
    }

    [Fact]
    public void TheFrozenMouldTouchingTheCupDropsFourIceCubesInAndNextGoesToTheToppings()
    {
        Step9 step9 = null;
        MakeLevel(() =>
        {
            step9 = MakeStep9();
            step9.JuiceInfoList = new List<JuiceInfo> { new JuiceInfo { JuiceId = 2, Postion = new Vector3(0, -1, 0), SortingOrder = 49 }, new JuiceInfo { JuiceId = 3, Postion = new Vector3(0, 0.2f, 0), SortingOrder = 48 } };
            Step<RelayStep>("Step10");
        });
        Seconds(1f);
        Transform layers = step9.m_cup.transform.Find("mask");
        // The first layer is expected to use a "CupJuice/" picture and the second a plain one:
        // "Lv5/Lv5_Step2/CupJuice/2.png" and "Lv5/Lv5_Step2/3.png".
        Assert.Equal("Lv5/Lv5_Step2/CupJuice/2.png", Picture(layers.GetChild(0).gameObject));
        Assert.Equal("Lv5/Lv5_Step2/3.png", Picture(layers.GetChild(1).gameObject));
        Assert.Equal("Lv5/Lv5_Step6/ice2_4.png", Picture(step9.m_iceModel.GetComponent<Container>().GetFood()[3]));
        AssertNear(new Vector3(0, 3.5f, 0), step9.m_iceModel.transform.position);

        // Dropped with its middle beside the cup, the mould touches it by its edge.
        Drag(new Vector3(0, 3.5f, 0), new Vector3(1.2f, -1, 0));
        Seconds(2f);
        List<GameObject> cubes = new List<GameObject>();
        foreach (Transform child in step9.m_cup.transform)
        {
            if (child.name == "ice(Clone)")
            {
                cubes.Add(child.gameObject);
            }
        }
        // Four cubes named "ice(Clone)" land as direct children of the cup. The third shows
        // "ice2_3.png", and the mould is left empty.
        Assert.Equal(4, cubes.Count);
        Assert.Equal("Lv5/Lv5_Step6/ice2_3.png", Picture(cubes[2]));
        Assert.Empty(step9.m_iceModel.GetComponent<Container>().GetFood());
        Seconds(3f);
        Assert.True(Button("Btn_Next").activeSelf);

        TapUI(Button("Btn_Next"));
        Assert.True(m_level.Find("Step10").gameObject.activeSelf);
    }

    [Fact]
    public void AChosenToppingIsSprinkledWhereTheCupIsTappedResetClearsItAndNextGoesToTheLid()
    {
        Step10 step10 = null;
        MakeLevel(() =>
        {
            step10 = MakeStep10();
            Step<RelayStep>("Step11");
        });
        Seconds(1f);
        // After one second, four Rigidbody2D components are found under the cup.
        Assert.Equal(4, step10.Cup.GetComponentsInChildren<Rigidbody2D>().Length);
        Transform toppings = step10.sprincleScroll.GetComponent<ScrollRectExtends>().content;
        TapUI(toppings.Find("2").gameObject);
        Assert.False(toppings.Find("2/ok").gameObject.activeSelf);
        Tap(new Vector3(0, -1, 0));
        // With the locked topping tapped, a tap on the cup adds nothing.
        Assert.Equal(0, step10.deco.transform.childCount);

        TapUI(toppings.Find("1").gameObject);
        Assert.True(Button("Btn_Next").activeSelf);
        Assert.True(Button("Btn_Reset").activeSelf);
        Tap(new Vector3(0, -1, 0));
        // With topping "1" chosen, one tap on the cup adds three pieces with the picture
        // "Lv5/Lv5_Step10/1.png".
        Assert.Equal(3, step10.deco.transform.childCount);
        Assert.Equal("Lv5/Lv5_Step10/1.png", Picture(step10.deco.transform.GetChild(0).gameObject));
        Tap(new Vector3(0, 3, 0));
        // A tap on the area straight after the cup tap adds nothing.
        Assert.Equal(3, step10.deco.transform.childCount);
        Seconds(0.3f);
        Tap(new Vector3(0, 3, 0));
        Seconds(0.3f);
        Tap(new Vector3(2, 1.5f, 0));
        // After two taps spaced 0.3 s apart, the count is 6.
        Assert.Equal(6, step10.deco.transform.childCount);

        TapUI(Button("Btn_Reset"));
        // Reset removes every piece under deco.
        Assert.Equal(0, step10.deco.transform.childCount);
        Next();
        Assert.True(m_level.Find("Step11").gameObject.activeSelf);
        Seconds(1f);
        // A second into Step11, Reset is hidden again.
        Assert.False(Button("Btn_Reset").activeSelf);
    }

    [Fact]
    public void TheLidDraggedOverTheCupJumpsOnAndNextGoesToTheStraws()
    {
        Step11 step11 = null;
        MakeLevel(() =>
        {
            step11 = MakeStep11();
            Step<RelayStep>("Step12");
        });
        Seconds(1f);
        Drag(new Vector3(1.5f, 3, 0), new Vector3(0, -1, 0));
        // The drag is turned off the moment the cap is dropped over the cup.
        Assert.False(step11.Cap.GetComponent<MySpriteDrag>().enabled);
        Seconds(0.6f);
        // 0.6 s later, the cap rests at the origin, the particles play and Next shows.
        AssertNear(Vector3.zero, step11.Cap.transform.position);
        Assert.True(step11.particleObj.isPlaying);
        Assert.True(Button("Btn_Next").activeSelf);

        TapUI(Button("Btn_Next"));
        Assert.True(m_level.Find("Step12").gameObject.activeSelf);
    }

    [Fact]
    public void AStrawDroppedOnTheCupGoesInAnotherSendsItBackAndNextGoesToDrinking()
    {
        Step12 step12 = null;
        Step13 step13 = null;
        MakeLevel(() =>
        {
            step12 = MakeStep12();
            step13 = MakeStep13();
        });
        Seconds(1f);
        Transform first = step12.Straws.transform.Find("1");
        Transform second = step12.Straws.transform.Find("2");
        Drag(first.position, new Vector3(0, -2, 0));
        Seconds(1f);
        AssertNear(new Vector3(0.5f, -1, 0), first.position);
        // The straw dropped on the cup moves to StrawPos, and its number reaches Step13 at once.
        Assert.Equal(1, step13.selectStraw);
        Assert.True(Button("Btn_Next").activeSelf);

        Drag(second.position, new Vector3(0, -2, 0));
        Seconds(1f);
        AssertNear(new Vector3(0.5f, -1, 0), second.position);
        AssertNear(new Vector3(-1, 3, 0), first.position);
        // A second straw takes the place. The first goes back to (-1, 3, 0), can be dragged again,
        // and Step13 now holds 2.
        Assert.True(first.GetComponent<MySpriteDrag>().enabled);
        Assert.Equal(2, step13.selectStraw);

        Next();
        Assert.True(step13.gameObject.activeSelf);
        Frames(1);
        // Step13 needs one frame after activation before its straw shows "Lv5/Lv5_Step12/2.png".
        Assert.Equal("Lv5/Lv5_Step12/2.png", Picture(step13.Cup.transform.Find("straw").gameObject));
    }

    [Fact]
    public void HoldingTheCupDrinksItWithStarsARainbowAndRewardsEatAgainRefillsAndNextGoesToTheMap()
    {
        Step13 step13 = null;
        MakeLevel(() =>
        {
            step13 = MakeStep13();
            step13.selectShape = 2;
        });
        Frames(1);
        // After one frame, AllFood has four children, Physic is hidden and Eat shows.
        Assert.Equal(4, step13.AllFood.transform.childCount);
        Assert.False(step13.Cup.transform.Find("Physic").gameObject.activeSelf);
        Assert.True(Button("Btn_Eat").activeSelf);

        Tap(new Vector3(2, 3, 0));
        // A tap at (2, 3), away from the cup, leaves AllFood at y 0.
        Assert.Equal(0f, step13.AllFood.transform.localPosition.y);
        Press(new Vector3(0, -1, 0));
        Seconds(2.5f);
        Assert.True(step13.ShiningStar.activeSelf);
        // Holding the cup: stars show by 2.5 s with no reward yet.
        Assert.Empty(Rewards(step13));
        Seconds(0.6f);
        // Exactly one reward appears by 3.1 s.
        GameObject reward = Assert.Single(Rewards(step13));
        Seconds(1.7f);
        Assert.True(step13.Rainbow.activeSelf);
        Seconds(1.3f);
        // At 4.8 s the rainbow shows. At 6.1 s there is still that same single reward, active.
        Assert.Same(reward, Assert.Single(Rewards(step13)));
        Assert.True(reward.activeSelf);
        Assert.False(Button("Btn_Next").activeSelf);
        Seconds(1f);
        Assert.True(Button("Btn_Next").activeSelf);
        Assert.True(Button("Btn_EatAgain").activeSelf);
        // At 7.1 s, Next and EatAgain show and the rainbow is hidden.
        Assert.False(step13.Rainbow.activeSelf);
        Release();
        Seconds(1f);
        Assert.False(Button("Btn_Eat").activeSelf);
        Assert.False(reward.activeSelf);
        // A second after release, the reward is inactive at the box's position and Eat is hidden.
        AssertNear(step13.Box.transform.position, reward.transform.position);

        TapUI(Button("Btn_EatAgain"));
        // EatAgain puts AllFood back at y 0.
        Assert.Equal(0f, step13.AllFood.transform.localPosition.y);
        Press(new Vector3(0, -1, 0));
        Seconds(1f);
        // A second of holding lowers AllFood below y -0.4.
        Assert.True(step13.AllFood.transform.localPosition.y < -0.4f);
        Release();
        Next();
        Seconds(4f);
        // Four seconds after Next, the active scene is "0_3_ChooseScene".
        Assert.Equal("0_3_ChooseScene", SceneManager.GetActiveScene().name);
    }

    // A reward taken to the box by a tap, while its own flight there is still to come, goes into
    // the pool once.
    [Fact]
    public void ARewardTappedAwayGoesBackIntoThePoolOnce()
    {
        Step13 step13 = null;
        MakeLevel(() =>
        {
            step13 = MakeStep13();
        });
        Press(new Vector3(0, -1, 0));
        Seconds(3.1f);
        Release();
        // Holding for 3.1 s yields exactly one reward.
        GameObject reward = Assert.Single(Rewards(step13));
        Tap(new Vector3(2, 3, 0));
        Seconds(4f);
        // The private field is read by reflection. If it is renamed, GetField returns null and
        // this line throws.
        Stack<GameObject> pool = (Stack<GameObject>)typeof(Step13).GetField("m_RewardObjPool", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(step13);
        // The stack holds that reward exactly once, not twice.
        Assert.Equal(new[] { reward }, pool.ToArray());
    }

    // Next goes out as the button bar sends it; the steps' own jobs are tested apart.
    [Fact]
    public void TheAddButtonLoopRunsThroughFreshCopiesOfItsStepsBackToTheMachinesEachTime()
    {
        Step2 step2 = null;
        MakeLevel(() =>
        {
            step2 = MakeStep2();
            MakeStep3();
            MakeStep4();
            MakeStep5();
            MakeStep55();
        });
        // Machines 2 and 3 are unlocked in turn. The second round runs on the copies left by the
        // first.
        foreach (int machine in new[] { 2, 3 })
        {
            Seconds(1f);
            TapUI(Machine(step2, machine).transform.Find("add_btn").gameObject);
            // Tapping the add button starts a particle system named "Particle(Clone)" under the
            // machine.
            Assert.True(Machine(step2, machine).transform.Find("Particle(Clone)").GetComponent<ParticleSystem>().isPlaying);
            Seconds(3f);
            // Three seconds later, Step2 is inactive and the loop's steps take over.
            Assert.False(step2.gameObject.activeSelf);
            foreach (string name in new[] { "Step3", "Step4", "Step5", "Step55" })
            {
                StepBase step = m_level.Find(name).GetComponent<StepBase>();
                Assert.True(step.gameObject.activeSelf);
                // The discard arm casts to Step55. That is valid only because the name list ends
                // with Step55 and the other three types have their own arms.
                Assert.Equal(machine, step switch { Step3 s => s.selectMold, Step4 s => s.selectFruit, Step5 s => s.selectFruit, _ => ((Step55)step).selectFruit });
                // The second time round the step is the copy: its cup, bowl and carton, once moved
                // in, stand apart.
                if (step is Step4 step4)
                {
                    Seconds(1f);
                    AssertNear(new Vector3(0, -2, 0), step4.m_cup.transform.position);
                    AssertNear(new Vector3(-1.5f, 2, 0), step4.m_bowl.transform.position);
                    // The blender, bowl and carton must be at their start positions, not where a
                    // previous visit moved them.
                    AssertNear(new Vector3(1.5f, 2, 0), step4.Coconut.transform.position);
                }
                Frames(2);
                // Two frames in, the running step has left a fresh copy beside it.
                Assert.Equal(2, StepCount(name));
                // The event is sent straight to Messenger, as the button bar sends it.
                Messenger.DispatchEvent(GameUIManager.EVENT_CLICK_NEXT_BTN);
                Frames(1);
                Assert.Equal(1, StepCount(name));
                // A frame later, the played step is gone, and the one child left under that name
                // is the inactive copy.
                Assert.False(m_level.Find(name).gameObject.activeSelf);
            }
            Assert.True(step2.gameObject.activeSelf);
            Seconds(4f);
            // Back in Step2, the machine is pourable within four seconds.
            Assert.True(Machine(step2, machine).transform.Find("press_btn").GetComponent<BoxCollider2D>().enabled);
        }
    }

    [Fact]
    public void ByItselfTheBarStepsToTheEndMarkingEachSectionAndHoldsWhereItIsStopped()
    {
        Progress bar = null;
        Engine.Build(() => bar = MakeProgress(null, "progress"));
        int finished = 0;
        bar.onProgressFinishCallback = () => finished++;
        // Running to 100% over 5 s.
        bar.UpdatePercent(100, 5f);
        Seconds(2f);
        // At 2 s, x is between -60 and -20, i.e. 35%–45%, with only the "star1" mark.
        Assert.InRange(BarX(bar), -60f, -20f);
        Assert.Equal("star1", Assert.Single(bar.m_check.GetComponentsInChildren<Image>()).name);
        Seconds(3.5f);
        Assert.Equal(200f, BarX(bar), 3);
        // By 5.5 s the bar is full with three marks under check.
        Assert.Equal(3, bar.m_check.transform.childCount);
        Seconds(1f);
        // The finish callback fires once, a second after the bar is full.
        Assert.Equal(1, finished);

        bar.Reset();
        bar.UpdatePercent(100, 5f);
        Seconds(1f);
        // After Reset, the bar is stopped one second into the same run.
        bar.StopUpdate();
        Seconds(0.1f);
        float stoppedAt = BarX(bar);
        Seconds(1f);
        Assert.Equal(stoppedAt, BarX(bar), 3);
        // The stopped x holds and lies between -140 and -100, i.e. 15%–25%.
        Assert.InRange(stoppedAt, -140f, -100f);
    }

    [Fact]
    public void OnTimeTheBarRunsToEachTargetMarkingTheOkPointWithItsOwnPicture()
    {
        Progress bar = null;
        Engine.Build(() => bar = MakeProgress(null, "progress"));
        bar.m_type = Progress.ProgressType.BadTime;
        bar.m_okPercent = 80;
        bar.m_okTexture = new Texture2D(64, 32);
        bar.m_checkTexture = new Texture2D(16, 16);
        bar.UpdatePercent(60, 1f);
        Seconds(1.1f);
        // Running to 60% over 1 s gives x = -200 + 4 × 60 = 40.
        Assert.Equal(40f, BarX(bar), 3);
        bar.UpdatePercent(100, 2f);
        Seconds(1.5f);
        Assert.Equal(0, bar.m_check.transform.childCount);
        // Running on to 100% over 2 s: at 1.5 s there is no mark yet; 0.2 s later, the "ok" mark
        // exists.
        Seconds(0.2f);
        Transform ok = bar.m_check.transform.Find("ok");
        // The ok mark takes the 64x32 size of m_okTexture, not the 16x16 of the check texture.
        Assert.Equal(new Vector2(64, 32), ok.GetComponent<RectTransform>().sizeDelta);
        Seconds(0.5f);
        Assert.Equal(200f, BarX(bar), 3);
    }

    [Fact]
    public void FollowingTheLevelTheBarMarksOnlySectionsItHitsAndFinishesOnce()
    {
        Progress bar = null;
        Engine.Build(() => bar = MakeProgress(null, "progress"));
        bar.m_type = Progress.ProgressType.Manual;
        int finished = 0;
        bar.onProgressFinishCallback = () => finished++;
        bar.UpdateManualPercent(25);
        // Manual mode moves the bar at once: 25% gives x = -100 without waiting.
        Assert.Equal(-100f, BarX(bar), 3);
        bar.UpdateManualPercent(35);
        bar.UpdateManualPercent(50);
        bar.UpdateManualPercent(80);
        // Going from 25% to 80% in three jumps leaves only "star1" and "star2" marks.
        Assert.Equal(new[] { "star1", "star2" }, System.Array.ConvertAll(bar.m_check.GetComponentsInChildren<Image>(), image => image.name));
        bar.UpdateManualPercent(100);
        bar.UpdateManualPercent(150);
        // Both 100 and 150 leave x at 200; an unclamped 150% would give 400.
        Assert.Equal(200f, BarX(bar), 3);
        // Reaching 100% twice fires the finish callback once.
        Assert.Equal(1, finished);
    }

    [Fact]
    public void TheFreezerOpensItsSwitchOnlyOnceTheDoorIsShutAndSpoilsUnlessStoppedInTime()
    {
        Freezer freezer = null;
        Engine.Build(() => freezer = MakeFreezer(null));
        freezer.m_freezeDuration = 1f;
        freezer.m_freezeOKDuration = 1f;
        freezer.m_freezeBadDuration = 1f;
        List<string> heard = new List<string>();
        freezer.onFreezeState = state => heard.Add(state.ToString());
        freezer.onDoorState = open => heard.Add(open ? "open" : "shut");
        Frames(1);
        // One frame in, the switch's collider is off while the door is open.
        Assert.False(freezer.m_switch.GetComponent<BoxCollider2D>().enabled);
        freezer.OpenDoor(true);
        freezer.OnDoorMoveEnd();
        // OnDoorMoveEnd is called twice, yet "shut" is expected only once in the heard list.
        freezer.OnDoorMoveEnd();
        Seconds(0.6f);
        AssertNear(Vector3.zero, freezer.m_door.transform.position);
        // The door ends at the origin with its touch disabled.
        Assert.False(freezer.m_door.GetComponent<SpriteTouch>().enabled);

        freezer.OnSwitchClick();
        Seconds(1.1f);
        freezer.DoFreezeBad();
        Seconds(1.5f);
        freezer.SetSwitchEnable(true);
        freezer.OnSwitchClick();
        freezer.StopFreeze();
        Seconds(1f);
        // DoFreezeBad is called after FreezeOk, but the switch stop 1.5 s later comes first, so
        // FreezeBad is never heard.
        Assert.Equal(new[] { "shut", "FreezeStart", "FreezeOk", "FreezeStop" }, heard);

        heard.Clear();
        freezer.Reset();
        freezer.OnSwitchClick();
        Seconds(1.1f);
        freezer.DoFreezeBad();
        Seconds(1.9f);
        // After Reset, no FreezeBad is heard within 1.9 s of DoFreezeBad.
        Assert.Equal(new[] { "FreezeStart", "FreezeOk" }, heard);
        Seconds(0.2f);
        // FreezeBad arrives within the next 0.2 s, and badIce becomes fully opaque.
        Assert.Equal(new[] { "FreezeStart", "FreezeOk", "FreezeBad" }, heard);
        Assert.Equal(1f, freezer.m_badIce.GetComponent<SpriteRenderer>().color.a, 3);
    }

    [Fact]
    public void AFreezerResetWhileFreezingStaysClearAndQuiet()
    {
        Freezer freezer = null;
        Engine.Build(() => freezer = MakeFreezer(null));
        freezer.m_freezeDuration = 1f;
        List<string> heard = new List<string>();
        freezer.onFreezeState = state => heard.Add(state.ToString());
        Frames(1);
        freezer.OnSwitchClick();
        Seconds(0.5f);
        freezer.Reset();
        // DoFreezeBad is called after a mid-freeze Reset, then Reset is called again.
        freezer.DoFreezeBad();
        Seconds(1f);
        freezer.Reset();
        Seconds(10f);
        // Ten seconds later, only the first FreezeStart has been heard.
        Assert.Equal(new[] { "FreezeStart" }, heard);
        Assert.Equal(0f, freezer.m_glass.GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(0f, freezer.m_glass2.GetComponent<SpriteRenderer>().color.a);
        // No looping audio source on the AudioManager instance may still be playing.
        Assert.DoesNotContain(AudioManager.Instance.GetComponents<AudioSource>(), source => source.isPlaying && source.loop);
    }

    [Fact]
    public void TheSwitchBlenderCrushesInEqualStagesOverItsTimeAndFinishesOnce()
    {
        Engine.Build(() => MakeCamera());
        // The prefab is loaded from Resources by path and instantiated without the level.
        Blender blender = ((GameObject)Object.Instantiate(Resources.Load("Prefab/Blender0"))).GetComponent<Blender>();
        Container cup = blender.m_cup.AddComponent<Container>();
        blender.m_crushNum = 3;
        blender.m_crushDuration = 3f;
        List<string> heard = new List<string>();
        blender.onCrashBeginCallback = () => heard.Add("begin");
        blender.onCrashFinishCallback = () => heard.Add("finish");
        Frames(1);
        Tap(blender.m_switch.transform.position);
        // A second tap on the switch does not begin crushing again.
        Tap(blender.m_switch.transform.position);
        Assert.Equal(new[] { "begin" }, heard);
        Seconds(1.1f);
        // At 1.1 s the food is "crushed_fruit4.png"; at 2.1 s it is "4.png".
        Assert.Equal("crushed_fruit4.png", Picture(Assert.Single(cup.GetFood())));
        Seconds(1f);
        Assert.Equal("4.png", Picture(Assert.Single(cup.GetFood())));
        Seconds(3f);
        // The finish callback fires once, by 5.1 s.
        Assert.Equal(new[] { "begin", "finish" }, heard);
    }

    [Fact]
    public void TheHandBlenderCrushesOneTickPerMoveOfADragStartedOnItsSwitchAndStopsAtTheLast()
    {
        Engine.Build(() => MakeCamera());
        Blender blender = ((GameObject)Object.Instantiate(Resources.Load("Prefab/Blender1"))).GetComponent<Blender>();
        Container cup = blender.m_cup.AddComponent<Container>();
        blender.m_crushNum = 2;
        blender.m_speed = 2;
        List<int> ticks = new List<int>();
        int finished = 0;
        blender.onCrashingCallback = tick => ticks.Add(tick);
        blender.onCrashFinishCallback = () => finished++;
        Frames(2);
        Vector3 handle = blender.m_switch.transform.position;
        // A press that starts away from the switch and then moves gives no ticks, and neither does
        // a plain tap on the switch.
        Press(handle + new Vector3(2, 0, 0));
        MoveTo(handle + new Vector3(2, 1, 0));
        Release();
        Tap(handle);
        Assert.Empty(ticks);

        Press(handle);
        // Six moves of 0.1 unit each are made from a press on the switch.
        for (int i = 1; i <= 6; i++)
        {
            MoveTo(handle + new Vector3(0.1f * i, 0, 0));
            if (i == 2)
            {
                Assert.Equal("crushed_fruit4.png", Picture(Assert.Single(cup.GetFood())));
            }
        }
        Release();
        // Ticks stop at 4 although six moves were made, and the finish callback fires once.
        Assert.Equal(new[] { 1, 2, 3, 4 }, ticks);
        Assert.Equal(1, finished);
        Assert.Equal("4.png", Picture(Assert.Single(cup.GetFood())));
        // DeltaAngle compares modulo 360, so a stored z of 340 also passes as -20.
        Assert.Equal(0f, Mathf.DeltaAngle(-20f, blender.m_switch.transform.localEulerAngles.z), 3);
        // The coconut ends with an alpha of 1/3.
        Assert.Equal(1f / 3f, blender.m_Coconut.GetComponent<SpriteRenderer>().color.a, 3);
    }

    [Fact]
    public void AHandBlenderRemovedBeforeItsLastStageNoLongerHearsTouches()
    {
        Engine.Build(() => MakeCamera());
        Blender blender = ((GameObject)Object.Instantiate(Resources.Load("Prefab/Blender1"))).GetComponent<Blender>();
        blender.m_cup.AddComponent<Container>();
        Frames(2);
        Vector3 handle = blender.m_switch.transform.position;
        Drag(handle, handle + new Vector3(0.1f, 0, 0));
        // Destroy takes effect at the end of the frame, so one frame passes before the tap.
        Object.Destroy(blender.gameObject);
        Frames(1);
        // This test passes only if the tap on a destroyed blender's handle raises no exception.
        Tap(handle);
    }
}
