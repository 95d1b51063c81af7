/*
 * Tests for a game framework on a scripted engine: each test builds objects, drives frames, time
 * and pointer input through the LevelTest helpers, then checks positions, active flags and the
 * events it recorded. LevelTest adds a main camera and pointer helpers that take world points and
 * turn them into screen points through Camera.main, so MakeCamera must run before any pointer
 * helper is used. RelayStep and RelayLevel are small step and level types that record what they
 * hear, so the step-flow test can check which handlers ran and in what order.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// A level's scene: a main camera looking at the origin, and the pointer driven in world
/// coordinates.
/// </summary>
public abstract class LevelTest : EngineTest
{
    // A script that throws is logged by the engine and play goes on; here it fails the test.
    public override void Dispose()
    {
        // EngineTest.OnLog stores each line as type + ": " + message, so anything logged with
        // LogType.Exception starts with "Exception". The check runs while the log handler is still
        // attached, before base.Dispose detaches it.
        Assert.DoesNotContain(m_log, line => line.StartsWith("Exception"));
        base.Dispose();
    }

    /// <summary>
    /// The MainCamera tag lets Camera.main find this camera. It sits at z -10 with orthographic
    /// size 5, so the view is centred on the origin and spans 10 world units from top to bottom.
    /// Every ScreenAt conversion depends on this setup.
    /// </summary>
    protected static Camera MakeCamera()
    {
        GameObject go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0, 0, -10);
        Camera camera = go.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 5f;
        return camera;
    }

    /// <summary>
    /// This throws if no camera tagged MainCamera exists, so call MakeCamera first.
    /// </summary>
    protected static Vector3 ScreenAt(Vector3 world)
    {
        return Camera.main.WorldToScreenPoint(world);
    }

    /// <summary>
    /// The button stays held after this call, and the single frame lets scripts see the press in
    /// that same step.
    /// </summary>
    protected static void Press(Vector3 world)
    {
        Input.SetMousePosition(ScreenAt(world));
        Input.SetMouseButton(0, true);
        Frames(1);
    }

    /// <summary>
    /// The button state is left as it is, so a held press turns into a drag. frames lets the object
    /// follow over several frames, and each frame gives scripts another chance to raise per-frame
    /// events.
    /// </summary>
    protected static void MoveTo(Vector3 world, int frames = 1)
    {
        Input.SetMousePosition(ScreenAt(world));
        Frames(frames);
    }

    protected static void Release()
    {
        Input.SetMouseButton(0, false);
        Frames(1);
    }

    protected static void Tap(Vector3 world)
    {
        Press(world);
        Release();
    }

    /// <summary>
    /// Compares with a tolerance of 1e-4 world units instead of exact equality, and names both
    /// vectors in the failure message.
    /// </summary>
    protected static void AssertNear(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-4f, "expected " + expected + " but was " + actual);
    }

    protected static void Drag(Vector3 from, Vector3 to)
    {
        Press(from);
        MoveTo(to);
        Release();
    }

    /// <summary>
    /// Tap with a GameObject resolves to EngineTest.Tap, which runs the click handler at once. The
    /// extra frame lets whatever the click started take effect before the test checks it.
    /// </summary>
    protected static void TapUI(GameObject go)
    {
        Tap(go);
        Frames(1);
    }

    /// <summary>
    /// The 2D box collider, sized in world units, gives pointer picking something to hit. Callers
    /// add logic components to it afterwards.
    /// </summary>
    protected static GameObject Box(string name, Vector3 position, Vector2 size)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<BoxCollider2D>().size = size;
        return go;
    }

    /// <summary>
    /// worldPositionStays is false, so the child keeps a zero local position under its parent
    /// instead of keeping its world position.
    /// </summary>
    protected static GameObject Child(Transform parent, string name, params System.Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    protected static GameObject Child(GameObject parent, string name, params System.Type[] components)
    {
        return Child(parent.transform, name, components);
    }

    /// <summary>
    /// Throws if the object has no DynamicAsset component.
    /// </summary>
    protected static string Url(GameObject go)
    {
        return go.GetComponent<DynamicAsset>().url;
    }
}

/// <summary>
/// A step that goes on to nextStep when Next is tapped, noting that it heard the tap.
/// </summary>
public class RelayStep : StepBase
{
    /// <summary>
    /// The step number this step passes to goStep when Next is tapped. It names a sibling by number
    /// and does not need to be in the level's step list.
    /// </summary>
    public int nextStep;
    public List<string> heard = new List<string>();

    /// <summary>
    /// The handler records "next" before switching, so a test can count how many times each step
    /// handled the tap.
    /// </summary>
    void Start()
    {
        _nextButtonClick += () =>
        {
            heard.Add("next");
            goStep(nextStep);
        };
    }

    public void Finish()
    {
        StepEnd();
    }

    /// <summary>
    /// In the test below, a bowl at x 1 first jumps to (-3, 1, 0), which is x plus -4 with y set to
    /// 1. Within 0.6 s it slides back to (1, 1, 0), and then "in" is recorded.
    /// </summary>
    public void SlideIn(GameObject go)
    {
        _moveinEndAction = () => heard.Add("in");
        Movein(go, 0.5f, -4f, new Vector3(0, 1, 0));
    }

    public void SlideOut(GameObject go, bool destroy)
    {
        // A second call replaces the end action. Both calls record "out", so each finished slide
        // still adds one entry.
        _moveoutEndAction = () => heard.Add("out");
        Moveout(go, 0.5f, destroy);
    }
}

/// <summary>
/// A level whose step list names Step1 and Step2 only.
/// </summary>
public class RelayLevel : ModuleBase
{
    /// <summary>
    /// base.Start runs first so the module is set up before InitSteps. Only Step1 and Step2 are
    /// listed, while the test also builds a Step66.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        InitSteps(new[] { "Step1", "Step2" });
    }
}

public class FrameworkTests : LevelTest
{
    [Fact]
    public void NextTakesTheStepBeingPlayedToTheSiblingItNamesListedOrNot()
    {
        GameUIManager ui = null;
        Transform level = null;
        Engine.Build(() =>
        {
            ui = new GameObject("UI").AddComponent<GameUIManager>();
            GameObject next = new GameObject("Btn_Next");
            next.transform.SetParent(ui.transform, false);
            // The Next button starts hidden. The test expects it to show only after a step ends
            // and to hide again after the tap.
            next.SetActive(false);
            level = new GameObject("Level").AddComponent<RelayLevel>().transform;
            foreach (int n in new[] { 1, 66, 2 })
            {
                GameObject step = new GameObject("Step" + n);
                step.transform.SetParent(level, false);
                step.SetActive(false);
                // Steps chain 1 → 66 → 2 → 1. Step66 is reached only through nextStep, because it
                // is missing from RelayLevel's list.
                step.AddComponent<RelayStep>().nextStep = n == 1 ? 66 : n == 66 ? 2 : 1;
            }
        });
        // Two frames run Start on the level and on the steps. After that only Step1 should be
        // active.
        Frames(2);
        RelayStep step1 = level.Find("Step1").GetComponent<RelayStep>();
        RelayStep step66 = level.Find("Step66").GetComponent<RelayStep>();
        RelayStep step2 = level.Find("Step2").GetComponent<RelayStep>();
        GameObject nextButton = ui.transform.Find("Btn_Next").gameObject;
        Assert.Equal(new[] { true, false, false }, new[] { step1.gameObject.activeSelf, step66.gameObject.activeSelf, step2.gameObject.activeSelf });

        step1.Finish();
        Assert.True(nextButton.activeSelf);
        TapUI(nextButton);
        Assert.Equal(new[] { false, true, false }, new[] { step1.gameObject.activeSelf, step66.gameObject.activeSelf, step2.gameObject.activeSelf });
        // After 1.1 s the Next button is expected to be hidden again, so the next Finish can show
        // it once more.
        Seconds(1.1f);
        Assert.False(nextButton.activeSelf);

        step66.Finish();
        // Waits before tapping, so the button is tapped while step 66 is current.
        Seconds(1.1f);
        TapUI(nextButton);
        Assert.Equal(new[] { false, false, true }, new[] { step1.gameObject.activeSelf, step66.gameObject.activeSelf, step2.gameObject.activeSelf });
        Assert.Equal(new[] { "next" }, step1.heard);
        Assert.Equal(new[] { "next" }, step66.heard);
        // Step2 was never finished or tapped, so its handler never ran.
        Assert.Empty(step2.heard);
    }

    [Fact]
    public void MoveinSlidesAnObjectToItsPlaceAndMoveoutTakesItAwayEachTellingTheStep()
    {
        RelayStep step = new GameObject("Step1").AddComponent<RelayStep>();
        GameObject bowl = new GameObject("bowl");
        bowl.transform.position = new Vector3(1, 0, 0);
        GameObject lid = new GameObject("lid");

        step.SlideIn(bowl);
        // The bowl jumped to x 1 - 4 = -3, with y set to 1.
        AssertNear(new Vector3(-3, 1, 0), bowl.transform.position);
        Seconds(0.6f);
        AssertNear(new Vector3(1, 1, 0), bowl.transform.position);
        step.SlideOut(bowl, false);
        step.SlideOut(lid, true);
        Seconds(0.6f);
        // The bowl did not slide back. It moved from x 1 to 11 (1 + 10), ended inactive, and was
        // kept because destroy was false.
        AssertNear(new Vector3(11, 1, 0), bowl.transform.position);
        Assert.False(bowl.activeSelf);
        // Unity's bool conversion on a destroyed object is false, so this checks that the lid was
        // destroyed.
        Assert.False(lid);
        Assert.Equal(new[] { "in", "out", "out" }, step.heard);
    }

    [Fact]
    public void ADraggedObjectHoversItsTargetEachFrameLeavesAndDropsOnItThenTweensHome()
    {
        MakeCamera();
        List<string> seen = new List<string>();
        // The machine box spans x 0.5 to 2.5, and the cup box spans x -2 to -1.
        GameObject machine = Box("machine", new Vector3(1.5f, 0, 0), new Vector2(2, 2));
        PourLogic target = machine.AddComponent<PourLogic>();
        target.OnHoverEvent += go => seen.Add("hover " + go.name);
        target.OnHoverOutEvent += go => seen.Add("target out");
        target.OnDropEvent += go => seen.Add("drop " + go.name);
        GameObject cup = Box("cup", new Vector3(-1.5f, 0, 0), Vector2.one);
        cup.AddComponent<MixLogic>().OnHoverOutEvent += go => seen.Add("cup out");
        GameObject trigger = new GameObject("trigger");
        trigger.transform.SetParent(cup.transform, false);
        // The child sits 0.4 right of the cup's centre.
        trigger.transform.localPosition = new Vector3(0.4f, 0, 0);
        MySpriteDrag drag = cup.AddComponent<MySpriteDrag>();
        drag.OnBeginDragAction += d => seen.Add("begin");
        drag.OnEndDragAction += d => seen.Add("end");
        drag.OnTweenBackAction += d => seen.Add("back");
        Frames(1);

        // Grabbing at y 0.2 while the cup's centre is at y 0 makes the cup keep that offset: at
        // pointer (0.3, 0.2) the cup is at (0.3, 0).
        Press(new Vector3(-1.5f, 0.2f, 0));
        MoveTo(new Vector3(0.3f, 0.2f, 0), 3);
        // Here the trigger child is at x 0.7, inside the machine box, while the cup centre at 0.3
        // is not. Each of the three frames adds one "hover cup".
        AssertNear(new Vector3(0.3f, 0, 0), cup.transform.position);
        MoveTo(new Vector3(-1f, 0.2f, 0));
        MoveTo(new Vector3(1f, 0.2f, 0));
        Release();
        // Moving to x -1 raises "target out" and then the cup's own "cup out". The move back adds
        // one hover, and releasing over the machine raises drop, both outs, and then end, in that
        // order.
        Assert.Equal(new[] { "begin", "hover cup", "hover cup", "hover cup", "target out", "cup out", "hover cup", "drop cup", "target out", "cup out", "end" }, seen);
        Seconds(0.4f);
        Assert.Equal("back", seen[seen.Count - 1]);
        // Within 0.4 s the cup tweened back to where it was picked up.
        AssertNear(new Vector3(-1.5f, 0, 0), cup.transform.position);
    }

    [Fact]
    public void AnAreaListeningOnlyForHoverOutHearsADraggedObjectLeave()
    {
        MakeCamera();
        List<string> seen = new List<string>();
        GameObject area = Box("area", new Vector3(1.5f, 0, 0), new Vector2(2, 2));
        // Only OnHoverOutEvent is subscribed, and dropping on the area still produces exactly one
        // "out".
        area.AddComponent<IceScrollLogic>().OnHoverOutEvent += go => seen.Add("out");
        Box("scoop", new Vector3(-1.5f, 0, 0), Vector2.one).AddComponent<MySpriteDrag>();
        Frames(1);

        Drag(new Vector3(-1.5f, 0, 0), new Vector3(1.5f, 0, 0));
        Assert.Equal(new[] { "out" }, seen);
    }

    [Fact]
    public void OnlyTheFirstDraggableUnderThePointerIsPickedUpAndOnlyWhenItMayBe()
    {
        MakeCamera();
        // Front is at z -1, nearer to the camera at z -10 than back at z 0, so it is the first hit
        // under the pointer.
        GameObject front = Box("front", new Vector3(0, 0, -1), Vector2.one);
        MySpriteDrag frontDrag = front.AddComponent<MySpriteDrag>();
        // With auto-return off, the released front object stays where it was dropped: (1, 1) with
        // its z of -1 kept.
        frontDrag.releaseAutoBack = false;
        GameObject back = Box("back", Vector3.zero, Vector2.one);
        back.AddComponent<MySpriteDrag>();
        Frames(1);

        Press(Vector3.zero);
        MoveTo(new Vector3(1, 1, 0));
        Release();
        AssertNear(new Vector3(1, 1, -1), front.transform.position);
        AssertNear(Vector3.zero, back.transform.position);

        // Once front may not be dragged, the same press picks back instead, and front does not
        // move.
        frontDrag.canDrag = false;
        front.transform.position = new Vector3(0, 0, -1);
        Press(Vector3.zero);
        MoveTo(new Vector3(-1, -1, 0));
        AssertNear(new Vector3(-1, -1, 0), back.transform.position);
        AssertNear(new Vector3(0, 0, -1), front.transform.position);
        Release();
    }

    [Fact]
    public void ThePainterRubsOutWhereThePenGoesAndTheCheckerMeasuresTheVisiblePartCovered()
    {
        MakeCamera();
        Texture2D source = new Texture2D(200, 100);
        Color[] pixels = new Color[200 * 100];
        for (int i = 0; i < pixels.Length; i++)
        {
            // Left half red, right half clear: column i % 200 below 100 is red, for a 200×100
            // texture.
            pixels[i] = i % 200 < 100 ? Color.red : Color.clear;
        }
        source.SetPixels(pixels);
        GameObject food = new GameObject("food", typeof(SpriteRenderer));
        RenderTexturePainter painter = food.AddComponent<RenderTexturePainter>();
        painter.isEraser = true;
        PaintCompleteChecker checker = food.AddComponent<PaintCompleteChecker>();
        painter.sourceTexture = source;
        checker.Reset();
        Texture2D canvas = food.GetComponent<SpriteRenderer>().sprite.texture;
        Assert.Equal(Color.red, canvas.GetPixel(50, 50));

        Vector3 left = ScreenAt(new Vector3(-0.5f, 0, 0));
        painter.ClickDraw(left);
        checker.ClickDraw(left);
        // One click clears pixel (50, 50) and (50, 81) but not (50, 83), so the eraser reaches a
        // little over 31 pixels around the click.
        Assert.Equal(0f, canvas.GetPixel(50, 50).a);
        Assert.Equal(0f, canvas.GetPixel(50, 81).a);
        Assert.Equal(1f, canvas.GetPixel(50, 83).a);
        // The checker reports about a third covered after a single click on the red half.
        Assert.InRange(checker.Progress, 0.30f, 0.34f);

        Vector3 right = ScreenAt(new Vector3(0.5f, 0, 0));
        painter.ClickDraw(right);
        checker.ClickDraw(right);
        // A click over the clear right half leaves progress unchanged, so only visible pixels
        // count toward coverage.
        Assert.InRange(checker.Progress, 0.30f, 0.34f);

        checker.Drawing(ScreenAt(new Vector3(-0.9f, -0.2f, 0)));
        checker.Drawing(ScreenAt(new Vector3(-0.1f, -0.2f, 0)));
        checker.Drawing(ScreenAt(new Vector3(-0.1f, 0.3f, 0)));
        checker.Drawing(ScreenAt(new Vector3(-0.9f, 0.3f, 0)));
        // The pen path sweeps across the left half and takes progress to exactly 1.
        Assert.Equal(1f, checker.Progress);

        painter.ShowScribbleComplete();
        // Completing the scribble clears pixels the pen never reached, such as (10, 10).
        Assert.Equal(0f, canvas.GetPixel(10, 10).a);
        painter.ResetCanvas();
        checker.Reset();
        Assert.Equal(Color.red, canvas.GetPixel(50, 50));
        Assert.Equal(0f, checker.Progress);
    }

    [Fact]
    public void AContainerStacksFoodAndPoursOutOnlyWhatWasInIt()
    {
        GameObject bowl = new GameObject("bowl", typeof(SpriteRenderer));
        // The container's order is 10, and the test expects added food to be drawn at 12, above
        // it.
        bowl.GetComponent<SpriteRenderer>().sortingOrder = 10;
        Container container = bowl.AddComponent<Container>();
        container.m_foodTextureArr.Add("bowl/base.png");
        Frames(1);
        GameObject milk = container.AddFood("bowl/milk.png", null, true, false, 1f, new Vector2(0, 0.5f));
        Assert.Equal(0f, milk.GetComponent<SpriteRenderer>().color.a);
        Assert.Equal("bowl/milk.png", milk.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(12, milk.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Same(container.foodRoot.transform, milk.transform.parent);
        Seconds(1f);
        // Food added with the fade flag starts at alpha 0 and reaches 1 within a second.
        Assert.Equal(1f, milk.GetComponent<SpriteRenderer>().color.a, 3);

        container.PourFood(true, 0.5f, 0, true);
        GameObject fruit = container.AddFood("bowl/fruit.png");
        // Food added after the pour is the only food returned, so the milk no longer counts as the
        // container's food.
        Assert.Equal(new List<GameObject> { fruit }, container.GetFood());
        Seconds(0.55f);
        // The milk is destroyed about 0.5 s into the pour, while food added afterwards survives.
        Assert.False(milk);
        Assert.True(fruit);
        Assert.Equal(1, container.foodRoot.transform.childCount);

        container.Reset();
        // Unity defers destruction to the end of the frame, so the children are checked only after
        // one frame.
        Frames(1);
        Assert.Empty(container.GetFood());
        Assert.Equal(0, container.foodRoot.transform.childCount);
    }

    [Fact]
    public void ASavedSurpriseEffectComesBackAsItWasWhateverTheDeviceLanguage()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma, so any culture-dependent number formatting in the
        // save would fail the round trip. Tests run one at a time, and the finally block restores
        // the previous culture for the tests that follow.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            SupriseEffectInfo info = new SupriseEffectInfo();
            info.customHeadPath = "SupriseHead0.png";
            info.effectPath = info.oriEffectPath = "Effect/crown";
            // Values with fractions and a negative z test the parsing in both directions.
            info.pos = new Vector3(0.6f, 809.25f, -3f);
            info.scale = new Vector3(0.004f, 0.004f, 1f);
            info.rotate = new Vector3(0f, 0f, 12.5f);
            GameData.instance.setSupriseEffectInfo(info, 0);
            SupriseEffectInfo saved = GameData.instance.getSupriseEffectInfo(0);
            Assert.Equal(new[] { info.pos, info.scale, info.rotate }, new[] { saved.pos, saved.scale, saved.rotate });
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void APourToolTellsEachStageOfItsPourAndEndsIt()
    {
        List<string> seen = new List<string>();
        GameObject bowl = new GameObject("bowl");
        bowl.transform.position = new Vector3(2, 0, 0);
        GameObject bottle = new GameObject("bottle");
        MyPourTool tool = bottle.AddComponent<MyPourTool>();
        tool.target = bowl;
        tool.pourTime = 1f;
        tool.canGotoPourFish = true;
        tool.onPourBegin = () => seen.Add("begin");
        // Mathf.Round gives whole numbers in the log, so "pouring at 2" means the bottle reached
        // the bowl's x.
        tool.onPouring = () => seen.Add("pouring at " + Mathf.Round(bottle.transform.position.x));
        tool.onPourFinish = () => seen.Add("finish");
        tool.onPourFinishRotate = () => seen.Add("upright");
        tool.onPourEnd = () => seen.Add("end");
        Frames(1);

        tool.DoPourIngredient();
        // isPouring is static and shared by every tool, which is one reason tests must not run in
        // parallel.
        Assert.True(MyPourTool.isPouring);
        Seconds(1.8f);
        // With pourTime 1, 1.8 s covers the move and the start of pouring, but not the finish.
        Assert.Equal(new[] { "begin", "pouring at 2" }, seen);
        Seconds(2.4f);
        Assert.Equal(new[] { "begin", "pouring at 2", "finish", "upright", "end" }, seen);
        Assert.False(MyPourTool.isPouring);
        // At the end of the pour the tool destroys its own bottle.
        Assert.False(bottle);
    }

    [Fact]
    public void AJumpingPourToolOnAShelfHopsOntoItsTarget()
    {
        GameObject bowl = new GameObject("bowl");
        bowl.transform.position = new Vector3(2, 0, 0);
        GameObject shelf = new GameObject("shelf");
        shelf.transform.position = new Vector3(0, 3, 0);
        GameObject bottle = new GameObject("bottle");
        // The bottle keeps a zero local position, so it starts at the shelf's world point (0, 3,
        // 0).
        bottle.transform.SetParent(shelf.transform, false);
        MyPourTool tool = bottle.AddComponent<MyPourTool>();
        tool.target = bowl;
        tool.targetOffset = new Vector3(0, 2, 0);
        tool.pourTime = 1f;
        tool.animationType = MyPourTool.PourAnimationType.Jump;
        Frames(1);

        tool.DoPourIngredient();
        Seconds(3f);
        // With the bowl at (2, 0) and targetOffset (0, 2), the jump is expected to leave the
        // bottle at (2, 1, 0) after 3 s.
        AssertNear(new Vector3(2, 1, 0), bottle.transform.position);
    }
}
