/*
 * Builds props by hand on fresh GameObjects, the way a scene would set them up, then steps frames
 * or seconds and drives taps, presses and moves. The tests then check sprite names, positions,
 * sorting orders, sounds and callbacks. MakeDrink reuses MakeCup, so the cup path and suffixes set
 * there decide which cup sprite names the drink test expects. Most assertions read a sprite name
 * through SpriteName. The tests that use the pointer call MakeCamera before they build anything.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The props that scenes and prefabs place: each is put on an object as its scene would, then
/// driven by taps, the pointer and frames.
/// </summary>
public class PropsTests : LevelTest
{
    /// <summary>
    /// Returns null when the renderer has no sprite yet, so "not loaded" can be asserted. It throws
    /// if the object has no SpriteRenderer.
    /// </summary>
    static string SpriteName(GameObject go)
    {
        Sprite sprite = go.GetComponent<SpriteRenderer>().sprite;
        return sprite == null ? null : sprite.name;
    }

    /// <summary>
    /// Adds a SpriteRenderer to the body itself and creates a "front" child. With path "cup/cup",
    /// "_b" and "_f", the tests expect names like "cup/cup3_f.png" for index 2, so the number in
    /// the name is the index plus one. A cup whose index is never set loads number 0.
    /// </summary>
    static UICup MakeCup(GameObject go)
    {
        go.AddComponent<SpriteRenderer>();
        UICup cup = go.AddComponent<UICup>();
        cup.m_body = go;
        cup.m_bodyFront = Child(go, "front", typeof(SpriteRenderer));
        cup.m_cupPath = "cup/cup";
        cup.m_cupBackSuf = "_b";
        cup.m_cupFrontSuf = "_f";
        return cup;
    }

    /// <summary>
    /// The juice child holds the fill layers, which start at m_minY (-1) and rise toward 0. The
    /// straw starts at local (0, 2, 0) so the swap check can see it come back there. With the
    /// "juice/" prefix, flavour 0 shows "juice/juice1.png" and straw 1 shows "juice/straw2.png".
    /// </summary>
    static Drink MakeDrink()
    {
        GameObject go = new GameObject("drink");
        Drink drink = go.AddComponent<Drink>();
        drink.m_juice = Child(go, "juice");
        drink.m_straw = Child(go, "straw", typeof(SpriteRenderer));
        drink.m_straw.transform.localPosition = new Vector3(0, 2, 0);
        drink.m_cup = MakeCup(Child(go, "cup"));
        drink.m_minY = -1f;
        drink.m_drainV = 0.1f;
        drink.m_pathPre = "juice/";
        drink.m_pathStrawPre = string.Empty;
        return drink;
    }

    [Fact]
    public void ADrinkFillsSinksWhenDrunkAndSwapsItsStrawAndCupByIndex()
    {
        Drink drink = MakeDrink();
        int filled = 0;
        int drunk = 0;
        drink.onAddJuiceFinish = () => filled++;
        drink.onDrinkJuiceFinish = () => drunk++;
        Frames(1);

        drink.AddJuice(0);
        Transform back = drink.m_juice.transform.Find("back");
        Assert.Equal(-1f, back.localPosition.y);
        Seconds(0.5f);
        Assert.InRange(back.localPosition.y, -0.6f, -0.3f);
        Assert.Equal("juice/juice1.png", SpriteName(back.gameObject));
        Seconds(1f);
        Assert.Equal(0f, back.localPosition.y);
        Assert.Equal(1, filled);

        // DoDrink does nothing while drinkEnable is false, so the juice stays at 0. Once it is
        // enabled, 3.2 s drains the juice to m_minY or below.
        drink.DoDrink();
        Seconds(1f);
        Assert.Equal(0f, drink.m_juice.transform.localPosition.y);
        drink.drinkEnable = true;
        drink.DoDrink();
        Seconds(3.2f);
        Assert.True(drink.m_juice.transform.localPosition.y <= -1f);
        Assert.True(drunk >= 1);
        // After StopDrink the juice position must not change, even though more time passes.
        drink.StopDrink();
        Vector3 stopped = drink.m_juice.transform.localPosition;
        Seconds(1f);
        Assert.Equal(stopped, drink.m_juice.transform.localPosition);

        // UpdateStraw(1) and UpdateCup(2) load straw2 and cup3_f, the index-plus-one rule again,
        // within two frames.
        drink.UpdateStraw(1);
        drink.UpdateCup(2);
        Frames(2);
        Assert.Equal("juice/straw2.png", SpriteName(drink.m_straw));
        Assert.Equal("cup/cup3_f.png", SpriteName(drink.m_cup.m_bodyFront));

        // The animated straw swap makes a "temp" child that lives for less than 1.5 s. The straw
        // then ends back at its start position showing the new straw.
        drink.UpdateStraw(0, true);
        Frames(1);
        Assert.NotNull(drink.transform.Find("temp"));
        Seconds(1.5f);
        Assert.Null(drink.transform.Find("temp"));
        AssertNear(new Vector3(0, 2, 0), drink.m_straw.transform.localPosition);
        Assert.Equal("juice/straw1.png", SpriteName(drink.m_straw));
    }

    [Fact]
    public void EachNewFlavourFreezesTheTopAsALayerSortedBelowTheLayersBefore()
    {
        Drink drink = MakeDrink();
        Frames(1);
        drink.AddJuice(0);
        Seconds(0.45f);
        drink.StopAddJuice();
        Transform back = drink.m_juice.transform.Find("back");
        float firstTop = back.localPosition.y;

        drink.AddJuice(2);
        Seconds(0.25f);
        drink.StopAddJuice();
        drink.AddJuice(2);
        Seconds(0.25f);
        drink.StopAddJuice();
        float secondTop = back.localPosition.y;
        drink.AddJuice(1);
        Frames(2);

        List<string> names = new List<string>();
        // Enumerating a Transform yields its children in sibling order, so the assert below also
        // checks that new layers are appended after the back layer.
        foreach (Transform layer in drink.m_juice.transform)
        {
            names.Add(layer.name);
        }
        Assert.Equal(new[] { "back", "juice1", "juice2" }, names);
        GameObject juice1 = drink.m_juice.transform.Find("juice1").gameObject;
        GameObject juice2 = drink.m_juice.transform.Find("juice2").gameObject;
        Assert.Equal(firstTop, juice1.transform.localPosition.y);
        Assert.Equal(secondTop, juice2.transform.localPosition.y);
        Assert.True(firstTop < secondTop);
        Assert.Equal("juice/juice1_h.png", SpriteName(juice1));
        Assert.Equal("juice/juice3_h.png", SpriteName(juice2));
        Assert.Equal("juice/juice2.png", SpriteName(back.gameObject));
        // The first frozen layer sorts at 98 and the second at 97, so each newer layer sits one
        // order below the one before it.
        Assert.Equal(98, juice1.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(97, juice2.GetComponent<SpriteRenderer>().sortingOrder);

        drink.StopAddJuice();
        // After StopAddJuice and ResetAddJuice, only the back layer remains once a frame has
        // passed, and a new fill starts again from m_minY.
        drink.ResetAddJuice();
        Frames(1);
        drink.AddJuice(1);
        Assert.Equal(1, drink.m_juice.transform.childCount);
        Assert.Equal(-1f, drink.m_juice.transform.Find("back").localPosition.y);
    }

    [Fact]
    public void TappingTheLoadedCupRaisesOnCupClick()
    {
        MakeCamera();
        GameObject go = new GameObject("cup");
        UICup cup = MakeCup(go);
        // The collider starts with size zero. The test expects a tap at x 0.4 to miss until the
        // body sprite "cup/cup0_b.png" has loaded a frame later. After that the same tap reaches
        // OnCupClick, which passes the cup's own object to onCupClick.
        go.AddComponent<BaseObject>().tag = 2;
        go.AddComponent<BoxCollider2D>().size = Vector2.zero;
        go.AddComponent<SpriteTouch>().onTouch.AddListener(cup.OnCupClick);
        List<GameObject> clicked = new List<GameObject>();
        cup.onCupClick += clicked.Add;

        Tap(new Vector3(0.4f, 0, 0));
        Assert.Empty(clicked);
        Frames(1);
        Assert.Equal("cup/cup0_b.png", SpriteName(go));
        Tap(new Vector3(0.4f, 0, 0));
        Assert.Equal(new[] { go }, clicked);
    }

    [Fact]
    public void TheCupLoadsEachEmptyPartOnceButItsFrontOnEveryChange()
    {
        GameObject go = new GameObject("cup");
        UICup cup = MakeCup(go);
        go.GetComponent<SpriteRenderer>().sprite = SpriteLoader.LoadSprite("scene/cup.png");
        cup.m_lidBack = Child(go, "lidBack", typeof(SpriteRenderer));
        cup.m_lidFront = Child(go, "lidFront", typeof(SpriteRenderer));
        cup.m_lidBackSuf = "_lb";
        cup.m_lidFrontSuf = "_lf";
        cup.m_cupIndex = 0;
        Frames(2);
        Assert.Equal("scene/cup.png", SpriteName(go));
        Assert.Equal("cup/cup1_lb.png", SpriteName(cup.m_lidBack));
        Assert.Equal("cup/cup1_lf.png", SpriteName(cup.m_lidFront));
        Assert.Equal("cup/cup1_f.png", SpriteName(cup.m_bodyFront));

        // UpdateCup(1) followed by UpdateCup(-1) leaves the front at cup2_f. The lid back keeps
        // cup1_lb, so only the front is loaded again.
        cup.UpdateCup(1);
        cup.UpdateCup(-1);
        Frames(2);
        Assert.Equal("cup/cup2_f.png", SpriteName(cup.m_bodyFront));
        Assert.Equal("cup/cup1_lb.png", SpriteName(cup.m_lidBack));
        // CoverLid(false) hides both lid parts at once, without waiting a frame.
        cup.CoverLid(false);
        Assert.False(cup.m_lidBack.activeSelf);
        Assert.False(cup.m_lidFront.activeSelf);

        // A cup with only a lid back and no index set still loads that part, as number 0.
        GameObject bare = new GameObject("bare");
        UICup lidOnly = bare.AddComponent<UICup>();
        lidOnly.m_cupPath = "cup/cup";
        lidOnly.m_lidBack = Child(bare, "lidBack", typeof(SpriteRenderer));
        lidOnly.m_lidBackSuf = "_lb";
        Frames(2);
        Assert.Equal("cup/cup0_lb.png", SpriteName(lidOnly.m_lidBack));
    }

    [Fact]
    public void TappingTheBlenderSwitchRunsItsFramesAndTappingAgainStopsThem()
    {
        MakeCamera();
        GameObject go = new GameObject("blender machine");
        BlenderMachine machine = go.AddComponent<BlenderMachine>();
        GameObject on = Child(go, "switchOn", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(SpriteTouch));
        GameObject off = Child(go, "switchOff", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(SpriteTouch));
        on.GetComponent<SpriteTouch>().onTouch.AddListener(machine.OnSwitch);
        off.GetComponent<SpriteTouch>().onTouch.AddListener(machine.OnSwitch);
        on.SetActive(false);
        GameObject blender = Child(go, "blender", typeof(SpriteRenderer), typeof(DynamicAsset), typeof(AnimationHelp));
        blender.transform.localPosition = new Vector3(0, 3, 0);
        Frames(1);

        Tap(Vector3.zero);
        Assert.True(on.activeSelf);
        Assert.False(off.activeSelf);
        // The first frame's url is set at the tap. The asserts then expect blender2 by 0.12 s and
        // blender1 again by 0.32 s, so the frames alternate while the switch is on.
        Assert.Equal("Texture/macaron/2/blender1.png", blender.GetComponent<DynamicAsset>().url);
        Seconds(0.12f);
        Assert.Equal("Texture/macaron/2/blender2.png", SpriteName(blender));
        Seconds(0.2f);
        Assert.Equal("Texture/macaron/2/blender1.png", SpriteName(blender));

        Tap(Vector3.zero);
        Assert.True(off.activeSelf);
        Assert.False(on.activeSelf);
        // Once switched off, the blender keeps whatever frame it was on when stopped.
        string held = SpriteName(blender);
        Seconds(0.5f);
        Assert.Equal(held, SpriteName(blender));
    }

    /// <summary>
    /// The wallet is created before the coin prefab is instantiated, at (4, 4). The tests expect
    /// the coin to fly to this object, and they measure distances to it. The coin starts at z -5.
    /// </summary>
    static GameObject MakeCoin(out GameObject wallet)
    {
        wallet = new GameObject("wallet");
        wallet.transform.position = new Vector3(4, 4, 0);
        return Object.Instantiate(Resources.Load<GameObject>("Prefab/bonus_coin"), new Vector3(0, 0, -5), Quaternion.identity);
    }

    [Fact]
    public void ATappedCoinFliesIntoTheWalletAtOnceWithItsSounds()
    {
        MakeCamera();
        GameObject wallet;
        GameObject coin = MakeCoin(out wallet);
        // At 0.35 s the coin's collider is already enabled and the pick-up sound has played.
        Seconds(0.35f);
        Assert.True(coin.GetComponent<BoxCollider2D>().enabled);
        Assert.True(Played(SoundConfig.Sound_pick_up_coins));
        Seconds(0.65f);

        // The distance is taken just before the tap. The coin must halve it within 0.5 s and be
        // destroyed by 0.9 s. The piggy bank sound comes by 1.2 s, and the wallet's scale is back
        // to one.
        float away = Vector3.Distance(coin.transform.position, wallet.transform.position);
        Tap(coin.transform.position);
        Seconds(0.5f);
        Assert.True(coin);
        Assert.True(Vector3.Distance(coin.transform.position, wallet.transform.position) < away / 2);
        Seconds(0.4f);
        Assert.False(coin);
        Seconds(0.3f);
        Assert.True(Played(SoundConfig.Sound_coin_toss_into_piggy_bank));
        Assert.Equal(Vector3.one, wallet.transform.localScale);
    }

    [Fact]
    public void AnUntappedCoinWaitsOnePointSixSecondsAfterItLandsAndATapBeforeLandingMissesIt()
    {
        MakeCamera();
        GameObject wallet;
        GameObject coin = MakeCoin(out wallet);
        // A tap only two frames in comes before the collider is enabled, so the coin keeps falling
        // and lands inside the checked x and y ranges within a second.
        Frames(2);
        Tap(coin.transform.position);
        Seconds(1f);
        Vector3 rest = coin.transform.position;
        Assert.InRange(rest.x, -2.5f, 2.5f);
        Assert.InRange(rest.y, -3f, 1f);

        // The landed coin holds still until at least 1.75 s. It is moving by 1.95 s and destroyed
        // by 2.75 s.
        Seconds(0.75f);
        Assert.Equal(rest, coin.transform.position);
        Seconds(0.2f);
        Assert.NotEqual(rest, coin.transform.position);
        Assert.True(coin);
        Seconds(0.8f);
        Assert.False(coin);
    }

    [Fact]
    public void AHeldPointerLeavesASwipeTrailAlongItsPath()
    {
        MakeCamera();
        GameObject go = new GameObject("knife");
        LineRenderer line = go.AddComponent<LineRenderer>();
        go.AddComponent<Knife>();
        // The Knife on the same object writes pointer points into the LineRenderer.
        Frames(1);

        // Each point is put at z -9 whatever the pointer's z. The press adds the first point and
        // each move adds one more.
        Press(new Vector3(-2, 0, 0));
        Assert.Equal(1, line.positionCount);
        AssertNear(new Vector3(-2, 0, -9), line.GetPosition(0));
        MoveTo(new Vector3(0, 1, 0));
        Seconds(0.3f);
        MoveTo(new Vector3(2, 0, 0));
        Seconds(0.3f);
        Assert.Equal(3, line.positionCount);
        AssertNear(new Vector3(0, 1, -9), line.GetPosition(1));
        AssertNear(new Vector3(2, 0, -9), line.GetPosition(2));
    }

    [Fact]
    public void TheTrailKeepsAtMostFourPointsAndClearsSoonAfterRelease()
    {
        MakeCamera();
        GameObject go = new GameObject("knife");
        LineRenderer line = go.AddComponent<LineRenderer>();
        go.AddComponent<Knife>();
        Frames(1);

        // Holding still for 1.05 s fills the trail to four points, its limit. By 1.35 s it is
        // cleared, and by 1.65 s a new single point has started.
        Press(Vector3.zero);
        Seconds(1.05f);
        Assert.Equal(4, line.positionCount);
        Seconds(0.3f);
        Assert.Equal(0, line.positionCount);
        Seconds(0.3f);
        Assert.Equal(1, line.positionCount);

        MoveTo(new Vector3(1, 1, 0));
        // Release adds the final point at once. The two-point trail then survives 0.2 s and is
        // gone by 0.35 s.
        Release();
        Assert.Equal(2, line.positionCount);
        AssertNear(new Vector3(1, 1, -9), line.GetPosition(1));
        Seconds(0.2f);
        Assert.Equal(2, line.positionCount);
        Seconds(0.15f);
        Assert.Equal(0, line.positionCount);
    }

    [Fact]
    public void TheMenuButtonOpensTheListAndItsCloseButtonClosesIt()
    {
        GameObject go = new GameObject("menu");
        Menu menu = go.AddComponent<Menu>();
        Button open = go.AddComponent<Button>();
        menu.MenuList = Child(go, "list");
        Button close = Child(menu.MenuList, "close", typeof(Button)).GetComponent<Button>();
        menu.MenuList.SetActive(false);
        open.onClick.AddListener(menu.OpenMenuList);
        close.onClick.AddListener(menu.CloseMenuList);
        Frames(1);

        // Tapping open twice keeps the list open, and tapping close twice keeps it closed, so each
        // handler sets a state rather than toggling it.
        Tap(go);
        Assert.True(menu.MenuList.activeSelf);
        Tap(go);
        Assert.True(menu.MenuList.activeSelf);
        Tap(close.gameObject);
        Assert.False(menu.MenuList.activeSelf);
        Tap(close.gameObject);
        Assert.False(menu.MenuList.activeSelf);
    }

    [Fact]
    public void AnOvenShowsItsDoorAndUnbakedPictureAndHasTheBakedOneReady()
    {
        // The door gets the sprite named "oven_door", without a path or extension, and the body
        // gets oven1. The asset for the baked picture, oven2, is asked for from ResManager under
        // StreamingAssets, and its texture is expected to be loaded already.
        GameObject go = new GameObject("oven", typeof(SpriteRenderer));
        GameObject door = Child(go, "door", typeof(SpriteRenderer));
        go.AddComponent<Oven>();
        Frames(2);
        Assert.Equal("oven_door", SpriteName(door));
        Assert.Equal("tool/oven/oven1.png", SpriteName(go));
        ResManager.Asset baked = ResManager.Instance.GetAsset("tool/oven/oven2.png", ResManager.AssetPath.StreamingAssets);
        Assert.Equal("tool/oven/oven2.png", baked.texture.name);
    }

    /// <summary>
    /// Entry i is the shadow picture number the test expects on MaskMaterial i. Entry 0 is never
    /// read because materials are counted from 1, and entry 6 goes with the null material, which is
    /// skipped.
    /// </summary>
    static readonly int[] s_shadowOfMaterial = { 0, 1, 2, 3, 4, 5, 0, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 2, 2, 4, 3, 2, 1 };

    /// <summary>
    /// Each material is a copy of the "Material/shadow" resource, so a mask set on one does not
    /// show on another. MaskMaterial6 is left null but still added to the list, so materials[i - 1]
    /// lines up with MaskMaterial i. GetField finds only public fields.
    /// </summary>
    static LoadShadowPicture MakeShadows(List<Material> materials)
    {
        GameObject go = new GameObject("shadows");
        LoadShadowPicture shadows = go.AddComponent<LoadShadowPicture>();
        Material blank = Resources.Load<Material>("Material/shadow");
        for (int i = 1; i <= 23; i++)
        {
            Material material = i == 6 ? null : new Material(blank);
            materials.Add(material);
            typeof(LoadShadowPicture).GetField("MaskMaterial" + i).SetValue(shadows, material);
        }
        return shadows;
    }

    static Texture Mask(Material material)
    {
        return material.GetTexture("_MaskTex");
    }

    /// <summary>
    /// No mask is set at 0.9 s, and all of them are set by 1.1 s.
    /// </summary>
    [Fact]
    public void TheShadowMasksGoOnTheirMaterialsInFixedPairsOneSecondAfterStart()
    {
        List<Material> materials = new List<Material>();
        MakeShadows(materials);
        Seconds(0.9f);
        Assert.Null(Mask(materials[0]));
        Seconds(0.2f);
        for (int i = 1; i <= 23; i++)
        {
            if (i != 6)
            {
                Assert.Equal("Shadow/shadow" + s_shadowOfMaterial[i] + ".png", Mask(materials[i - 1]).name);
            }
        }
    }

    [Fact]
    public void ALaterShadowLoaderReusesTheKeptTexturesAndAnEmptyUrlLeavesItsMaterialsBare()
    {
        List<Material> first = new List<Material>();
        MakeShadows(first);
        Seconds(1.1f);
        List<Material> second = new List<Material>();
        LoadShadowPicture later = MakeShadows(second);
        later.url2 = string.Empty;
        Seconds(1.1f);
        Assert.Same(Mask(first[0]), Mask(second[0]));
        Assert.Same(Mask(first[22]), Mask(second[22]));
        Assert.Null(Mask(second[1]));
        Assert.Null(Mask(second[12]));
        Assert.NotNull(Mask(first[12]));
    }

    [Fact]
    public void ACachedObjectGetsBackItsPlaceVisibilityPictureAndSorting()
    {
        GameObject shelf = new GameObject("shelf");
        shelf.transform.position = new Vector3(1, 1, 0);
        GameObject plate = new GameObject("plate");
        plate.transform.position = new Vector3(-3, 0, 0);
        GameObject go = Child(shelf, "cake", typeof(SpriteRenderer));
        go.transform.localPosition = new Vector3(1, 2, 0);
        go.AddComponent<DynamicAsset>().url = "deco/cake.png";
        SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
        sprite.sortingLayerName = "Food";
        sprite.sortingOrder = 4;
        GameObjectCache cache = go.AddComponent<GameObjectCache>();
        // CacheData records the state at this point. Everything changed below is put back by
        // ResetData, except the parent.
        cache.CacheData();

        go.transform.SetParent(plate.transform, false);
        go.transform.localPosition = Vector3.zero;
        go.SetActive(false);
        go.GetComponent<DynamicAsset>().url = "deco/crumbs.png";
        sprite.sortingLayerName = "Default";
        sprite.sortingOrder = 40;
        cache.ResetData();

        // The world position is restored, not the local one. The shelf at (1, 1) plus the local
        // offset (1, 2) gives (2, 3, 0), while the object stays under the plate.
        AssertNear(new Vector3(2, 3, 0), go.transform.position);
        Assert.Same(plate.transform, go.transform.parent);
        Assert.True(go.activeSelf);
        Assert.Equal("deco/cake.png", SpriteName(go));
        Assert.Equal("Food", sprite.sortingLayerName);
        Assert.Equal(4, sprite.sortingOrder);
    }
}
