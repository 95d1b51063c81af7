/*
 * Sets up the marshmallow level scene and reacts to menu and unlock messages. On Start it hides
 * any launch picture, allows ads, reports entry to the module manager, lets the base class start,
 * and registers the step names. It then stops audio, starts the background light's drift, prepares
 * the ingredients menu, shows the home and menu buttons and checks the screen lock. While the
 * object is enabled, the menu button message opens the menu layer, and the food, all and wands
 * unlock messages hide the ScreenLock image. Each listener added in OnEnable is removed in
 * OnDisable with the same delegate, so the subscriptions stay paired.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

namespace marshmallow
{
    public class MarshmallowController : ModuleBase
    {
        public static float animateInDuration = 1f;
        public static float animateOutDuration = 1f;

		string[] stepNames = new string[] {
			"Step0",
			"Step1",
			"Step2",
			"Step3",
			"Step4",
			"Step6",
			"Step7",
			"Step8",
            "Step9",
			"Step10",
			"Step11"};

		//菜单材料名称
		List<string> ingredientsList = new List<string>() {
				MenuLayer.marshamallowmold,
				MenuLayer.icingsugar50g,
				MenuLayer.marshmallowmixture300ml,
				MenuLayer.foodcoloring10g,
				MenuLayer.stick,
				MenuLayer.chocolate50g,
				MenuLayer.decorations50g,
			};


		public GameObject bglight ;
		public string MarshmallowName;
		protected override void Start ()
		{

			// When a LaunchPic object exists, it is shown in its no-ads mode, and its hide
			// coroutine runs only if its picture is active.
			if (GameObject.Find("LaunchPic")!=null) {
				LaunchPic launchPic = GameObject.Find ("LaunchPic").GetComponent<LaunchPic> ();
				launchPic.ShowPicWithNoAds ();
				if (launchPic.pic.activeSelf) {
					// The coroutine is started on this controller, so it runs under this object's
					// lifetime rather than the launch picture's.
					StartCoroutine (launchPic.HideLuanchPic ());
				}
			}

            GameData.instance.isShowAd = true;

            ModuleManager.Instance.EnterModule(EventHelper.LevelScreenNames[3], false);   //记录进入关卡ScreenBegin事件

            base.Start ();

			InitSteps(stepNames);


			AudioManager.Instance.StopAll(false);

			if(bglight){
                // The light drifts 1 unit left over 5 seconds and back, forever (-1 loops, Yoyo).
                bglight.transform.DOMoveX(bglight.transform.position.x - 1, 5).SetLoops(-1, LoopType.Yoyo);
			}

			if(menuLayer) {
				// Activating the menu and deactivating it again lets its Awake and OnEnable run,
				// if they have not run yet, before Init is called, and leaves the menu hidden.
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
            Messenger.AddListener("EVENT_CLICK_MENU_BTN", onMenuButtonClick);

            Messenger.AddListener<int>("event_unlock_decoration", UnlockDecoration);
            Messenger.AddListener<int>("event_unlock_food", UnlockFood);
            Messenger.AddListener<int>("event_unlock_all", UnlockAll);                   // 解锁所有材料
            Messenger.AddListener<int>("event_unlock_marshmallowwands", UnlockScene);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Messenger.RemoveListener("EVENT_CLICK_MENU_BTN", onMenuButtonClick);

            Messenger.RemoveListener<int>("event_unlock_decoration", UnlockDecoration);
            Messenger.RemoveListener<int>("event_unlock_food", UnlockFood);
            Messenger.RemoveListener<int>("event_unlock_all", UnlockAll);
            Messenger.RemoveListener<int>("event_unlock_marshmallowwands", UnlockScene);
        }

		void Update ()
		{
		}

		/// <summary>
		/// Runs on the EVENT_CLICK_MENU_BTN message. The layer is made active before Show is
		/// called, and nothing happens when no menu layer is assigned.
		/// </summary>
		void onMenuButtonClick(){
			if(menuLayer) {
				menuLayer.gameObject.SetActive(true);
				menuLayer.GetComponent<UIEffect>().Show();
			}
		}




        /// <summary>
        /// UnlockFood, UnlockAll and UnlockScene ignore their type argument and do the same thing:
        /// they disable only the Image on ScreenLock and leave its GameObject active.
        /// </summary>
        void UnlockFood(int type)
        {
            if (ScreenLock)
            {
                ScreenLock.GetComponent<Image>().enabled = false;
            }   
        }
        void UnlockAll(int type)
        {
            if (ScreenLock)
            {
                ScreenLock.GetComponent<Image>().enabled = false;
            }
        }
        /// <summary>
        /// Subscribed to event_unlock_decoration but changes nothing in this scene.
        /// </summary>
        void UnlockDecoration(int type)
        {
           
        }
        void UnlockScene(int type)
        {
            if (ScreenLock)
            {
                ScreenLock.GetComponent<Image>().enabled = false;
            }
        }
    }
}
