/*
 * Runs the decorating step of the ice-cream-roll flow: the player picks sprinkles, candy, fruit or
 * a cup from four scroll panels and then taps the food to drop decoration sprites onto it.
 * Category toggles open and close the panels and lock all toggles for 1.2 seconds after each
 * change. The Select callbacks store the chosen item index, and Update turns mouse clicks into
 * spawned Deco prefabs under the deco parent. The first successful selection in any category calls
 * StepEnd once, the reset button clears every placed piece, and the next button closes the panels
 * and moves to step 7.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace icecreamrolls
{
	public class Step6_modify : StepBase {
		/// <summary>
		/// Start reads indices 0 to 4 of this list and of m_iceData.m_iceList, so both need at
		/// least five entries.
		/// </summary>
		public List<GameObject> m_rollList = new List<GameObject>();
		/// <summary>
		/// Set by SelectStick from the chosen item's name and copied to the Step7 sibling so the
		/// cup choice carries over.
		/// </summary>
		public int cupIndex;
		public GameObject cup_up;

		/// <summary>
		/// Seconds that all toggles stay disabled after CloseToggle, counted by WaitToggle.
		/// </summary>
		private float m_ToggleTotalTime = 1.2f;
		/// <summary>
		/// Starts true because Start opens the sprinkle panel, so a first sprinkle toggle event
		/// reporting isOn true is ignored as no change.
		/// </summary>
		private bool m_isOnSprincle = true;

		public IceScrollGameData m_iceData;
		public GameObject food;

		public GameObject deco;
		/// <summary>
		/// These four flags make the first placement in each category call MenuLayer.MakeFinish;
		/// the reset handler sets them back to true.
		/// </summary>
		private bool m_isFirstCreateSprincle =true;
		private bool m_isFirstCreateCandy =true;
		private bool m_isFirstCreateFruits =true;
		private bool m_isFirstCreateStick =true;
		public GameObject area;
		public GameObject toggleGroup;

		/// <summary>
		/// Currently highlighted item in each panel; used to skip reselecting the same item, to
		/// clear the old "right" marker, and by the Switch methods to decide whether tapping can
		/// resume.
		/// </summary>
		private GameObject m_prevSprincle;
		private GameObject m_prevCandy;
		private GameObject m_prevFruits;
		private GameObject m_prevStick;

		private float m_ToggleTimer;
		private bool m_isOnToggleWait;

		public GameObject sprincleScroll;
		public GameObject candyScroll;
		public GameObject fruitsScroll;
		public GameObject stickScroll;

		private bool m_isOnCandy;
		private bool m_isOnFruits;
		private bool m_isOnStick;

		public List<Toggle> toggleList;

		private bool m_isNextReady;

		private bool m_isSelectSprincle =false;
		private bool m_isSelectCandy =false;
		private bool m_isSelectFruits =false;
		private bool m_isSelectStick =false;

		/// <summary>
		/// Indices parsed from item names; -1 means nothing chosen yet and ends up in asset paths
		/// only if creation runs before any selection.
		/// </summary>
		private int m_SelectSprincle =-1;
		private int m_SelectCandy =-1;
		private int m_SelectFruits =-1;
		private int m_SelectStick =-1;

		/// <summary>
		/// Only while one of these is true does the matching Create method react to clicks;
		/// StopCreate clears all four together.
		/// </summary>
		private bool m_isCreateSprincle =false;
		private bool m_isCreateCandy =false;
		private bool m_isCreateFruits =false;
		private bool m_isCreateStick =false;

		private bool m_touchGuide = false;
		/// <summary>
		/// Shared by all four Select methods, so the praise voice plays on every second successful
		/// selection whatever the category.
		/// </summary>
		int ClickCount = 0;
		/// <summary>
		/// Realtime timestamps of the last spawn per category, used for a 0.3 second cooldown
		/// between taps.
		/// </summary>
		float m_CreateSprincleTime = 0f;
		float m_CreateCandyTime = 0f;
		float m_CreateFruitsTime = 0f;
		float m_CreateStickTime = 0f;

		public GameObject cupParticle;

		public LayerMask FoodLayerMask = -1;

		void Start () {
			for (int i = 0 ; i < 5; i++) {
				// Points each roll sprite at the cream image named by the matching ice entry.
				m_rollList[i].GetComponent<DynamicAsset>().url = "cream/"+m_iceData.m_iceList[i]+".png";
			}
			if (deco) {
				// Places the decoration parent on the food so spawned pieces share its origin.
				deco.transform.position = food.transform.position;
			}
			if (toggleGroup) {
				toggleGroup.SetActive(true);
				// Opening with the sprinkle panel also starts the 1.2 second toggle lock.
				CloseToggle();
				sprincleScroll.GetComponent<ScrollRectExtends>().Init();

				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in,1f,0);
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_time_to_decorate,1f,0);
			}
			showResetButton();
			// Subscribes to the base class's next-button event, handled by nextButtonClick below.
			_nextButtonClick += nextButtonClick;


		}

		void Update () {
			// Only the sprinkle, candy and fruit creators are polled here; the stick creation flag
			// is set elsewhere but no creator reads it.
			WaitToggle();
			CreateCandy();
			CreateFruits();
			CreateSprincle();
		}

		protected override void OnEnable() {
			base.OnEnable ();
			// Subscribed and unsubscribed in pairs so a disabled step does not react to reset
			// clicks.
			Messenger.AddListener ("EVENT_CLICK_RESET_BTN", onResetButtonClick);
		}

		protected override void OnDisable() {
			base.OnDisable ();
			Messenger.RemoveListener ("EVENT_CLICK_RESET_BTN", onResetButtonClick);
		}

		void onResetButtonClick() {
			//deco
			for (int i = 0; i < deco.transform.childCount; i++) {
				// Destroy is deferred to the end of the frame, so childCount and child indices
				// stay stable while this loop runs.
				GameObject.Destroy(deco.transform.GetChild(i).gameObject);
			}

			//check
			m_isFirstCreateCandy = true;
			// Clearing these lets the next placement in each category report MakeFinish again.
			m_isFirstCreateFruits = true;
			m_isFirstCreateSprincle = true;
			m_isFirstCreateStick = true;

		}

		void CreateSprincle(){
			if (!m_isCreateSprincle) {
				return;
			}
			// Cooldown: with the last spawn at 10.0 s, clicks before 10.3 s realtime are ignored.
			if (Time.realtimeSinceStartup - m_CreateSprincleTime < 0.3f) {
				return;
			}
			if (Input.GetMouseButtonDown (0)) {
				GuideManager.Instance.RemoveGuideTouch (-1);
				Collider2D[] collider = null;
				bool isTouch = false;
				// Only the first collider returned is checked, and sprinkles also accept the area
				// object as a target besides the food.
				collider = Physics2D.OverlapPointAll (Camera.main.ScreenToWorldPoint (Input.mousePosition), FoodLayerMask);
				if(collider != null && collider.Length > 0){
					if(collider[0].gameObject == food || collider[0].gameObject == area){
						isTouch = true;
					}
				}
				if(!isTouch){
					return;
				}
				AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound(), 1f, 0f);
				m_CreateSprincleTime = Time.realtimeSinceStartup;
				string prefabUrl = "decorations/sprinkles/icon/sprinkle"+m_SelectSprincle+".png";
				// Each accepted tap scatters seven sprinkles within ±0.8 world units of the tap
				// point.
				for (int t = 0; t < 7; t++) {
					GameObject clone = Instantiate(Resources.Load("Prefab/Deco")) as GameObject;
					clone.transform.SetParent(deco.transform);
					clone.transform.localScale = Vector3.one;
					clone.GetComponent<DecoTool>().isAutoFall = true;
					Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					// z is minus the child count over 10000, so each new piece gets a slightly
					// lower z; with 25 children the newest sits at -0.0025. The count already
					// includes this clone because it was parented above.
					clone.transform.position = new Vector3(pos.x+Random.Range(-0.8f,0.8f), pos.y+Random.Range(-0.8f,0.8f), -deco.transform.childCount / 10000f);
					clone.GetComponent<DynamicAsset>().url = prefabUrl;
				}
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_sprinkles,1f,0f);
				if (m_isFirstCreateSprincle) {
					m_isFirstCreateSprincle = false;

					//first deco
					if(menuLayer){
						menuLayer.MakeFinish(MenuLayer.decorations50g);
					}
				}
			}
		}

		void CreateCandy(){
			if (!m_isCreateCandy) {
				return;
			}
			if (Time.realtimeSinceStartup - m_CreateCandyTime < 0.3f) {
				return;
			}
			if (Input.GetMouseButtonDown (0)) {
				GuideManager.Instance.RemoveGuideTouch (-1);
				Collider2D[] collider = null;
				bool isTouch = false;
				collider = Physics2D.OverlapPointAll (Camera.main.ScreenToWorldPoint (Input.mousePosition), FoodLayerMask);
				if(collider != null && collider.Length > 0){
					// Candy and fruit accept only the food itself, unlike sprinkles which also
					// accept the area.
					if(collider[0].gameObject == food ){
						isTouch = true;
					}
				}
				if(!isTouch){
					return;
				}
				AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound(), 1f, 0f);
				m_CreateCandyTime = Time.realtimeSinceStartup;
				GameObject clone = Instantiate(Resources.Load("Prefab/Deco")) as GameObject;
				clone.transform.SetParent(deco.transform);
				clone.transform.localScale = Vector3.one;
				Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				clone.transform.position = new Vector3(pos.x, pos.y, -deco.transform.childCount / 10000f);
				string prefabUrl = "decorations/candy/"+m_SelectCandy+".png";
				clone.GetComponent<DynamicAsset>().url = prefabUrl;

				AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound(), 1f, 0f);
				if (m_isFirstCreateCandy) {
					m_isFirstCreateCandy = false;
					//first deco
					if(menuLayer){
						menuLayer.MakeFinish(MenuLayer.decorations50g);
					}
				}
			}
		}

		void CreateFruits(){
			if (!m_isCreateFruits) {
				return;
			}
			if (Time.realtimeSinceStartup - m_CreateFruitsTime < 0.3f) {
				return;
			}

			if (Input.GetMouseButtonDown (0)) {
				GuideManager.Instance.RemoveGuideTouch (-1);
				Collider2D[] collider = null;
				bool isTouch = false;
				collider = Physics2D.OverlapPointAll (Camera.main.ScreenToWorldPoint (Input.mousePosition), FoodLayerMask);
				if(collider != null && collider.Length > 0){
					if(collider[0].gameObject == food){
						isTouch = true;
					}
				}
				if(!isTouch){
					return;
				}
				AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound(), 1f, 0f);
				m_CreateFruitsTime = Time.realtimeSinceStartup;
				GameObject clone = Instantiate(Resources.Load("Prefab/Deco")) as GameObject;
				clone.transform.SetParent(deco.transform);
				// Fruit pieces are spawned at 0.6 scale, while candy and sprinkles use full scale.
				clone.transform.localScale = new Vector3(0.6f,0.6f,0.6f);
				Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				clone.transform.position = new Vector3(pos.x, pos.y, -deco.transform.childCount / 10000f);
				string prefabUrl = "decorations/fruits/"+m_SelectFruits+".png";
				clone.GetComponent<DynamicAsset>().url = prefabUrl;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound(), 1f, 0f);
				if (m_isFirstCreateFruits) {
					m_isFirstCreateFruits = false;

					//first deco
					if(menuLayer){
						menuLayer.MakeFinish(MenuLayer.decorations50g);
					}
				}
			
			}

		}
			

		public void SwitchCandy(Toggle tog){
			// Toggle callbacks can fire without a real change; comparing with the stored state
			// skips the panel animation in that case.
			if (tog.isOn == m_isOnCandy)        //状态未改变
				return;
			m_isOnCandy = tog.isOn;
			// CloseToggle calls StopCreate, which disables tapping in every category, so the lines
			// below re-enable it for this category only if an item was already chosen.
			CloseToggle();
			if (tog.isOn) {
				candyScroll.GetComponent<ScrollRectExtends>().Init();
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in,1f,0f);
			} else {
				candyScroll.GetComponent<ScrollRectExtends>().DisappearFunc(false);
			}
			if (m_prevCandy != null) {
				m_isCreateCandy = true;
			}
		}

		public void SwitchSprincle(Toggle tog){
			if(tog.isOn == m_isOnSprincle)		//状态未改变
				return;
			m_isOnSprincle = tog.isOn;			//记录状态
			CloseToggle();
			if (tog.isOn) {
				sprincleScroll.GetComponent<ScrollRectExtends>().Init();
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in,1f,0f);
			} else {
				sprincleScroll.GetComponent<ScrollRectExtends>().DisappearFunc(false);
			}
			if (m_prevSprincle != null) {
				m_isCreateSprincle = true;
			}
		}

		public void SwitchStick(Toggle tog){
			if (tog.isOn == m_isOnStick)        //状态未改变
				return;
			m_isOnStick = tog.isOn;
			CloseToggle();
			if (tog.isOn) {
				stickScroll.GetComponent<ScrollRectExtends>().Init();
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in,1f,0f);
			} else {
				stickScroll.GetComponent<ScrollRectExtends>().DisappearFunc(false);
			}
			if (m_prevStick != null) {
				m_isCreateStick = true;
			}
		}

		public void SwitchFruits(Toggle tog){
			if (tog.isOn == m_isOnFruits)        //状态未改变
				return;
			m_isOnFruits = tog.isOn;
			CloseToggle();
			if (tog.isOn) {
				fruitsScroll.GetComponent<ScrollRectExtends>().Init();
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in,1f,0f);
			} else {
				fruitsScroll.GetComponent<ScrollRectExtends>().DisappearFunc(false);
			}
			if (m_prevFruits != null) {
				m_isCreateFruits = true;
			}
		}

		/// <summary>
		/// Disables every toggle and starts the wait that WaitToggle later ends; with an empty list
		/// no wait is started.
		/// </summary>
		void CloseToggle(){
			StopCreate();
			if (toggleList.Count > 0) {
				for (int i = 0; i < toggleList.Count; i++) {
					toggleList [i].enabled = false;
				}
				m_isOnToggleWait = true;
			}
		}

		void OpenToggle(){
			if (toggleList.Count > 0) {
				for (int i = 0; i < toggleList.Count; i++) {
					toggleList [i].enabled = true;
				}
			}
		}

		void WaitToggle(){
			if (!m_isOnToggleWait) {
				return;
			}
			// The check runs before the increment, so the toggles come back on the frame after the
			// accumulated time reaches 1.2 s.
			if (m_ToggleTimer >= m_ToggleTotalTime) {
				m_isOnToggleWait = false;
				m_ToggleTimer = 0;
				OpenToggle ();
			} else {
				m_ToggleTimer += Time.deltaTime;
			}

		}

		//选中糖果回调
		public void SelectCandy (GameObject go) {
			// Reselecting the highlighted item does nothing; comparison is by object name.
			if (m_prevCandy != null && m_prevCandy.name == go.name) {
				return;
			}
			Debug.Log ("======OnClickCallback");
			RewardManager rm = candyScroll.GetComponent<RewardManager>();
			if (rm != null) {
				// When the reward manager reports true, this method returns with the previous
				// selection, index and highlight left unchanged.
				bool isSuccess = rm.Requeset(go,0,true);
				Debug.Log ("======request==="+isSuccess);
				if(isSuccess){
					return;
				}
			}
			// This flag is set below and cleared at the end of the method, so it is only true
			// while this method runs.
			if (m_isSelectCandy) {
				return;
			}
			GuideManager.Instance.ShowGuideTouch(food.transform.position + new Vector3(0,1f,0), true,0f);
			m_isSelectCandy = true;
			// Item names must be integer strings; int.Parse throws a FormatException otherwise.
			m_SelectCandy = int.Parse(go.name);

			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button,1f,0);
			// Alternates: with ClickCount 0 it becomes 1 and no praise plays; with 1 it resets to
			// 0 and the praise voice plays.
			if(ClickCount>=1){
				ClickCount = 0;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3(),1f,0);
			}
			else{
				ClickCount++;
			}

			//select reset
			if (m_prevCandy != null) {
				m_prevCandy.transform.Find("right").gameObject.SetActive (false);
			}

			//refresh current select
			go.transform.Find("right").gameObject.SetActive (true);
			m_prevCandy = go;

			//create when can
			m_isCreateCandy = true;

			//first deco
			if (!m_touchGuide) {
				m_touchGuide = true;
			}
			//end
			if(!m_isNextReady){
				m_isNextReady = true;
				StepEnd ();
				if (menuLayer) {
					menuLayer.MakeFinish(MenuLayer.decorations50g);
				}
			}

			m_isSelectCandy =false;
		}

		//选中配料回调
		public void SelectFruits (GameObject go) {
			if (m_prevFruits != null && m_prevFruits.name == go.name) {
				return;
			}
			Debug.Log ("======OnClickCallback");
			RewardManager rm = fruitsScroll.GetComponent<RewardManager>();
			if (rm != null) {
				bool isSuccess = rm.Requeset(go,0,true);
				Debug.Log ("======request==="+isSuccess);
				if(isSuccess){
					return;
				}
			}
			if (m_isSelectFruits) {
				return;
			}
			// Points the touch guide one unit above the food; CreateX removes it on the next
			// click.
			GuideManager.Instance.ShowGuideTouch(food.transform.position + new Vector3(0,1f,0), true,0f);
			m_isSelectFruits = true;
			m_SelectFruits = int.Parse(go.name);

			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button,1f,0);
			if(ClickCount>=1){
				ClickCount = 0;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3(),1f,0);
			}
			else{
				ClickCount++;
			}

			//select reset
			if (m_prevFruits != null) {
				m_prevFruits.transform.Find("right").gameObject.SetActive (false);
			}
			//refresh current select
			go.transform.Find("right").gameObject.SetActive (true);
			m_prevFruits = go;

			//create when can
			m_isCreateFruits = true;

			//first deco
			if (!m_touchGuide) {
				m_touchGuide = true;
			}
			//end
			if(!m_isNextReady){
				m_isNextReady = true;
				StepEnd ();
			}
			m_isSelectFruits =false;
		}

		//选中配料回调
		public void SelectSprincle (GameObject go) {
			if (m_prevSprincle != null && m_prevSprincle.name == go.name) {
				return;
			}


			Debug.Log ("======OnClickCallback");
			RewardManager rm = sprincleScroll.GetComponent<RewardManager>();
			if (rm != null) {
				bool isSuccess = rm.Requeset(go,0,true);
				Debug.Log ("======request==="+isSuccess);
				if(isSuccess){
					return;
				}
			}
			if (m_isSelectSprincle) {
				return;
			}
			GuideManager.Instance.ShowGuideTouch(food.transform.position + new Vector3(0,1f,0), true,0f);
			m_isSelectSprincle = true;
			m_SelectSprincle = int.Parse(go.name);
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button,1f,0);
			if(ClickCount>=1){
				ClickCount = 0;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3(),1f,0);
			}
			else{
				ClickCount++;
			}

			//select reset
			if (m_prevSprincle != null) {
				m_prevSprincle.transform.Find("right").gameObject.SetActive (false);
			}

			//refresh current select
			go.transform.Find("right").gameObject.SetActive (true);
			m_prevSprincle = go;

			//create when can
			m_isCreateSprincle = true;

			//first deco
			if (!m_touchGuide) {
				m_touchGuide = true;
			}
			//end
			if(!m_isNextReady){
				m_isNextReady = true;
				StepEnd ();
			}
			m_isSelectSprincle = false;
		}

		//选中配料回调
		public void SelectStick (GameObject go) {
			if (m_prevStick != null && m_prevStick.name == go.name) {
				return;
			}
			Debug.Log ("======OnClickCallback");
			RewardManager rm = stickScroll.GetComponent<RewardManager>();
			if (rm != null) {
				bool isSuccess = rm.Requeset(go,0,true);
				Debug.Log ("======request==="+isSuccess);
				if(isSuccess){
					return;
				}
			}
			if (m_isSelectStick) {
				return;
			}
			// Unlike the other categories, picking a cup shows no touch guide; it plays a particle
			// burst and swaps the cup sprite.
			m_isSelectStick = true;
			m_SelectStick = int.Parse(go.name);
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button,1f,0);
			//particle
			cupParticle.GetComponent<Particle2DSystem>().Play();
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling,1f,0);
			cupIndex = int.Parse(go.name);
			//select reset
			if (m_prevStick != null) {
				m_prevStick.transform.Find("right").gameObject.SetActive (false);
			}

			//refresh current select
			go.transform.Find("right").gameObject.SetActive (true);
			m_prevStick = go;
			cup_up.GetComponent<DynamicAsset>().url = "decorations/cup/cup"+cupIndex+".png";
			// Needs a sibling named "Step7" carrying Step7_modify; otherwise this line throws a
			// NullReferenceException.
			base.transform.parent.Find("Step7").GetComponent<Step7_modify>().cupIndex = cupIndex;

			//create when can
			m_isCreateStick = true;

			//first deco
			if (!m_touchGuide) {
				m_touchGuide = true;
			}
			//end
			if(!m_isNextReady){
				m_isNextReady = true;
				StepEnd ();
			}
			m_isSelectStick = false;
		}

		void StopCreate(){
			m_isCreateCandy = false;
			m_isCreateFruits = false;
			m_isCreateSprincle = false;
			m_isCreateStick = false;
		}
		/// <summary>
		/// Hides the toggles and closes whichever panels are active before leaving; CloseToggle
		/// here also stops all tap creation.
		/// </summary>
		void nextButtonClick(){
			AudioManager.Instance.StopAll(false);
			hideResetButton();
			if (toggleGroup) {
				toggleGroup.SetActive(false);
				CloseToggle();
				if(sprincleScroll.activeSelf){
					sprincleScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
				}
				if(candyScroll.activeSelf){
					candyScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
				}
				if(fruitsScroll.activeSelf){
					fruitsScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
				}
				if(stickScroll.activeSelf){
					stickScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
				}
			}
			StartCoroutine(GotoStep());
		}

		IEnumerator GotoStep(){
			// The 0.1 second pause uses scaled time, so a zero timeScale would hold the step
			// change.
			yield return new WaitForSeconds(0.1f);
			goStep(7);
		}

	}
}
