/*
 * Controls this making scene. Start hides the launch picture if present, enters the first level
 * screen, registers the step names and stops all audio. It then starts a looping light drift,
 * preloads the ingredient menu with this scene's list, shows the home and menu buttons and checks
 * the screen lock. While enabled it listens for the menu button and unlock events. The food, all
 * and scene unlocks disable the ScreenLock image, while the decoration unlock does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class RainbowBreadController : ModuleBase {

    /// <summary>
    /// Passed to InitSteps in this order. The list jumps from Step4 to Step6 and includes Step66,
    /// so a name cannot be derived from its index.
    /// </summary>
    string[] stepNames = new string[]
    {
        "Step0",
        "Step1",
        "Step2",
        "Step3",
        "Step4",
        "Step6",
        "Step66",
        "Step7",
        "Step8",
        "Step9",
        "Step10",
    };
    
    public static float animateInDuration = 1f;
    public static float animateOutDuration = 1f;

    public GameObject bglight;
    public string FriedEggName;



    /// <summary>
    /// Each name must match a child under the menu's ingredientsGroup to be shown, and this order
    /// becomes the display order.
    /// </summary>
    private List<string> ingredientsList = new List<string>
    {
        MenuLayer.buer50g,
        MenuLayer.cheese50g,
        MenuLayer.coloring30,
        MenuLayer.decorations50g,
        MenuLayer.toasts2,
    };

    // Use this for initialization
    protected override void Start() {
        // The launch picture is shown in its no-ads form, and hidden by coroutine only if its pic
        // object is active.
        if (GameObject.Find("LaunchPic") != null)
        {
            LaunchPic launchPic = GameObject.Find("LaunchPic").GetComponent<LaunchPic>();
            launchPic.ShowPicWithNoAds();
            if (launchPic.pic.activeSelf)
            {
                StartCoroutine(launchPic.HideLuanchPic());
            }
        }

        GameData.instance.isShowAd = true;
        ModuleManager.Instance.EnterModule(EventHelper.LevelScreenNames[0], false);
        base.Start();
        InitSteps(stepNames);


        AudioManager.Instance.StopAll(false);


        if (bglight)
        {
            // Moves the light 1 unit left over 5 seconds and back again, looping forever because
            // of Yoyo with -1 loops.
            bglight.transform.DOMoveX(bglight.transform.position.x - 1f, 5f).SetLoops(-1, LoopType.Yoyo);
        }

        if (menuLayer)
        {
            //先加载界面
            menuLayer.gameObject.SetActive(true);
            // Toggling the menu on and off lets its Awake and OnEnable run while it stays hidden.
            // Its Start, which wires the close button, waits until the menu is first shown.
            menuLayer.gameObject.SetActive(false);
            menuLayer.Init(ingredientsList);
            //菜单界面缓动到屏幕中间
            menuLayer.gameObject.GetComponent<UIEffect>().Restart();
        }

        //显示home按钮
        showHomeButton();

        //右上角的按钮
        showMenuButton();
        CheckLocked(ScreenLock);
    }



    #region 事件接收
    /// <summary>
    /// Each listener added here is removed with the same signature in OnDisable.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        Messenger.AddListener("EVENT_CLICK_MENU_BTN", onMenuButtonClick);
        Messenger.AddListener<int>("event_unlock_decoration", UnlockDecoration);
        Messenger.AddListener<int>("event_unlock_food", UnlockFood);
        Messenger.AddListener<int>("event_unlock_all", UnlockAll);
        Messenger.AddListener<int>("event_unlock_iceroll", UnlockScene);
    }


    protected override void OnDisable()
    {
        base.OnDisable();
        Messenger.RemoveListener("EVENT_CLICK_MENU_BTN", onMenuButtonClick);
        Messenger.RemoveListener<int>("event_unlock_decoration", UnlockDecoration);
        Messenger.RemoveListener<int>("event_unlock_food", UnlockFood);
        Messenger.RemoveListener<int>("event_unlock_all", UnlockAll);
        Messenger.RemoveListener<int>("event_unlock_iceroll", UnlockScene);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Shows the menu with the UIEffect Show animation and a pop-up sound. It does nothing if
    /// menuLayer is unset.
    /// </summary>
    private void onMenuButtonClick()
    {
        if (menuLayer)
        {
            //先加载界面
            menuLayer.gameObject.SetActive(true);
            //菜单界面缓动到屏幕中间
            menuLayer.gameObject.GetComponent<UIEffect>().Show();
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_window_pop_up, 1f, 0f);
        }
    }




    /// <summary>
    /// 购买食材的解锁回调，并没有真正购买
    /// </summary>
    /// <param name="type"></param>
    void UnlockFood(int type)
    {
        // Only disables the ScreenLock Image component; the object stays active. The type argument
        // is not used.
        if (ScreenLock)
            ScreenLock.GetComponent<Image>().enabled = false;
    }

    void UnlockAll(int type)
    {
        if (ScreenLock)
            ScreenLock.GetComponent<Image>().enabled = false;
    }

    void UnlockDecoration(int type)
    {
    }



    void UnlockScene(int type)
    {
        if (ScreenLock)
            ScreenLock.GetComponent<Image>().enabled = false;
    }

    #endregion
}
