/*
 * Sets up the ice cream rolls level on top of ModuleBase: it hides the launch picture, records
 * entry into the level, builds the steps Step0 to Step7 and prepares the menu layer with two
 * ingredient lists. While enabled it listens for the menu button and the unlock messages, opening
 * the menu or turning off the screen lock image in response. Listeners are added in OnEnable and
 * removed in OnDisable with the same handlers, so each enable adds exactly one set.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace icecreamrolls
{
    /// <summary>
    /// 种草甜筒生成蛋筒游戏中的流程控制
    /// </summary>
    public class IceCreamRollsController : ModuleBase
    {

        private string[] m_stepNames;
        public GameObject bglight;
        public string sceneName;
        private List<string> m_ingredients;
        public IceCreamRollsController()
        {
            // Names passed to InitSteps in Start; their order is the step order.
            m_stepNames = new string[]{ "Step0", "Step1", "Step2", "Step3", "Step4", "Step5", "Step6", "Step7"};
            m_ingredients = new List<string>
            {
                MenuLayer.icecreammix, MenuLayer.decorations50g
            };
        }

        protected override void Start()
        {
            // Only when a launch picture is present: it is shown without ads and, if visible,
            // hidden by a coroutine.
            if (GameObject.Find("LaunchPic") != null)
            {
                LaunchPic launchPic = GameObject.Find("LaunchPic").GetComponent<LaunchPic>();
                launchPic.ShowPicWithNoAds();
                if (launchPic.pic.activeSelf == true) {
                    StartCoroutine(launchPic.HideLuanchPic());
                }
            }

            GameData.instance.isShowAd = true;
            //进行事件统计，进入关卡场景
            ModuleManager.Instance.EnterModule(EventHelper.LevelScreenNames[2], false);
            base.Start();
            // 初始化具体实例中的步骤ui
            InitSteps(m_stepNames);
            AudioManager.Instance.StopAll(false);


            if (bglight)
            {
                // Slides the light one unit left over five seconds and back, without end.
                bglight.transform.DOMoveX(bglight.transform.position.x - 1f, 5f).SetLoops(-1, LoopType.Yoyo);
            }
            if (menuLayer)
            {
                // Switching it on and straight off lets Unity run its Awake and OnEnable once,
                // while the menu still ends up hidden before Init.
                menuLayer.gameObject.SetActive(true);
                menuLayer.gameObject.SetActive(false);
                menuLayer.Init(m_ingredients);
                menuLayer.GetComponent<UIEffect>().Restart();
            }

            showHomeButton();
            showMenuButton();
        }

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

        private void onMenuButtonClick()
        {
            if (menuLayer)
            {
                menuLayer.gameObject.SetActive(true);
                // Activates the menu and plays its show effect.
                menuLayer.GetComponent<UIEffect>().Show();
            }
        }

        public static float animateInDuration = 1;
        public static float animateOutDuration = 1;

        void UnlockFood(int type)
        {
            // The type argument is ignored; this handler, like UnlockAll and UnlockScene, just
            // hides the lock image.
            if (ScreenLock)
            {
                ScreenLock.GetComponent<UnityEngine.UI.Image>().enabled = false;
            }
        }

        void UnlockAll(int type)
        {
            if (ScreenLock)
            {
                ScreenLock.GetComponent<UnityEngine.UI.Image>().enabled = false;
            }
        }

        void UnlockDecoration(int type)
        {
        }

        void UnlockScene(int type)
        {
            if (ScreenLock)
            {
                ScreenLock.GetComponent<UnityEngine.UI.Image>().enabled = false;
            }

        }
    }
}
