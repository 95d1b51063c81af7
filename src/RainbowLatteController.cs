/*
 * Sets up the rainbow latte level screen. It dismisses a launch picture if one is shown, enters
 * the module, registers the step objects named in stepNames, starts background motion and primes
 * the menu with three ingredient entries. While enabled it listens for the menu button and for
 * unlock events. The food, all and scene unlock handlers hide the ScreenLock image.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class RainbowLatteController : ModuleBase
{
	public static float animateInDuration = 1f;
	public static float animateOutDuration = 1f;

    /// <summary>
    /// The first starts the level; goStep(n) finds "Step" + n by name, so "Step55" shifts none of
    /// the others.
    /// </summary>
    private string[] stepNames = { "Step0", "Step1", "Step2", "Step3", "Step4", "Step5", "Step55", "Step6", "Step7", "Step8", "Step9", "Step10", "Step11", "Step12", "Step13" };

    public GameObject bglight;
	public string FriedEggName;
    private List<string> ingredientsList;

    /// <summary>
    /// Fills ingredientsList at construction so it is ready when Start hands it to the menu layer.
    /// </summary>
    public RainbowLatteController()
    {
        List<string> list = new List<string>();
        list.Add(MenuLayer.fruits1kg);
        list.Add(MenuLayer.coctonut500ml);
        list.Add(MenuLayer.water500ml);
        ingredientsList = list;
    }

	protected override void Start()
	{
		if (GameObject.Find("LaunchPic") != null)
		{
			LaunchPic lp = GameObject.Find("LaunchPic").GetComponent<LaunchPic>();
			lp.ShowPicWithNoAds();
			// The hide coroutine runs only while the picture object is active.
			if(lp.pic.activeSelf)
				StartCoroutine(lp.HideLuanchPic());
		}
         GameData.instance.isShowAd = true;
         ModuleManager.Instance.EnterModule(EventHelper.LevelScreenNames[4]);
		base.Start();

		InitSteps(stepNames);

		AudioManager.Instance.StopAll();

        if (bglight)
            bglight.transform.DOMoveX(bglight.transform.position.x - 1, 5).SetLoops(-1, LoopType.Yoyo);

         if (menuLayer)
         {
             // Switching the menu on and then off lets Unity run its Awake if it hasn't yet, and
             // leaves it hidden before Init.
             menuLayer.gameObject.SetActive(true);
             menuLayer.gameObject.SetActive(false);
             menuLayer.Init(ingredientsList);
            menuLayer.GetComponent<UIEffect>().Restart();
         }

		showHomeButton();
        showMenuButton();

        CheckLocked(ScreenLock);
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // Each listener added here is removed in OnDisable with the same delegate, so enabling the
        // object again doesn't register the handlers twice.
        Messenger.AddListener("EVENT_CLICK_MENU_BTN", onMenuButtonClick); //MenuButton菜单按钮显示
        Messenger.AddListener<int>("event_unlock_decoration", UnlockDecoration);       // 解锁
        Messenger.AddListener<int>("event_unlock_food", UnlockFood);
        Messenger.AddListener<int>("event_unlock_all", UnlockAll);
        Messenger.AddListener<int>("event_unlock_rainbowlatte", UnlockScene);
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        Messenger.RemoveListener("EVENT_CLICK_MENU_BTN", onMenuButtonClick);
        Messenger.RemoveListener<int>("event_unlock_decoration", UnlockDecoration);
        Messenger.RemoveListener<int>("event_unlock_food", UnlockFood);
        Messenger.RemoveListener<int>("event_unlock_all", UnlockAll);
        Messenger.RemoveListener<int>("event_unlock_rainbowlatte", UnlockScene);
    }

	void Update()
	{
	}

    private void onMenuButtonClick()    //MenuButton菜单按钮显示
    {
        if (menuLayer)
        {
            menuLayer.gameObject.SetActive(true);
            menuLayer.GetComponent<UIEffect>().Show();
        }
    }
    /// <summary>
    /// The type argument is not read; any food unlock hides the lock overlay.
    /// </summary>
    private void UnlockFood(int type)       //食物解锁
    {
        if (ScreenLock)
            ScreenLock.GetComponent<Image>().enabled = false;
    }
    private void UnlockAll(int type)        //All解锁
    {
        if (ScreenLock)
            ScreenLock.GetComponent<Image>().enabled = false;
    }
    /// <summary>
    /// Decoration unlocks change nothing on this screen.
    /// </summary>
    private void UnlockDecoration(int type)//装饰品解锁
    {
    }
    private void UnlockScene(int type)     //场景解锁
    {
        if (ScreenLock)
            ScreenLock.GetComponent<Image>().enabled = false;
    }
}
