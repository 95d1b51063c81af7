/*
 * Runs the decorating step for the bread. Start points the bread and the three cheese images at
 * textures numbered by the earlier mold and color choices, and it shows a touch guide on the
 * bread. BreadBreak then splits the bread, slides the halves together and opens the toggle bar of
 * syrup, candy, fruit and sprinkle lists. Each toggle change slides its list in or out and locks
 * all toggles for 1.2 seconds, which Update counts down through WaitToggle. Picking an item either
 * applies a syrup at once or arms one of the Create methods to place that item on later clicks
 * over the waffle; the first pick ends the step. The next button hides the bars, and 0.1 s later
 * Test copies the choices to Step10 and moves on.
 */
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

namespace module.Lv1 {
	public class Step9 : StepBase {
		public GameObject Bread;
		public GameObject Cheese;
		public GameObject bg;
		public GameObject sprincleScroll;
		public GameObject candyScroll;
		public GameObject fruitsScroll;
		public GameObject syrupScroll;
		public GameObject waffle;
		public GameObject syrup;
		public GameObject syrup1;
		public GameObject deco;
		public GameObject area;
		public GameObject toggleGroup;
		/// <summary>
		/// CloseToggle disables these and OpenToggle enables them again once the wait ends; an
		/// empty list skips both and never starts the wait.
		/// </summary>
		public List<Toggle> toggleList;
		/// <summary>
		/// Numbers read in Start and BreadBreak to build texture paths, e.g. selectMold 2 gives
		/// Lv1_Step8/2.png and bake2.png, and copied on to Step10 in Test.
		/// </summary>
		public int selectMold;
		public int selectColor1;
		public int selectColor2;
		public int selectColor3;

		/// <summary>
		/// The last chosen item in each list; its ok marker is switched off when another item is
		/// chosen, and a non-null candy, fruit or sprinkle lets its toggle turn placing back on.
		/// </summary>
		private GameObject m_prevSprincle;
		private GameObject m_prevCandy;
		private GameObject m_prevFruits;
		private GameObject m_prevSyrup;
		
		private float m_ToggleTimer;//组件开关手动计时器
		/// <summary>
		/// Length of the toggle lock in seconds; at 60 fps the timer gains about 0.0167 per frame,
		/// so roughly 72 frames pass before the toggles come back.
		/// </summary>
		private float m_ToggleTotalTime = 1.2f;
		private bool m_isOnToggleWait;
		
		/// <summary>
		/// Syrup starts true because BreadBreak opens the syrup list; each Switch method compares
		/// against these flags to ignore a call that brings no change.
		/// </summary>
		private bool m_isOnSyrup = true;
		private bool m_isOnSprincle;
		private bool m_isOnCandy;
		private bool m_isOnFruits;
		/// <summary>
		/// Shared by all four Select methods, so only one pick completes the step until reset sets
		/// it back to false.
		/// </summary>
		private bool m_isNextReady;
		/// <summary>
		/// Re-entry guards: each Select method sets its own flag on entry past the reward check and
		/// clears it at the end.
		/// </summary>
		private bool m_isSelectSprincle;
		private bool m_isSelectCandy;
		private bool m_isSelectFruits;
		private bool m_isSelectSyrup;
		/// <summary>
		/// Let the matching Create method place items on clicks; a pick or a toggle change after a
		/// pick sets them, and StopCreate clears all three.
		/// </summary>
		private bool m_isCreateSprincle;
		private bool m_isCreateCandy;
		private bool m_isCreateFruits;

		/// <summary>
		/// Cleared by the first placement or syrup choice and set again by onResetButtonClick.
		/// </summary>
		private bool m_isFirstCreateSprincle= true;
		private bool m_isFirstCreateCandy = true;
		private bool m_isFirstCreateFruits = true;
		private bool m_isFirstSelectSyrup = true;
		
		/// <summary>
		/// Set by the first candy, fruit or sprinkle pick; once set, each sprinkle placement
		/// removes the touch guide.
		/// </summary>
		private bool m_touchGuide;
		/// <summary>
		/// Counts picks across all lists: every second pick plays the praise sound and restarts the
		/// count, e.g. picks 1 to 4 play it on the 2nd and the 4th.
		/// </summary>
		private int ClickCount;
		/// <summary>
		/// Stay -1 until a pick; each then holds the number parsed from the chosen item's name.
		/// </summary>
		private int m_SelectSprincle = -1;
		private int m_SelectCandy = -1;
		private int m_SelectFruits = -1;
		private int m_SelectSyrup = -1;
		public int SelectMakerNum = 3;
		/// <summary>
		/// The default of -1 sets every layer bit, so hits on any layer count unless the inspector
		/// narrows the mask.
		/// </summary>
		public LayerMask FoodLayerMask = -1;
		/// <summary>
		/// Real time of the last placement of each kind; any click within 0.3 s of it is ignored.
		/// </summary>
		private float m_CreateSprincleTime;
		private float m_CreateCandyTime;
		private float m_CreateFruitsTime;
		void Start () {
			// Paths carry the chosen numbers, e.g. selectColor1 = 4 gives Lv1_Step10/cheese4.png.
			Bread.transform.Find ("1").GetComponent<DynamicAsset> ().url = "Lv1_Step8/" + selectMold + ".png";
			Bread.transform.Find ("2").GetComponent<DynamicAsset> ().url = "Lv1_Step8/bake" + selectMold + ".png";
			Cheese.transform.Find ("cheese1").GetComponent<DynamicAsset> ().url = "Lv1_Step10/cheese"+selectColor1+".png";
			Cheese.transform.Find ("cheese2").GetComponent<DynamicAsset> ().url = "Lv1_Step10/cheese" + selectColor2 + ".png";
			Cheese.transform.Find ("cheese3").GetComponent<DynamicAsset> ().url = "Lv1_Step10/cheese" + selectColor3 + ".png";

			if (bg) {
				bg.GetComponent<DynamicAsset> ().url = "bg/bg1.png";
			}

			GuideManager.Instance.ShowGuideTouch (Bread.transform.position, true);
			// nextButtonClick is added to the inherited delegate in Start rather than OnEnable, so
			// re-enabling the step does not add it again.
			_nextButtonClick += nextButtonClick;
		}
		void Update() {
			// The Create calls that follow each return at once unless their own flag is set.
			WaitToggle();//点击组件开始计时
			CreateCandy();
			CreateFruits();
			CreateSprincle();
		}
		protected override void OnEnable() {
			base.OnEnable();

			Messenger.AddListener("EVENT_CLICK_RESET_BTN", onResetButtonClick);
		}
			
		protected override void OnDisable() {
			base.OnDisable();

			Messenger.RemoveListener("EVENT_CLICK_RESET_BTN", onResetButtonClick);
		}

		void onResetButtonClick() {
			// Destroy takes effect only at the end of the frame, so childCount stays the same
			// during the loop and indexing by i reaches every placed item.
			for (int i = 0; i < deco.transform.childCount; i++) {
				Destroy(deco.transform.GetChild(i).gameObject);
			}

			// Empty urls clear both syrup images; with m_SelectSyrup back at -1, Step10 receives
			// -1 unless a new syrup is picked.
			syrup.GetComponent<DynamicAsset>().url = string.Empty;
            syrup1.GetComponent<DynamicAsset>().url = string.Empty;

			if (menuLayer) {
				// Undoes the done mark that the first pick set through MakeFinish.
				menuLayer.ResetFinish(MenuLayer.decorations50g);
			}
				
			m_isFirstCreateCandy = true;
			m_isFirstCreateFruits = true;
			m_isFirstCreateSprincle = true;
			m_isFirstSelectSyrup = true;
			m_SelectSyrup = -1;
			// The next pick marks the ingredient done again.
			m_isNextReady = false;
			// The cleared syrup is no longer chosen, so picking it again applies it.
			if (m_prevSyrup != null) {
				m_prevSyrup.transform.Find ("ok").gameObject.SetActive (false);
				m_prevSyrup = null;
			}
		}

		//摔煎饼
		public void BreadBreak() {
			GuideManager.Instance.RemoveAllGuides ();
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_spring,1f,0f);

			// Hides the whole and baked images and shows the two halves with mold textures, e.g.
			// mold 3 uses bake3_1.png and bake3_2.png.
			Bread.transform.Find ("1").gameObject.SetActive (false);
			Bread.transform.Find ("2").gameObject.SetActive (false);

			GameObject breadLeft = Bread.transform.Find ("break_1").gameObject;
			GameObject breadRight = Bread.transform.Find ("break_2").gameObject;
			breadLeft.SetActive (true);
			breadRight.SetActive (true);
			breadLeft.GetComponent<DynamicAsset> ().url = "Lv1_Step10/bake"+selectMold+"_1.png";
			breadRight.GetComponent<DynamicAsset> ().url = "Lv1_Step10/bake"+selectMold+"_2.png";

			Sequence seq = DOTween.Sequence ();
			// Join runs both moves together, bringing both halves to local x = 0 over 1.5 s; the
			// callback runs only after both finish.
			seq.Append (breadLeft.transform.DOLocalMoveX (0f, 1.5f));
			seq.Join (breadRight.transform.DOLocalMoveX (0f, 1.5f));
			seq.AppendCallback (delegate {
				// The bread collider comes on only after the halves meet, and the deco container
				// is moved to the waffle's position.
				Bread.GetComponent<PolygonCollider2D> ().enabled = true;
				if(deco){
					deco.transform.position = waffle.transform.position;
				}
				if(toggleGroup){
					toggleGroup.SetActive(true);
					// CloseToggle locks the toggles for 1.2 s while the syrup list slides in,
					// which matches m_isOnSyrup starting true.
					CloseToggle();
					syrupScroll.GetComponent<ScrollRectExtends>().Init();
					AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in,1f,0f);
					AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_time_to_decorate,1f,0f);
				}
			});

		}
		/// <summary>
		/// A click over the waffle or the area object drops seven auto-falling sprinkles, scattered
		/// up to 0.8 units around the point in x and y, at half scale.
		/// </summary>
		private void CreateSprincle(){
			if (m_isCreateSprincle == false) {
				return;
			}
			// The gap is measured in real time, so the time scale does not change it.
			if (Time.realtimeSinceStartup - m_CreateSprincleTime < 0.3f) {
				return;
			}
			if (Input.GetMouseButtonDown (0)) {
				Collider2D[] hits = null;
				bool ok = false;
				hits = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition),FoodLayerMask);
				if (hits != null && hits.Length>0) {
					// Only the first overlap is checked, so a click counts only when the waffle or
					// the area comes first in the returned array.
					if (hits [0].gameObject == waffle || hits [0].gameObject == area) {
						ok = true;
					}
				}
				if (ok == false) {
					return;
				}
				if (m_touchGuide) {
					// The guide is removed only after a pick has set m_touchGuide.
					GuideManager.Instance.RemoveGuideTouch ();
				}
				m_CreateSprincleTime = Time.realtimeSinceStartup;
				string url = "decorations/sprinkles/icon/sprinkle" + m_SelectSprincle + ".png";
				for (int j = 0; j < 7; j++) {
					GameObject deco = null;
					deco = Instantiate (Resources.Load ("Prefab/Deco")) as GameObject;
					deco.transform.SetParent (this.deco.transform);
					deco.transform.localScale = Vector3.one;
					deco.GetComponent<DecoTool> ().isAutoFall = true;
					var posReal = Camera.main.ScreenToWorldPoint (Input.mousePosition);
					// z drops by 0.0001 for each child, e.g. 140 children give z = -0.014, so
					// overlapping pieces are ordered by when they were created.
					deco.transform.position = new Vector3 (posReal.x+Random.Range(-0.8f,0.8f),posReal.y+Random.Range(-0.8f,0.8f), 0 - (this.deco.transform.childCount) / 10000f);
					deco.GetComponent<DynamicAsset> ().url = url;
					// The scale is set again after the url, so each sprinkle ends at 0.5.
					deco.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				}

				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_sprinkles,1f,0f);

				if (m_isFirstCreateSprincle) {
					m_isFirstCreateSprincle = false;
				}
			}
		}
		/// <summary>
		/// Places one candy exactly at the click point, at full scale; unlike sprinkles, only a hit
		/// on the waffle counts.
		/// </summary>
		private void CreateCandy(){
			if (m_isCreateCandy == false) {
				return;
			}
			if (Time.realtimeSinceStartup - m_CreateCandyTime < 0.3f) {
				return;
			}
			if (Input.GetMouseButtonDown (0)) {
				Collider2D[] hits = null;
				bool ok = false;
				hits = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition),FoodLayerMask);
				if (hits != null && hits.Length>0) {
					if (hits [0].gameObject == waffle) {
						ok = true;
					}
				}
				if (ok == false) {
					return;
				}
				m_CreateCandyTime = Time.realtimeSinceStartup;
				GameObject deco = null;
				deco = Instantiate (Resources.Load ("Prefab/Deco")) as GameObject;
				deco.transform.SetParent (this.deco.transform);
				deco.transform.localScale = Vector3.one;
				var posReal = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				deco.transform.position = new Vector3 (posReal.x,posReal.y, 0 - (this.deco.transform.childCount) / 10000f);
				string url = "decorations/candy/" + m_SelectCandy + ".png";
				deco.GetComponent<DynamicAsset> ().url = url;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound(),1f,0f);

				if (m_isFirstCreateCandy) {
					m_isFirstCreateCandy = false;
				}
			}
		}
		/// <summary>
		/// Works like CreateCandy but only hits on the waffle count, the fruit ends at half scale,
		/// and it uses the fruits texture folder.
		/// </summary>
		private void CreateFruits(){
			if (m_isCreateFruits == false) {
				return;
			}
			if (Time.realtimeSinceStartup - m_CreateFruitsTime < 0.3f) {
				return;
			}
			if (Input.GetMouseButtonDown (0)) {
				Collider2D[] hits = null;
				bool ok = false;
				hits = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition),FoodLayerMask);
				if (hits != null && hits.Length>0) {
					if (hits [0].gameObject == waffle) {
						ok = true;
					}
				}
				if (ok == false) {
					return;
				}
				m_CreateFruitsTime = Time.realtimeSinceStartup;
				GameObject deco = null;
				deco = Instantiate (Resources.Load ("Prefab/Deco")) as GameObject;
				deco.transform.SetParent (this.deco.transform);
				deco.transform.localScale = Vector3.one;
				var posReal = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				deco.transform.position = new Vector3 (posReal.x,posReal.y, 0 - (this.deco.transform.childCount) / 10000f);
				deco.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				string url = "decorations/fruits/" + m_SelectFruits + ".png";
				deco.GetComponent<DynamicAsset> ().url = url;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound(),1f,0f);
				if (m_isFirstCreateFruits) {
					m_isFirstCreateFruits = false;
				}
			}
		}

		/// <summary>
		/// Receives the toggle with its new state; an unchanged state returns at once, otherwise
		/// the state is stored, all placing stops, the toggles lock and the list slides in or out.
		/// </summary>
		public void SwitchSyrup(Toggle tog){
			if (tog.isOn == m_isOnSyrup)
				return;
			m_isOnSyrup = tog.isOn;
			CloseToggle();
			if (tog.isOn) {
				syrupScroll.GetComponent<ScrollRectExtends> ().Init ();
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_selection_bar_move_in, 1f, 0f);
			} else {
				syrupScroll.GetComponent<ScrollRectExtends> ().DisappearFunc ();
			}
		}
		public void SwitchCandy(Toggle tog){
			if (tog.isOn == m_isOnCandy)
				return;
			m_isOnCandy = tog.isOn;
			CloseToggle();
			if (tog.isOn) {
				candyScroll.GetComponent<ScrollRectExtends> ().Init ();
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_selection_bar_move_in, 1f, 0f);
			} else {
				candyScroll.GetComponent<ScrollRectExtends> ().DisappearFunc ();
			}
			// After CloseToggle stops placing, candy placing comes back on whenever a candy was
			// chosen before, whether the toggle turned on or off.
			if (m_prevCandy != null) {
				m_isCreateCandy = true;
			}
		}
		public void SwitchSprincle(Toggle tog){
			if (tog.isOn == m_isOnSprincle){
				return;
			}
			m_isOnSprincle = tog.isOn;
			CloseToggle();
			if (tog.isOn) {
				sprincleScroll.GetComponent<ScrollRectExtends> ().Init ();
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_selection_bar_move_in, 1f, 0f);
			} else {
				sprincleScroll.GetComponent<ScrollRectExtends> ().DisappearFunc ();
			}
			if (m_prevSprincle != null) {
				m_isCreateSprincle = true;
			}
		}
		public void SwitchFruits(Toggle tog){
			if (tog.isOn == m_isOnFruits){
				return;
			}
			m_isOnFruits = tog.isOn;
			CloseToggle();
			if (tog.isOn) {
				fruitsScroll.GetComponent<ScrollRectExtends> ().Init ();
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_selection_bar_move_in, 1f, 0f);
			} else {
				fruitsScroll.GetComponent<ScrollRectExtends> ().DisappearFunc ();
			}
			if (m_prevFruits != null) {
				m_isCreateFruits = true;
			}
		}
		/// <summary>
		/// The wait flag is set only when there are toggles, so WaitToggle has nothing to count for
		/// an empty list.
		/// </summary>
		private void CloseToggle(){
			StopCreate ();
			if (toggleList.Count > 0) {
				for (int i = 0; i < toggleList.Count; i++) {
					toggleList [i].enabled = false;
				}
				m_isOnToggleWait = true;
			}
		}
		private void OpenToggle(){
			if (toggleList.Count > 0) {
				for (int i = 0; i < toggleList.Count; i++) {
					toggleList [i].enabled = true;
				}
			}
		}
	
		/// <summary>
		/// Counts with Time.deltaTime, so unlike the placement gap it follows the time scale; at
		/// 1.2 s it zeroes the timer and enables the toggles.
		/// </summary>
		private void WaitToggle(){
			if (!m_isOnToggleWait) {
				return;
			}
			if (m_ToggleTimer >= m_ToggleTotalTime) {
				m_isOnToggleWait = false;
				m_ToggleTimer = 0;
				OpenToggle ();
			} else {
				m_ToggleTimer += Time.deltaTime;
			}
		}

		/// <summary>
		/// Handles a click on a candy item. Choosing the current item again returns; then a
		/// RewardManager on the list is asked first, and a true result from Requeset ends the pick
		/// there.
		/// </summary>
		public void SelectCandy(GameObject go){
			if (m_prevCandy != null) {
				if (m_prevCandy.name == go.name) {
					return;
				}
			}

			Debug.Log ("======OnClickCallback");
			RewardManager temp1 = candyScroll.GetComponent<RewardManager> ();
			if (temp1 != null) {
				var ret1 = temp1.Requeset (go);
				Debug.Log ("======request==="+ret1);
				if (ret1) {
					return;
				}
			}

			if (m_isSelectCandy) {
				return;
			}
			m_isSelectCandy = true;
			// The item name has to be a number, e.g. "7" later loads decorations/candy/7.png.
			m_SelectCandy = int.Parse(go.name);
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button,1f,0f);
			if (ClickCount >= 1) {
				ClickCount = 0;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3(),1f,0f);
			} else {
				ClickCount++;
			}
			if (m_prevCandy != null) {
				m_prevCandy.transform.Find ("ok").gameObject.SetActive (false);
			}	
			// Each item needs a child named ok, which marks the current choice.
			go.transform.Find ("ok").gameObject.SetActive (true);
			m_prevCandy = go;
			m_isCreateCandy = true;
			if (m_touchGuide == false) {
				m_touchGuide = true;
			}

			// The first pick in any category, and the first after a reset, completes the step: it
			// marks the ingredient done, shows reset and calls StepEnd.
			if (m_isNextReady == false) {
				if (menuLayer) {
					menuLayer.MakeFinish (MenuLayer.decorations50g);
				}

				m_isNextReady = true;
				showResetButton();
				StepEnd();
			}
			m_isSelectCandy = false;
		}
		/// <summary>
		/// Unlike the other picks, syrup applies at once with no placement mode: both syrup images
		/// get textures from the number, e.g. 2 gives 2.png and 2_1.png.
		/// </summary>
		public void SelectSyrup(GameObject go){
			if(m_prevSyrup != null){
				if(m_prevSyrup.name == go.name){
					return;
				}
			}
			Debug.Log ("======OnClickCallback");
			RewardManager temp1 = syrupScroll.GetComponent<RewardManager> ();
			if (temp1 != null) {
				var ret1 = temp1.Requeset (go);
				Debug.Log ("======request==="+ret1);
				if (ret1) {
					return;
				}
			}
			if (m_isSelectSyrup) {
				return;
			}
			m_isSelectSyrup = true;
			m_SelectSyrup = int.Parse(go.name);

			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button,1f,0f);
			if (ClickCount >= 1) {
				ClickCount = 0;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3(),1f,0f);
			} else {
				ClickCount++;
			}
			if(m_prevSyrup != null){
				m_prevSyrup.transform.Find ("ok").gameObject.SetActive (false);
			}	
			go.transform.Find ("ok").gameObject.SetActive (true);
			m_prevSyrup = go;
			string url = "Lv1_Step9/syrup/" + m_SelectSyrup + ".png";
			string url1 = "Lv1_Step9/syrup/" + m_SelectSyrup + "_1.png";
			syrup.GetComponent<DynamicAsset>().url = url;
			syrup1.GetComponent<DynamicAsset>().url = url1;
			if (m_isFirstSelectSyrup) {
				m_isFirstSelectSyrup = false;
			}
			if (m_isNextReady == false) {
				if (menuLayer) {
					menuLayer.MakeFinish (MenuLayer.decorations50g);
				}

				m_isNextReady = true;
				showResetButton();
				StepEnd();
			}
			m_isSelectSyrup = false;
		}

		/// <summary>
		/// Same flow as SelectCandy for the fruit list; the parsed number later picks
		/// decorations/fruits/N.png.
		/// </summary>
		public void SelectFruits(GameObject go){
			if(m_prevFruits != null){
				if(m_prevFruits.name == go.name){
					return;
				}
			}
			Debug.Log ("======OnClickCallback");
			RewardManager temp1 = fruitsScroll.GetComponent<RewardManager> ();
			if (temp1 != null) {
				var ret1 = temp1.Requeset (go);
				Debug.Log ("======request==="+ret1);
				if (ret1) {
					return;
				}
			}
			if (m_isSelectFruits) {
				return;
			}
			m_isSelectFruits = true;
			m_SelectFruits = int.Parse(go.name);

			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button,1f,0f);
			if (ClickCount >= 1) {
				ClickCount = 0;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3(),1f,0f);
			} else {
				ClickCount++;
			}
			if(m_prevFruits != null){
				m_prevFruits.transform.Find ("ok").gameObject.SetActive (false);
			}	
			go.transform.Find ("ok").gameObject.SetActive (true);
			m_prevFruits = go;
			m_isCreateFruits = true;
			if (m_touchGuide == false) {
				m_touchGuide = true;
			}

			if (m_isNextReady == false) {
				if (menuLayer) {
					menuLayer.MakeFinish (MenuLayer.decorations50g);
				}

				m_isNextReady = true;
				showResetButton();
				StepEnd();
			}
			m_isSelectFruits = false;
		}

		public void SelectSprincle(GameObject go){
			if(m_prevSprincle != null){
				if(m_prevSprincle.name == go.name){
					return;
				}
			}
			Debug.Log ("======OnClickCallback");
			RewardManager temp1 = sprincleScroll.GetComponent<RewardManager> ();
			if (temp1 != null) {
				var ret1 = temp1.Requeset (go);
				Debug.Log ("======request==="+ret1);
				if (ret1) {
					return;
				}
			}
			if (m_isSelectSprincle) {
				return;
			}
			m_isSelectSprincle = true;
			// A touch guide appears on the area as soon as the pick passes the reward check and
			// the guard.
			GuideManager.Instance.ShowGuideTouch (area.transform.position, true);
			m_SelectSprincle = int.Parse(go.name);
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button,1f,0f);
			if (ClickCount >= 1) {
				ClickCount = 0;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3(),1f,0f);
			} else {
				ClickCount++;
			}
			if(m_prevSprincle != null){
				m_prevSprincle.transform.Find ("ok").gameObject.SetActive (false);
			}	
			go.transform.Find ("ok").gameObject.SetActive (true);
			m_prevSprincle = go;
			m_isCreateSprincle = true;
			if (m_touchGuide == false) {
				m_touchGuide = true;
			}

			if (m_isNextReady == false) {
				if (menuLayer) {
					menuLayer.MakeFinish (MenuLayer.decorations50g);
				}

				m_isNextReady = true;
				showResetButton();
				StepEnd();
			}
			m_isSelectSprincle = false;
		}
		private void StopCreate(){
			m_isCreateCandy = false;
			m_isCreateFruits = false;
			m_isCreateSprincle = false;
		}
		/// <summary>
		/// Hides reset and the toggle bar, stops placing, and forces out any list that is still
		/// active with DisappearFunc(true) before the background switches to the eat image.
		/// </summary>
		private void nextButtonClick(){
			hideResetButton();
			if(toggleGroup){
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
				if(syrupScroll.activeSelf){
					syrupScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
				}
			}
			if (bg) {
				bg.GetComponent<DynamicAsset> ().url = "UI/Eat/eat.png";
			}

			// Invoke finds Test by name, so renaming Test would break the hand-off to Step10
			// without an error from the compiler.
			Invoke ("Test", 0.1f);
		}
		private void Test(){
			// Step10 must be a sibling under the same parent; mold, syrup and the three colors are
			// all copied before goStep(10).
			var target = this.transform.parent.Find ("Step10");
			target.GetComponent<Step10> ().selectMold = selectMold;
			target.GetComponent<Step10> ().SelectSyrup = m_SelectSyrup;
			target.GetComponent<Step10> ().color1 = selectColor1;
			target.GetComponent<Step10> ().color2 = selectColor2;
			target.GetComponent<Step10> ().color3 = selectColor3;

			AudioManager.Instance.PlaySoundEffect( SoundConfig.Sound_clock_claps ,1f,0);

            goStep(10);
		}
	}
}
