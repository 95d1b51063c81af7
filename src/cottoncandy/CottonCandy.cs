/*
 * Runs the cotton candy scene module. The constructor fixes five step names and seven ingredients.
 * Start then dismisses the launch picture, enters the module, builds the steps from those names
 * and starts the background light sway. It also prepares the menu layer with the ingredient list.
 * While enabled, the component listens on the Messenger for the menu button, which opens the menu
 * layer, and for unlock events; the food, all and scene unlocks hide the lock image. Each listener
 * added in OnEnable is removed in OnDisable with the same handler, so subscriptions stay balanced
 * across enable cycles.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

namespace cottoncandy {
	public class CottonCandy : ModuleBase {
		public static float animateInDuration = 1f;
		public static float animateOutDuration = 1f;

		private string[] stepNames;
		public GameObject bglight;
        public string sceneName;
		private List<string> ingredientsList;

		/// <summary>
		/// Unity runs the constructor when it creates the component, so both lists exist before
		/// Start hands them to InitSteps and menuLayer.Init.
		/// </summary>
		public CottonCandy() {
			stepNames = new string[] { "Step0", "Step1", "Step2", "Step3", "Step4" };

			List<string> tempIngredientsList = new List<string> ();
			tempIngredientsList.Add (MenuLayer.pinksugar30g);
			tempIngredientsList.Add (MenuLayer.softpinksugar30g);
			tempIngredientsList.Add (MenuLayer.yellowsugar30g);
			tempIngredientsList.Add (MenuLayer.greensugar30g);
			tempIngredientsList.Add (MenuLayer.purplesugar30g);
			tempIngredientsList.Add (MenuLayer.cottoncandystick);
			tempIngredientsList.Add (MenuLayer.decorations50g);
			ingredientsList = tempIngredientsList;            
		}

		protected override void Start() {
			if (GameObject.Find ("LaunchPic") != null) {
				var launchPic = GameObject.Find ("LaunchPic").GetComponent<LaunchPic> ();
				launchPic.ShowPicWithNoAds ();
				if (launchPic.pic.activeSelf) {
					StartCoroutine (launchPic.HideLuanchPic ());
				}
			}
            // The ad flag and the module entry are set before base.Start and InitSteps run.
            GameData.instance.isShowAd = true;
            ModuleManager.Instance.EnterModule(EventHelper.LevelScreenNames[1],false);

			base.Start();
			InitSteps(stepNames);
			AudioManager.Instance.StopAll (false);

			if (bglight) {
				// Moves the light 1 unit left over 5 seconds and back, endlessly; e.g. starting at
				// x = 3 it swings between 3 and 2.
				bglight.transform.DOMoveX (bglight.transform.position.x - 1, 5).SetLoops (-1, LoopType.Yoyo);
			}
			if (menuLayer) {
				// Activating and then deactivating gives the menu layer's Awake and OnEnable a
				// chance to run once while leaving it hidden until the menu button shows it.
				menuLayer.gameObject.SetActive (true);
				menuLayer.gameObject.SetActive (false);
				menuLayer.Init (ingredientsList);
				menuLayer.GetComponent<UIEffect> ().Restart ();
			}
			showHomeButton();
			showMenuButton();

			//显示锁
			CheckLocked(ScreenLock);

		}

		protected override void OnEnable() {
			base.OnEnable();

			Messenger.AddListener("EVENT_CLICK_MENU_BTN", onMenuButtonClick);
			Messenger.AddListener<int> ("event_unlock_decoration" , UnlockDecoration);
			Messenger.AddListener<int> ("event_unlock_food" , UnlockFood);
			Messenger.AddListener<int> ("event_unlock_all" , UnlockAll);
			Messenger.AddListener<int> ("event_unlock_cottoncandy" , UnlockScene);
		}

		protected override void OnDisable() {
			base.OnDisable(); 

			Messenger.RemoveListener("EVENT_CLICK_MENU_BTN", onMenuButtonClick);
			Messenger.RemoveListener<int> ("event_unlock_decoration" , UnlockDecoration);
			Messenger.RemoveListener<int> ("event_unlock_food" , UnlockFood);
			Messenger.RemoveListener<int> ("event_unlock_all" , UnlockAll);
			Messenger.RemoveListener<int> ("event_unlock_cottoncandy" , UnlockScene);
		}
		void Update () {

		}
		void onMenuButtonClick() {
			// The object is activated before Show so the UIEffect plays on an active object.
			if (menuLayer) {
				menuLayer.gameObject.SetActive(true);
				menuLayer.GetComponent<UIEffect> ().Show ();
			}
		}
		void UnlockFood(int type){
			// The int argument is ignored; any food unlock hides the lock image when a lock object
			// is assigned.
			if (ScreenLock) {
				ScreenLock.GetComponent<Image> ().enabled = false;
			}
		}
		void UnlockAll(int type){
			if (ScreenLock) {
				ScreenLock.GetComponent<Image> ().enabled = false;
			}
		}
		void UnlockDecoration(int type){
		}
		void UnlockScene(int type){
			if (ScreenLock) {
				ScreenLock.GetComponent<Image> ().enabled = false;
			}
		}
	}
}
