/*
 * Runs a decoration step in which the player picks a category toggle (candy, sprinkles or fruits),
 * picks an item from that category's scroll, then taps the food to place copies of it as children
 * of deco. Start passes the mould, chocolate and stick indices to the sibling Step11 and builds
 * the food and stick asset paths from them. Each frame Update advances the toggle cooldown and
 * polls the three create methods, each of which acts only while its create flag is set. Any toggle
 * switch clears all create flags and locks the toggles for 1.2 seconds. The first item selected
 * calls StepEnd once, and the next button hides the menus and moves to step 11.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

namespace marshmallow
{
	public class Step10 : StepBase
	{
		public GameObject bg;
		public GameObject sprincleScroll;
		public GameObject candyScroll;
		public GameObject fruitsScroll;
		public GameObject food;
		public GameObject deco;
		public GameObject area;
		public GameObject stick;
		public GameObject toggleGroup;
		/// <summary>
		/// Copied to Step11 in Start and used there to build the food and stick asset paths.
		/// </summary>
		public int mouldIndex;
		public int chocolateIndex;
		public int stickCountIndex;
		/// <summary>
		/// A LayerMask of -1 has every bit set, so by default the tap test sees colliders on all
		/// layers.
		/// </summary>
		public LayerMask FoodLayerMask = -1;
		public List<Toggle> toggleList;

		private GameObject m_prevSprincle;
		private GameObject m_prevCandy;
		private GameObject m_prevFruits;
		/// <summary>
		/// Toggle lock: while m_isOnToggleWait is set, m_ToggleTimer gains deltaTime until it
		/// reaches this total.
		/// </summary>
		private float m_ToggleTotalTime = 1.2f;
		private float m_ToggleTimer = 0;
		private bool m_isOnToggleWait = false;
		/// <summary>
		/// Starts true to match the candy scroll opened in Start, so a first "on" event for candy
		/// is ignored.
		/// </summary>
		private bool m_isOnCandy = true;
		private bool m_isOnSprincle = false;
		private bool m_isOnFruits = false;
		/// <summary>
		/// Guards StepEnd so it runs only on the first successful selection of any category.
		/// </summary>
		private bool m_isNextReady = false;
		/// <summary>
		/// Set and cleared within one Select call, so each of these flags only blocks a call that
		/// re-enters while that call is still running.
		/// </summary>
		private bool m_isSelectSprincle = false;
		private bool m_isSelectCandy = false;
		private bool m_isSelectFruits = false;
		/// <summary>
		/// Gate the per-frame tap handling in the matching Create method.
		/// </summary>
		private bool m_isCreateSprincle = false;
		private bool m_isCreateCandy = false;
		private bool m_isCreateFruits = false;
		/// <summary>
		/// True after Start or a reset, so the first placement of each kind calls MakeFinish.
		/// </summary>
		private bool m_isFirstCreateSprincle = true;
		private bool m_isFirstCreateCandy = true;
		private bool m_isFirstCreateFruits = true;
		private bool m_touchGuide = false;
		/// <summary>
		/// Alternates on each successful selection: 0 becomes 1 silently, then 1 becomes 0 and
		/// plays the extra sound, so every second pick plays it.
		/// </summary>
		private int ClickCount = 0;

		/// <summary>
		/// -1 until an item is picked, then the integer parsed from the item's name, used as the
		/// asset file name.
		/// </summary>
		private int m_SelectSprincle = -1;
		private int m_SelectCandy = -1;
		private int m_SelectFruits = -1;

		/// <summary>
		/// realtimeSinceStartup of the last placement, used for a 0.3 second cooldown between taps.
		/// </summary>
		private float m_CreateSprincleTime = 0;
		private float m_CreateCandyTime = 0;
		private float m_CreateFruitsTime = 0;

		private void Start()
		{
			// Throws if no sibling named Step11 exists, because .gameObject is read on the result
			// of Find.
			GameObject StepObj = transform.parent.Find("Step11").gameObject;
			StepObj.GetComponent<Step11>().stickCountIndex = stickCountIndex;
			StepObj.GetComponent<Step11>().chocolateIndex = chocolateIndex;
			StepObj.GetComponent<Step11>().mouldIndex = mouldIndex;
			if (food)
			{
				// For example mouldIndex 2 and chocolateIndex 3 give
				// "4MarshmallowWands/8/2/chocolate3.png".
				food.GetComponent<DynamicAsset>().url = "4MarshmallowWands/8/" + mouldIndex + "/chocolate" + chocolateIndex+".png";
			}
			if (stick) {
				stick.GetComponent<DynamicAsset>().url = "4MarshmallowWands/7/stick" + stickCountIndex + ".png";
			}
			if (deco)
			{
				// Aligns the decoration parent with the food; this line reads food without
				// checking it for null.
				deco.transform.position = food.transform.position;
			}
			if(toggleGroup){
				toggleGroup.SetActive (true);
				// Starts the 1.2 second toggle lock and clears the create flags while the candy
				// scroll opens.
				CloseToggle ();
				candyScroll.GetComponent<ScrollRectExtends> ().Init ();
			}

			showResetButton ();

			_nextButtonClick += nextButtonClick;
		}

		private void Update()
		{
			// The lock is advanced before the create methods run, and each create method returns
			// at once unless its flag is set.
			WaitToggle ();
			CreateCandy ();
			CreateFruits ();
			CreateSprincle ();

		}


		protected override void OnEnable()
		{
			base.OnEnable();
			Messenger.AddListener("EVENT_CLICK_RESET_BTN", onResetButtonClick);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			Messenger.RemoveListener("EVENT_CLICK_RESET_BTN", onResetButtonClick);
		}

		private void onResetButtonClick()
		{
			// Destroy is deferred to the end of the frame, so childCount does not shrink during
			// this loop and every index stays valid.
			for (int i = 0; i < deco.transform.childCount; i++) {
				Destroy (deco.transform.GetChild (i).gameObject);
			}

			// Re-arms MakeFinish for the next placement of each kind.
			m_isFirstCreateCandy = true;
			m_isFirstCreateFruits = true;
			m_isFirstCreateSprincle = true;
		}



	private void CreateSprincle(){
			if (!m_isCreateSprincle) {
				return;
			}

			// For example, a last placement at 5.0 and a tap at 5.2 gives 0.2, which is under 0.3,
			// so the tap is ignored.
			if (Time.realtimeSinceStartup - m_CreateSprincleTime < 0.3f) {
				return;
			}

		
			if (Input.GetMouseButtonDown (0) ) {
				// Runs on every press that passes the cooldown, even one that misses the food.
				GuideManager.Instance.RemoveGuideTouch ();
				Collider2D[] ColliderList = null;
				bool isHitDrag = false;
				ColliderList = Physics2D.OverlapPointAll (Camera.main.ScreenToWorldPoint(Input.mousePosition),FoodLayerMask);
				if (ColliderList != null && ColliderList.Length > 0) {
					// Only the first collider returned is checked; sprinkles accept food or area,
					// while candy and fruits accept only food.
					if (ColliderList [0].gameObject == food || ColliderList [0].gameObject == area) {
						isHitDrag = true;			
					}
				}

				if (!isHitDrag)  {	
					return;
				}

				// The timestamp is set only on a hit, so a miss does not start the cooldown.
				m_CreateSprincleTime = Time.realtimeSinceStartup;

			
				GameObject trueDeco = null;
				string url = "4MarshmallowWands/9/sprincle/" + m_SelectSprincle + ".png";
				// Each tap scatters seven sprinkle pieces within 0.8 world units of the touch on
				// each axis.
				for(int i = 0;i<7;i++){
					trueDeco = Instantiate (Resources.Load ("Prefab/Deco")) as GameObject;
					trueDeco.transform.SetParent (deco.transform);
					trueDeco.transform.localScale = Vector3.one;
					trueDeco.GetComponent<DecoTool> ().isAutoFall = true;

					Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					// The z value falls with each added child, for example -0.005 at 50 children,
					// so newer decorations sit nearer the camera and draw in front.
					trueDeco.transform.position = new Vector3(pos.x+UnityEngine.Random.Range(-0.8f,0.8f),pos.y+UnityEngine.Random.Range(-0.8f,0.8f),-deco.transform.childCount/10000f);
					trueDeco.GetComponent<DynamicAsset> ().url = url;
				}

			// Played once per tap, not once per piece.
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_sprinkles);	

			if (m_isFirstCreateSprincle) {
				m_isFirstCreateSprincle = false;

				
				if (menuLayer) {
					menuLayer.MakeFinish (MenuLayer.decorations50g);
				}
			}
			}
		}

	private void CreateCandy(){


			if (!m_isCreateCandy) {
				return;
			}

			if (Time.realtimeSinceStartup - m_CreateCandyTime < 0.3f) {
				return;
			}
				
			if (Input.GetMouseButtonDown (0) ) {

				GuideManager.Instance.RemoveGuideTouch ();
				Collider2D[] ColliderList = null;
				bool isHitDrag = false;
				ColliderList = Physics2D.OverlapPointAll (Camera.main.ScreenToWorldPoint(Input.mousePosition),FoodLayerMask);
				if (ColliderList != null && ColliderList.Length > 0) {
					if (ColliderList [0].gameObject == food) {
						isHitDrag = true;			
					}
				}

				if (!isHitDrag)  {	
					return;
				}

				m_CreateCandyTime = Time.realtimeSinceStartup;

				GameObject trueDeco = null;
				trueDeco = Instantiate (Resources.Load ("Prefab/Deco")) as GameObject;
				trueDeco.transform.SetParent (deco.transform);
				trueDeco.transform.localScale = Vector3.one;

				Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				trueDeco.transform.position = new Vector3(pos.x,pos.y,-deco.transform.childCount/10000f);
				// m_SelectCandy is always parsed before m_isCreateCandy is first set, so this path
				// never uses -1.
				string url = "decorations/candy/" + m_SelectCandy + ".png";
				trueDeco.GetComponent<DynamicAsset>().url = url;

			AudioManager.Instance.PlaySoundEffect (SoundConfig.LoadingSound ());

			if (m_isFirstCreateCandy) {
				m_isFirstCreateCandy = false;

				
				if (menuLayer) {
					menuLayer.MakeFinish (MenuLayer.decorations50g);
				}
			}
			}
		}

		private void CreateFruits(){
			if (!m_isCreateFruits) {
				return;
			}

			if (Time.realtimeSinceStartup - m_CreateFruitsTime < 0.3f) {
				return;
			}

			if (Input.GetMouseButtonDown (0) ) {
				GuideManager.Instance.RemoveGuideTouch ();
				Collider2D[] ColliderList = null;
				bool isHitDrag = false;
				ColliderList = Physics2D.OverlapPointAll (Camera.main.ScreenToWorldPoint(Input.mousePosition),FoodLayerMask);
				if (ColliderList != null && ColliderList.Length > 0) {
					if (ColliderList [0].gameObject == food) {
						isHitDrag = true;			
					}
				}

				if (!isHitDrag)  {	
					return;
				}

				m_CreateFruitsTime = Time.realtimeSinceStartup;

				GameObject trueDeco = null;
				trueDeco = Instantiate (Resources.Load ("Prefab/Deco")) as GameObject;
				trueDeco.transform.SetParent (deco.transform);
				trueDeco.transform.localScale = Vector3.one;

				Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				trueDeco.transform.position = new Vector3(pos.x,pos.y,-deco.transform.childCount/10000f);
				string url = "decorations/fruits/" + m_SelectFruits + ".png";

				// Replaces the unit scale set above, so fruit pieces appear at 0.6 size.
				trueDeco.transform.localScale = new Vector3(0.6f,0.6f,0.6f);
				trueDeco.GetComponent<DynamicAsset>().url = url;
			AudioManager.Instance.PlaySoundEffect (SoundConfig.LoadingSound ());


				if (m_isFirstCreateFruits) {
				m_isFirstCreateFruits = false;

				
				if (menuLayer) {
					menuLayer.MakeFinish (MenuLayer.decorations50g);
				}
			}
			}
		}

		public void SwitchCandy(Toggle tog){
			// Drops events that carry the state already recorded, so a repeated "on" or "off" does
			// nothing.
			if (tog.isOn == m_isOnCandy) {
				return;
			}

			m_isOnCandy = tog.isOn;
			// Clears all three create flags, so taps place nothing while the scroll animates and
			// the toggles are locked.
			CloseToggle ();

			if (tog.isOn) {
				candyScroll.GetComponent <ScrollRectExtends>().Init();
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_selection_bar_move_in);
			} else {
				candyScroll.GetComponent <ScrollRectExtends>().DisappearFunc(false);
			}

			// Sets the flag whether the toggle turned on or off, so the flags left set after a
			// switch depend on which toggle event runs last, because each call first clears all
			// three through CloseToggle.
			if (m_prevCandy != null) {
				m_isCreateCandy = true;
			}
		}

		public void SwitchSprincle(Toggle tog){
			if (tog.isOn == m_isOnSprincle) {
				return;
			}

			m_isOnSprincle = tog.isOn;
			CloseToggle ();

			if (tog.isOn) {
				sprincleScroll.GetComponent <ScrollRectExtends>().Init();
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_selection_bar_move_in);
			} else {
				sprincleScroll.GetComponent <ScrollRectExtends>().DisappearFunc(false);
			}

			if (m_prevSprincle != null) {
				m_isCreateSprincle = true;
			}
		}

		public void SwitchFruits(Toggle tog){
			if (tog.isOn == m_isOnFruits) {
				return;
			}

			m_isOnFruits = tog.isOn;
			CloseToggle ();

			if (tog.isOn) {
				fruitsScroll.GetComponent <ScrollRectExtends>().Init();
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_selection_bar_move_in);

			} else {
				fruitsScroll.GetComponent <ScrollRectExtends>().DisappearFunc(false);
			}

			if (m_prevFruits != null) {
				m_isCreateFruits = true;
			}
		}

		private void CloseToggle(){
			StopCreate ();
			// With an empty list no toggle is disabled and no lock starts.
			if (toggleList.Count > 0) {
				for (int i = 0; i < toggleList.Count; i++) {
					toggleList[i].enabled = false;
				}
				m_isOnToggleWait = true;
			}
		}

		private void OpenToggle(){
			if (toggleList.Count > 0) {
				for (int i = 0; i < toggleList.Count; i++) {
					toggleList[i].enabled = true;
				}
			}
		}

		private void WaitToggle(){
			if (!m_isOnToggleWait) {
				return;
			}

			// At 60 frames per second the 1.2 second lock lasts about 72 frames.
			if (m_ToggleTimer >= m_ToggleTotalTime) {
				m_isOnToggleWait = false;
				m_ToggleTimer = 0;
				OpenToggle ();
				return;
			} else {
				m_ToggleTimer += Time.deltaTime;
			}
		}


		public void SelectCandy(GameObject go){
			// Picking the item that is already selected, compared by name, changes nothing.
			if (m_prevCandy != null && m_prevCandy.name == go.name) {
				return;
			}

			Debug.Log ("======OnClickCallback");
			RewardManager rw = candyScroll.GetComponent<RewardManager>();
			if (rw != null) {
				// When Requeset returns true the selection ends here, with no index, highlight or
				// create flag changed.
				bool isRequest = rw.Requeset (go, 0);
				Debug.Log ("======request==="+isRequest);
				if (isRequest) {
					return;
				}
			}


			if (m_isSelectCandy) {
				return;
			}
					
		
			GuideManager.Instance.ShowGuideTouch (food.transform.position);
			m_isSelectCandy = true;
			// Item names must be integer strings; int.Parse throws a FormatException otherwise.
			m_SelectCandy = int.Parse(go.name);

			AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_click_button);

			if (ClickCount >= 1) {
				ClickCount = 0;
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Great4_3());
			} else {
				ClickCount ++;
			}

			if (m_prevCandy != null) {
				// The "right" child marks the selected item, so the old mark is hidden before the
				// new one is shown.
				m_prevCandy.transform.Find ("right").gameObject.SetActive (false);
			}
			go.transform.Find ("right").gameObject.SetActive (true);
			m_prevCandy = go;
			m_isCreateCandy = true;

			if (!m_touchGuide) {
				m_touchGuide = true;
			}

			if (!m_isNextReady) {
				m_isNextReady = true;
				StepEnd ();
			}

			m_isSelectCandy = false;
		}


		public void SelectFruits(GameObject go){

			// Same flow as SelectCandy, using the fruits scroll and fruit state.
			if (m_prevFruits != null && m_prevFruits.name == go.name) {
				return;
			}

			Debug.Log ("======OnClickCallback");
			RewardManager rw = fruitsScroll.GetComponent<RewardManager>();
			if (rw != null) {
				bool isRequest = rw.Requeset (go, 0);
				Debug.Log ("======request==="+isRequest);
				if (isRequest) {
					return;
				}
			}


			if (m_isSelectFruits) {
				return;
			}

			GuideManager.Instance.ShowGuideTouch (food.transform.position);
			m_isSelectFruits = true;
			m_SelectFruits = int.Parse(go.name);

			AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_click_button);

			if (ClickCount >= 1) {
				ClickCount = 0;
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Great4_3());
			} else {
				ClickCount ++;
			}

			if (m_prevFruits != null) {
				m_prevFruits.transform.Find ("right").gameObject.SetActive (false);
			}
			go.transform.Find ("right").gameObject.SetActive (true);
			m_prevFruits = go;
			m_isCreateFruits = true;

			if (!m_touchGuide) {
				m_touchGuide = true;
			}

			if (!m_isNextReady) {
				m_isNextReady = true;
				StepEnd ();
			}

			m_isSelectFruits = false;

		}

		public void SelectSprincle(GameObject go){


			// Same flow as SelectCandy, using the sprinkles scroll and sprinkle state.
			if (m_prevSprincle != null && m_prevSprincle.name == go.name) {
				return;
			}

			Debug.Log ("======OnClickCallback");
			RewardManager rw = sprincleScroll.GetComponent<RewardManager>();
			if (rw != null) {
				bool isRequest = rw.Requeset (go, 0);
				Debug.Log ("======request==="+isRequest);
				if (isRequest) {
					return;
				}
			}


			if (m_isSelectSprincle) {
				return;
			}
			
			GuideManager.Instance.ShowGuideTouch (food.transform.position);
			m_isSelectSprincle = true;
			m_SelectSprincle = int.Parse(go.name);

			AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_click_button);

			if (ClickCount >= 1) {
				ClickCount = 0;
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Great4_3());
			} else {
				ClickCount ++;
			}

			if (m_prevSprincle != null) {
				m_prevSprincle.transform.Find ("right").gameObject.SetActive (false);
			}
			go.transform.Find ("right").gameObject.SetActive (true);
			m_prevSprincle = go;
			m_isCreateSprincle = true;

			if (!m_touchGuide) {
				m_touchGuide = true;
			}

			if (!m_isNextReady) {
				m_isNextReady = true;
				StepEnd ();
			}

			m_isSelectSprincle = false;

		}

		/// <summary>
		/// Clears all three create flags, so no further taps place decorations until a Select or
		/// Switch sets one again.
		/// </summary>
		private void StopCreate(){
			m_isCreateCandy = false;
			m_isCreateFruits = false;
			m_isCreateSprincle = false;
		}

		private void nextButtonClick()
		{
			hideResetButton ();
			if(toggleGroup){
				toggleGroup.SetActive (false);
				CloseToggle ();

				// Only active scrolls are told to disappear, with true here where the switch
				// handlers pass false.
				if (sprincleScroll.activeSelf) {
					sprincleScroll.GetComponent <ScrollRectExtends>().DisappearFunc(true);
				}

				if (candyScroll.activeSelf) {
					candyScroll.GetComponent <ScrollRectExtends>().DisappearFunc(true);
				}

				if (fruitsScroll.activeSelf) {
					fruitsScroll.GetComponent <ScrollRectExtends>().DisappearFunc(true);
				}
			}

			// The coroutine waits 0.1 seconds before calling goStep(11).
			StartCoroutine (GotoStep ());
		}

		private IEnumerator GotoStep()
		{
			yield return new WaitForSeconds (0.1f);
			goStep (11);
		}
	}

}
