/*
 * Runs the chocolate-topping step: the player picks a chocolate pen from a scrolling list, drags
 * it over the ice cream, and paints a chocolate layer until enough of it is covered. A pick in
 * onIcePenClick slides the pen into place and makes it draggable. While the pen is dragged,
 * onHoverCollision feeds the pen's trigger point into the painter and its completion checker. Each
 * drag end clears the canvas, so coverage must reach 0.85 within one stroke. Once it does,
 * beginPaintChocolate spawns the topping sprite, stores the chosen chocolate in the shared
 * m_iceData and ends the step.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

namespace icecreamrolls
{
	public class Step3 : StepBase {

		public GameObject m_icePenScroll;

		public GameObject m_chPen;

		public GameObject m_chocholate;

		public GameObject m_machine;

		public GameObject m_choSpawn;

		/// <summary>
		/// Ice images on the machine; Start reads indices 0 to 4 of this array and of
		/// m_iceData.m_iceList whenever the array is non-empty, so it needs at least five entries.
		/// </summary>
		public GameObject[] m_dys;

		/// <summary>
		/// Shared step data: the ice list is read here, and m_cho is written when the topping is
		/// placed.
		/// </summary>
		public IceScrollGameData m_iceData;

		public GameObject m_painter;
		public GameObject m_particle;
		public float m_penPaintTime = 1.5f;

		/// <summary>
		/// Sorting order for the next spawned topping; it grows by one per spawn, so each new
		/// topping draws above the previous one.
		/// </summary>
		private int m_sortLayer  = 2;

		/// <summary>
		/// Index of the last picked pen, -1 before any pick; picking the same index again is
		/// ignored.
		/// </summary>
		private int m_penIndex = -1;

		private GameObject m_preObj;

		/// <summary>
		/// False while the pen slides in after a pick, which blocks further picks until that tween
		/// completes.
		/// </summary>
		private bool m_isCanTouch = true;

		private bool m_finish = false;
		private BaseObject baseObj;

		int m_counter = 0;
		/// <summary>
		/// Set once coverage is reached, so the following beginPaintChocolate call places the
		/// topping instead of only squeezing.
		/// </summary>
		bool m_isFinished = false;

		/// <summary>
		/// Set to 1 once the pen's looping squeeze tween has started, so one stroke never stacks a
		/// second loop; dropping the pen ends the loop and resets it to 0.
		/// </summary>
		private int m_scale = 0;
		/// <summary>
		/// Becomes 1 when the current drag starts a stroke, so the texture load runs once per drag;
		/// drag end resets it.
		/// </summary>
		int count = 0;

		int m_tag = -1;
		/// <summary>
		/// 1 while a spawned topping sits under m_choSpawn; the next hover destroys it before
		/// painting again.
		/// </summary>
		int ice_count=0;

		/// <summary>
		/// Any tag in this list makes beginPaintChocolate return at once.
		/// </summary>
		List<int> m_chList = new List<int>();

		void Start() {
			m_icePenScroll.SetActive (true);
			m_icePenScroll.GetComponent<ScrollRectExtends> ().InitAllReverse (-3f);
			m_icePenScroll.GetComponent<CupIceScrollView> ().m_onIceBowlClick += onIcePenClick;
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Slide_the_sight,1f,0);
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_now_lets_add_some_chocolate, 1f, 0);

			m_chocholate.GetComponent<ChPenLogic> ().OnHoverEvent += paintChocolate;
			if (m_dys.Length > 0) {
				for (int i = 0; i < 5; i++) {
					m_dys [i].GetComponent<DynamicAsset> ().url = "iceOnMachine/icecream" + m_iceData.m_iceList [i] + ".png";
				}
			}
			m_chPen.GetComponent<DragTool> ().m_onHoverCollisions += onHoverCollision;
			UGUIDrag chPenDrag = m_chPen.GetComponent<UGUIDrag>();
			chPenDrag.OnEndDragAction += onEndDragAction;
			chPenDrag.OnBeginDragAction += onBeginDragAction;
			this._nextButtonClick += nextButtonClik;
		}

		/// <summary>
		/// Turns the pen 180 degrees about z for pouring and removes any guide on screen.
		/// </summary>
		void onBeginDragAction(UGUIDrag ed,UnityEngine.EventSystems.PointerEventData poE){
			GuideManager.Instance.RemoveAllGuides ();
			m_chPen.transform.eulerAngles = new Vector3 (0, 0, 180);
		}

		/// <summary>
		/// Ends a stroke: clears the canvas and the coverage checker, stops the squeeze loop and
		/// its sound, and sets the pen upright with flag 0. The next hover therefore starts a fresh
		/// stroke, and coverage does not carry over between drags.
		/// </summary>
		void onEndDragAction(UGUIDrag ed,UnityEngine.EventSystems.PointerEventData poE){
			count = 0;
			m_painter.gameObject.SetActive (true);
			m_painter.GetComponent<RenderTexturePainter> ().ResetCanvas ();
			m_painter.GetComponent<PaintCompleteChecker> ().Reset ();
			m_scale = 0;
			// The squeeze loop ends with the stroke, and the pen goes back to its own size.
			DOTween.Rewind ("penSqueeze");
			DOTween.Kill ("penSqueeze");
			ed.transform.GetComponent<BaseObject> ().flag = 0;
			m_chPen.transform.eulerAngles = new Vector3 (0, 0, 0);
			AudioManager.Instance.StopMusicByPath (SoundConfig.Sound_squeeze_chocolate_syrup);
		}

		/// <summary>
		/// Called for each hover of the pen over the target. The BaseObject flag works as a small
		/// state machine: 0 means no stroke yet, -1 is held while the stroke starts, and 1 means
		/// painting.
		/// </summary>
		void onHoverCollision(GameObject go){
			AudioManager.Instance.PlayMusic (SoundConfig.Sound_squeeze_chocolate_syrup, 1, true);
			print ("------------------------------");
			if (ice_count == 1) {
				ice_count--;
				Destroy (m_choSpawn.transform.GetChild (0).gameObject);
			}
			baseObj = go.GetComponent<BaseObject> ();
			if (baseObj.flag == 0 && count == 0) {
				baseObj.flag = -1;
				count = 1;
				// The coroutine sets sourceTexture only when loading finishes, not within this
				// call.
				StartCoroutine (SpriteLoader.LoadTexture (SpriteLoader.ResourceType.StreamingAssets, "chocolatePen/chocolate" + baseObj.tag + ".png", (Texture2D texute) => {
					m_painter.GetComponent<RenderTexturePainter> ().sourceTexture = texute;}));
				beginPaintChocolate ( go.transform.GetComponent<BaseObject>().tag);
				baseObj.flag = 1;
			} else if (baseObj.flag == 1) {
				Vector3 point = go.transform.Find ("trigger").transform.position;
				Camera cam = Camera.main;//获取整个UI的摄像头
				// The painter and the checker are given screen coordinates, so the trigger's world
				// position first goes through the main camera.
				point = cam.WorldToScreenPoint (point);
				m_painter.GetComponent<RenderTexturePainter> ().Drawing (point,null,false);
				m_painter.GetComponent<PaintCompleteChecker> ().Drawing (point);

				float progress = m_painter.GetComponent<PaintCompleteChecker> ().Progress;
				// Reaching 0.85 makes drag possible again and hides the painter. m_isFinished is
				// set before beginPaintChocolate so that this call spawns the topping.
				if(progress>=0.85){
					if (m_finish) {
						return;
					}
					AudioManager.Instance.StopMusicByPath (SoundConfig.Great4_1());
					AudioManager.Instance.StopMusicByPath (SoundConfig.Sound_squeeze_chocolate_syrup);
					m_finish = true;
					go.GetComponent<UGUIDrag>().enabled = true;
					go.GetComponent<UGUIDrag> ().canDrag = true;

					m_painter.gameObject.SetActive (false);
					go.transform.GetComponent<BaseObject> ().flag = 0;

					m_finish = false;

					m_isFinished = true;
					beginPaintChocolate(go.transform.GetComponent<BaseObject> ().tag);
					m_particle.GetComponent<Particle2DSystem> ().Play ();
					AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_bling, 1, 0f);
					m_chPen.transform.DOMove (new Vector3 (10f, 0f, 0f), 0.5f).OnComplete (() => {
						m_chPen.SetActive (false);
					});
					m_chPen.SetActive (false);
					m_icePenScroll.GetComponent<ScrollRectExtends> ().enabled = false;
				}
			}
		}
			
		void nextButtonClik(){
			Messenger.DispatchEvent ("EVENT_HIDE_TAP");

			m_chPen.SetActive (false);
			goStep (4);
		}
		/// <summary>
		/// Moves the "right" marker to the new item, loads pen image tag + 1 and slides the pen in.
		/// Only when the slide completes is the pen draggable and given tag index + 1, which
		/// onHoverCollision uses for the chocolate texture path.
		/// </summary>
		void onIcePenClick(GameObject go,int index) {
			if (m_penIndex == index) {
				return;
			}
			if (!m_isCanTouch) {
				return;
			}
			AudioManager.Instance.PlaySoundEffect (SoundConfig.LoadingSound (), 1, 0f);
			m_isCanTouch = false;
			int tag = go.GetComponent<BaseObject> ().tag;
			m_penIndex = index;
			m_tag = tag;
			if (m_preObj != null) {
				m_preObj.transform.Find ("right").gameObject.SetActive (false);
			}
			m_preObj = go;
			Debug.Log("goooooooo" + go.name);
			go.transform.Find ("right").gameObject.SetActive (true);
			m_chPen.transform.GetComponent<DynamicAsset> ().url = "chocolatePen/pen/pen" + (tag + 1) + ".png";
			m_chPen.transform.position = new Vector3 (30f, -0.36f, 0f);
			m_chPen.transform.DOLocalMove (new Vector3 (260f, 65f, 0f), 0.65f).OnComplete (() => {
				m_chPen.GetComponent<UGUIDrag> ().canDrag = true;
				m_chPen.GetComponent<UGUIDrag> ().enabled = true;
				m_chPen.transform.GetComponent<BaseObject>().tag = index + 1;
				m_isCanTouch = true;
				if(m_counter==0){
					GuideManager.Instance.ShowGuideMove(new Vector3(2.1f,0.38f,0f),m_machine.transform.position+new Vector3(0f,1f,0f),true,0f);
					m_counter++;
				}
			});
		}

		/// <summary>
		/// Reacts only to the object named "chPen", starting the squeeze with the picked item's
		/// tag.
		/// </summary>
		void paintChocolate(GameObject go){
			if (go.name == "chPen") {
				beginPaintChocolate (m_tag);
			} 
		}

		/// <summary>
		/// Starts the looping squeeze at most once per stroke. With m_isFinished set, it records
		/// the tag in m_iceData.m_cho, spawns the topping prefab with the next sorting order, hides
		/// the pen list and calls StepEnd. Clearing m_isFinished keeps a second call from spawning
		/// again.
		/// </summary>
		void beginPaintChocolate(int tag){
			if (m_chList.Contains (tag)) {
				return;
			}
			if (m_scale == 0) {
				m_scale++;
				m_chPen.transform.DOScaleX (0.6f,0.3f).SetEase (Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetId ("penSqueeze");
			}
			if (m_isFinished) {
				ice_count++;
				m_scale = 0;
				m_iceData.m_cho = tag;
				GameObject obj = (GameObject)Instantiate ( Resources.Load ("Prefab/chocolate"));
				obj.transform.SetParent (m_choSpawn.transform);
				obj.GetComponent<SpriteRenderer>().sortingOrder = m_sortLayer++;
				obj.GetComponent<DynamicAsset> ().url = "chocolatePen/chocolate" + tag + ".png";
				obj.transform.localPosition = new Vector3 (0.06f, -0.33f, 0);
				obj.transform.localScale = new Vector3 (0.48f,0.35f,0);

				m_isFinished = false;
				m_icePenScroll.GetComponent<ScrollRectExtends>().DisappearFunc (true);
				StepEnd();
			}
		}

		// Update is called once per frame
		void Update () {
		}

		/// <summary>
		/// Puts the dragged sprite and every child sprite on the "UI" sorting layer.
		/// </summary>
		void onPenDrag(MySpriteDrag sdag){
			sdag.GetComponent<SpriteRenderer> ().sortingLayerName = "UI";
			SpriteRenderer[] renders = sdag.GetComponentsInChildren<SpriteRenderer> ();
			foreach (SpriteRenderer render in renders) {
				render.sortingLayerName = "UI";
			}
		}
		void onPenDragEndDrag(MySpriteDrag sdag){
		}
	}
}
