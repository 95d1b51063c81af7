/*
 * Runs the flavour-filling step: the player picks a flavour scoop from a sliding list, drags it
 * over one of five plate slots on the machine, and paints that slot until 82% is covered, after
 * which the slot keeps that flavour and records it in m_iceGamedata. Drag and hover handlers feed
 * onHoverCollision and scoopOnMachine, and both lead into beginPaint, which keeps per-slot state
 * in m_curArea, m_stayIceIndex and each plate's IsIcePaintFlag. When all five slots are done the
 * list slides away and the machine switch works; switching on runs showIce, which after five
 * seconds swaps in the frozen images and ends the step.
 */
namespace icecreamrolls
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using DG.Tweening;
	using UnityEngine; 
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	public class Step2 : StepBase {

		public GameObject m_iceBowl;

		public GameObject m_machine;

		public LoopScrollView m_iceScrollView;

		public GameObject scrollView;


		public GameObject m_menuLayer;
		private int m_counter = 0;

		public GameObject m_scoop;

		public ScoopPaintLogic[] m_spLogics;

		public GameObject[] m_iceOnPlates;

		private int m_areaTag;

		/// <summary>
		/// Number of plate slots whose fill has completed; reaching 5 unlocks the machine switch.
		/// </summary>
		private int m_isAllPaintCount=0;

		public GameObject m_ice;

		public GameObject m_machineBtn;

		public GameObject m_machineLight;

		private bool m_isSwitchOn=false;

		private bool m_isMachineWoring=false;

		public GameObject m_iceShow;

		public GameObject m_iceOnpate;

		public IceScrollGameData m_iceGamedata;


		private GameObject[] m_ices;

		public GameObject[] m_scoops;

		public GameObject[]m_snows;


		public GameObject[] m_painters;

		public GameObject m_particle;

		public GameObject m_painter;

		private BaseObjectTwo baseObj;

		private bool m_finish=false;

		public GameObject m_particleSnow;

		private UGUIDrag m_spoonDrag;



		private int m_bowlIndex=-1;

		private bool m_canPaintIce=false;

		private GameObject m_bowl;

		/// <summary>
		/// Zero-based flavour of the chosen bowl, taken from its BaseObject tag; image paths add
		/// one.
		/// </summary>
		private int m_tag;

		private bool m_isStartPainting=false;


		private bool m_isPaintingFinished=false;

		private int m_dofade;

	   
		private bool m_swithBtngreen=true;

		private float m_paintTotalTime=1.5f;

		private bool m_isIceShow=false;

		private bool m_isBtnCanClick=false;


		private bool m_isCanTouch=true;

		/// <summary>
		/// 0 until showIce's body has run for the current switch-on, then 1.
		/// </summary>
		private int m_iceShowCount=0;

		/// <summary>
		/// One-based plate slot being filled, or -1 when none; while it is set, scoops for other
		/// slots are ignored.
		/// </summary>
		private int m_curArea=-1;

		/// <summary>
		/// Zero-based flavour locked to the current fill, or -1; hovers with another flavour do
		/// nothing.
		/// </summary>
		private int m_stayIceIndex=-1;

		private float m_iceShowTime=4;

		/// <summary>
		/// False while a slot is being filled, so no bowl can be picked mid-fill.
		/// </summary>
		private bool m_bowlCanClick=true;
		// Use this for initialization
		void Start () {
			AudioManager.Instance.PlayMusic (SoundConfig.Sound_freezer_running, 1, true);


			m_isAllPaintCount = 0;

		   // All the flavours slide in together from 4 world units to the left.
		   scrollView.GetComponent<ScrollRectExtends>().InitAllReverse(-4);



			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Slide_the_sight,1f);
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_see_all_ice_cream_mixtures);


			if (m_scoop && m_scoop.GetComponent<MySpriteDrag> ()) {
				m_scoop.GetComponent<MySpriteDrag> ().OnBeginDragAction += onSnoopDrag;
				m_scoop.GetComponent<MySpriteDrag> ().OnEndDragAction += onSnoopEndDrag;
			}
			// Handlers are hooked only when the first scoop is active, and then on eight scoops,
			// each with its ice child hidden.
			if (m_scoops [0].activeSelf) {
				for (int i = 0; i < 8; i++) {
					m_scoops [i].GetComponent<UGUIDrag> ().transform.Find("ice").gameObject.SetActive (false);
					m_scoops [i].GetComponent<UGUIDrag> ().OnBeginDragAction += onScoopBeginDragAction;
					m_scoops [i].GetComponent<UGUIDrag> ().OnEndDragAction += onScoopEndDragAction;
				}
			}




			if(m_ice)
			{
			 m_ice.gameObject.SetActive(false);
			}


			// Five hover sources, one per plate slot, like m_iceOnPlates and m_painters.
			for(int i =0;i<5;i++)
			{
				m_spLogics[i].OnHoverEvent+=scoopOnMachine;
			}

			for (int i = 0; i < 5;i++) {
			  m_iceOnPlates [i].GetComponent<SpriteRenderer> ().enabled = false;
			}

			if (m_iceShow) {
				m_iceShow.SetActive(false);
			}


			InvokeRepeating ("showSwitchLight", 0.5f, 0.3f);


			_nextButtonClick+=nextButtonClick;

			m_iceShowCount = 0;

			m_particleSnow.GetComponent<Particle2DSystem> ().Play ();

			Invoke("MaskInit",0.1f);
		}

		private void MaskInit()
		{
			foreach (Transform child in scrollView.GetComponent<ScrollRectExtends>().content) {
				Debug.Log ("test+++++++++++++  " + child.name);
				// A child with a rewardIcon is locked: its mask shows and its scoop can't be
				// dragged until CheckIfLocked unlocks it.
				if (child.Find ("rewardIcon") != null) {
					Debug.Log ("test---------  " + child.name);
					child.Find ("mask").gameObject.SetActive (true);
					child.Find ("IceCreamLiquid/snoop").GetComponent<UGUIDrag> ().enabled = false;
				}
			}
		}
		private void onHoverCollision(GameObject go )
		{
			print("!!!!!!!!!!!!!!!!!!");

			if (m_canPaintIce) {


				// The object's tag minus one is compared with the locked flavour, so tag 3 matches
				// index 2.
				if(m_stayIceIndex!=go.GetComponent<BaseObjectTwo>().tag-1)
				{
					return;
				}


				baseObj=go.GetComponent<BaseObjectTwo>();
				// flag is a small state machine: 0 means the painter needs this flavour's texture,
				// 1 means paint, and -1 is set only around the load call.
				if(baseObj.flag==0)
				{
					baseObj.flag=-1;
					// The path uses the raw tag, so tag 3 loads machine_cream3.png as the
					// painter's source.
					StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets,
						"iceOnMachine/machine_cream"+baseObj.tag+".png",delegate(Texture2D texute){
						m_painter.GetComponent<RenderTexturePainter>().sourceTexture=texute;
					}));

					baseObj.flag=1;
				}
				else if(baseObj.flag==1)
				{
						// The brush point is the scoop's trigger child, not the pointer, converted
						// from world to screen space.
						Vector3 mousepos=go.transform.Find("trigger").transform.position;

						mousepos=Camera.main.WorldToScreenPoint(mousepos);

						m_painter.GetComponent<RenderTexturePainter>().Drawing(mousepos,null,false);

						m_painter.GetComponent<PaintCompleteChecker>().Drawing(mousepos,null);

						float percentage=m_painter.GetComponent<PaintCompleteChecker>().Progress;

						// Progress is a fraction, so 0.82 means 82% of the slot is covered.
						if(percentage>=0.82f)
						{
							if(!m_finish)
							{
								AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding);

								m_finish=true;
								m_isStartPainting=false;
								m_isPaintingFinished=true;
								// m_isPaintingFinished must be true before this call, so
								// beginPaint commits the slot instead of starting it.
								beginPaint(go.transform.GetComponent<BaseObjectTwo>().tag-1);

								m_painter.gameObject.SetActive(false);
								// This runs after beginPaint has disabled the current scoop's
								// drag, so the hovered object becomes draggable again.
								go.GetComponent<UGUIDrag>().enabled=true;
								go.GetComponent<UGUIDrag>().canDrag=true;
								go.transform.Find("ice").gameObject.SetActive(false);
								// Resetting flag to 0 makes the next fill reload its flavour
								// texture.
								go.transform.GetComponent<BaseObjectTwo>().flag=0;
								m_finish=false;
							}
						}

				}
			}
		}

		public void CheckIfLocked(GameObject go)
		{
			RewardManager rw = scrollView.GetComponent<RewardManager>();
			if (rw != null) {
				
				// The item row is two levels above the snoop, matching the IceCreamLiquid/snoop
				// path in MaskInit. A true result leaves it locked; false re-enables the drag and
				// hides the mask.
				bool res = rw.Requeset (go.transform.parent.parent.gameObject,0,true);
				Debug.Log ("======request==="+res+"    "+go.transform.parent.parent.name);
				if (res) {
					return;
				}

				go.GetComponent<UGUIDrag> ().enabled = true;
				go.transform.parent.parent.Find ("mask").gameObject.SetActive (false);
			}
		}

		private void showSnow()
		{
			for (int i = 0; i < 8; i++) {
				m_snows[i].SetActive(true);
				// Each flake falls to local y -0.51 at its own pace and restarts; flake 3 takes
				// 1.5 + 0.5 × 3 = 3 s.
				m_snows[i].transform.DOLocalMoveY(-0.51f,1.5f+0.5f*i).SetEase(Ease.InOutCubic).SetLoops(-1,LoopType.Restart);		
			}
		}

		private void stopSnow()
		{
			for (int i = 0; i < 8; i++) {
				m_snows[i].SetActive(false);	
			}
		}

		private void onScoopBeginDragAction(UGUIDrag ud ,PointerEventData poE)

		{
			Debug.Log ("2################");
			m_spoonDrag=ud;
			ud.transform.Find ("ice").gameObject.SetActive (true);

			// m_scoop and m_ice now follow whichever scoop is being dragged, which is the one
			// beginPaint acts on.
			m_scoop = ud.transform.gameObject;

			m_ice=ud.transform.Find("ice").gameObject;
			// Removing before adding keeps one subscription, however often the same scoop is
			// dragged.
			ud.transform.GetComponent<DragTool>().m_onHoverCollisions-=onHoverCollision;
			ud.transform.GetComponent<DragTool>().m_onHoverCollisions+=onHoverCollision;

			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_drag_corn);
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_2());
		}

		private void onScoopEndDragAction(UGUIDrag ud ,PointerEventData poE)
		{
			ud.transform.Find ("ice").gameObject.SetActive (false);

			// Stops the looping pour sound that scoopOnMachine started.
			AudioManager.Instance.StopMusicByPath (SoundConfig.Sound_pouring_sauce);
		}

		private void nextButtonClick()
		{   
			m_particleSnow.GetComponent<Particle2DSystem> ().Stop (false);
			goStep(3);
		}


		private void showSwitchLight()
		{
			if (m_isSwitchOn) {
				if (m_swithBtngreen) {
					m_machineLight.GetComponent<DynamicAsset> ().url = "machine/machine_ligth2.png";
					m_swithBtngreen = false;
				} else {
					m_machineLight.GetComponent<DynamicAsset> ().url = "machine/machine_ligth1.png";
					m_swithBtngreen = true;
				}
			} 
		}

		private void scoopOnMachine(GameObject go)
		{
			Debug.Log("_____________________"+go.name);
			switch(go.name)
			{
			// Only an object named snoop starts a fill; its tag minus one is the zero-based
			// flavour.
			case "snoop":
				print ("-------**************&&&&-------------");
				AudioManager.Instance.PlayMusic(SoundConfig.Sound_pouring_sauce,1,true);
				Debug.Log("ggogogoogo"+(go.transform.GetComponent<BaseObjectTwo>().tag-1));
				beginPaint(go.transform.GetComponent<BaseObjectTwo>().tag-1);
				break;
			default:
				break;
			}
		}

		private void beginPaint(int iceCreamTag)
		{
			// The dragged scoop's ice must be showing, which onScoopBeginDragAction sets up.
			if (!m_ice.gameObject.activeSelf) {
				return;
			}
			// The scoop's BaseObject tag is a one-based plate slot; a negative tag stops here.
			if (m_scoop.GetComponent<BaseObject> ().tag < 0) {
				print(""+"--------::"+m_scoop.GetComponent<BaseObject>().tag);
				return;
			}

			// While a slot is filling, a scoop over a different slot is ignored, so one slot fills
			// at a time.
			if (m_curArea > 0) {
				if (m_curArea != m_scoop.GetComponent<BaseObject> ().tag && m_scoop.GetComponent<BaseObject> ().tag!=-1) {
					print(""+"-----33---"+m_curArea);
					return;
				}
			}

			Debug.Log("====================="+iceCreamTag);
			if(m_scoop.GetComponent<BaseObject>().tag>0&&!m_iceOnPlates[m_scoop.GetComponent<BaseObject>().tag-1].GetComponent<IsIcePaintFlag>().m_isIcePaint)
			{
				m_areaTag=m_scoop.GetComponent<BaseObject>().tag;
				m_isStartPainting=true;
				m_bowlCanClick=false;

				if (m_curArea == -1) {
					m_curArea = m_areaTag;
				}

				m_painters[m_areaTag-1].SetActive(true);
				m_painter = m_painters [m_areaTag - 1];

				// The slot's painter becomes the DragTool's collider container, so later hovers
				// land on that painter.
				m_scoop.transform.GetComponent<DragTool>().collidersContainer=m_painter.transform;

				m_scoop.transform.GetComponent<DragTool>().updateContainer();


				m_canPaintIce=true;
			}

			// A slot already painted takes no more flavour.
			if (m_iceOnPlates [m_areaTag - 1].GetComponent<IsIcePaintFlag> ().m_isIcePaint) {
				return;
			}

			// The first flavour to reach the slot locks it until the fill ends; after flavour 2
			// starts, flavour 4 returns at the next check.
			if (m_stayIceIndex == -1) {
				m_stayIceIndex = iceCreamTag;
			}

			if(m_stayIceIndex!=-1 && m_stayIceIndex!=iceCreamTag)
			{
				return;
			}

			m_iceOnPlates [m_areaTag - 1].GetComponent<SpriteRenderer> ().enabled = true;
			// The flavour image number is one-based: iceCreamTag 2 loads machine_cream3.png.
			m_iceOnPlates [m_areaTag - 1].GetComponent<DynamicAsset> ().url = "iceOnMachine/machine_cream" + (iceCreamTag + 1) + ".png";


			if(m_isStartPainting)
			{
				// m_dofade makes the blink tween start only once per slot.
				if (m_dofade == 0) {
					m_dofade++;
					m_iceOnPlates [m_areaTag - 1].transform.GetComponent<SpriteRenderer> ().DOFade (0.4f, 0.3f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.InOutCubic);
				}
			}

			if(m_isPaintingFinished)
			{
				m_stayIceIndex=-1;
				// Stores the one-based flavour for the slot; showIce reads it to choose the frozen
				// images.
				m_iceGamedata.m_iceList[m_areaTag-1]=iceCreamTag+1;

				m_dofade=0;
				m_scoop.GetComponent<UGUIDrag>().enabled=false;
				m_scoop.transform.DOLocalMove(new Vector3(0,1.64f,0),0.5f).WaitForCompletion();


					m_iceOnPlates [m_areaTag - 1].GetComponent<IsIcePaintFlag> ().m_isIcePaint = true;

					m_curArea=-1;

					// The looping blink has to be killed before the fade to full alpha, or it
					// would keep changing the alpha.
					DG.Tweening.ShortcutExtensions.DOKill(m_iceOnPlates [m_areaTag - 1].transform.GetComponent<SpriteRenderer> (), false);
					m_iceOnPlates [m_areaTag - 1].transform.GetComponent<SpriteRenderer> ().DOFade (1, 0.1f).OnComplete(
						() => {	
							m_isPaintingFinished=false;

							// Counted in the fade callback, so the fifth slot unlocks the switch
							// 0.1 s after it finishes.
							m_isAllPaintCount++;
							if (m_isAllPaintCount == 5) {
								moveScroolAndIceBowl ();
								if (menuLayer != null) {
									menuLayer.MakeFinish (MenuLayer.icecreammix);
								}
							}
						});

				m_bowlCanClick=true;


			}


		}


		private void Update()
		{
			if(m_isIceShow)
			{
				// Starts a new coroutine on every frame while m_isIceShow is true. m_iceShowCount
				// keeps the body to a single run per switch-on.
				StartCoroutine("showIce");
			}
		}
		private void moveScroolAndIceBowl()
		{
			scrollView.GetComponent<ScrollRectExtends> ().DisappearFunc (true);

			m_isBtnCanClick=true;

			Messenger.DispatchEvent<Vector3>(MessageEvent.EVENT_SHOW_TAP, this.m_machineBtn.transform.position);
		}

		public void startMachine()
		{

			// The switch does nothing until moveScroolAndIceBowl has run after all five slots.
			if(!m_isBtnCanClick)
			{
				return;
			}

			// Each press toggles; switching on sets m_isIceShow, and Update turns that into a
			// showIce run.
			if (!m_isMachineWoring) {

				AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);

				m_machineBtn.GetComponent<DynamicAsset> ().url = "machine/off.png";
				Messenger.DispatchEvent(MessageEvent.EVENT_HIDE_TAP);
				m_isSwitchOn=true;
				m_isMachineWoring=true;
				m_isIceShow=true;
			} else if(m_isMachineWoring) {
				m_isMachineWoring=false;

				m_machineBtn.GetComponent<DynamicAsset> ().url = "machine/on.png";
				m_isSwitchOn=false;
				m_isIceShow=false;
				// Switching off stops the freeze, so switching on again freezes for the full time.
				StopCoroutine ("showIce");
				m_iceShowCount=0;
				m_iceShow.transform.GetComponent<SpriteRenderer> ().DOKill (false);

	
			}

		}

		IEnumerator showIce()
		{
			// Later starts from Update find the count at 1 and end at once, so the body runs once
			// per switch-on.
			if (m_iceShowCount == 0) {
				m_iceShowCount = 1;
				if (m_isIceShow) {
					m_iceShow.SetActive (true);
					m_iceShow.GetComponent<DynamicAsset> ().url = "machine/machine_ice.png";
					m_iceShow.transform.GetComponent<SpriteRenderer> ().DOFade (0.4f, 0.3f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.InOutCubic);

					yield return new WaitForSeconds (5.0f);
					m_particleSnow.GetComponent<Particle2DSystem> ().Stop (false);
					m_iceShow.transform.GetComponent<SpriteRenderer> ().DOKill (false);
					m_iceShow.transform.GetComponent<SpriteRenderer> ().DOFade (1, 0.3f);

					for (int i = 0; i < 5; i++) {
						// m_iceList holds one-based flavours, so a slot filled with flavour 3
						// shows icecream3.png.
						m_iceOnPlates [i].GetComponent<DynamicAsset> ().url = "iceOnMachine/icecream" + m_iceGamedata.m_iceList [i] + ".png";
					}

					m_isSwitchOn = false;

					// With touch off, the switch can't be toggled again after the step ends.
					m_machineBtn.GetComponent<SpriteTouch> ().enabled = false;

					StepEnd ();
				}
			}
		}

		public void onBowlClick(GameObject go,int index)
		{
			// Guards in order: no bowl mid-fill, no repeat of the current bowl, none while the
			// last bowl is still sliding.
			if (!m_bowlCanClick) {
				return;
			}
			if (m_bowlIndex == index) {
				return;
			}


			if (!m_isCanTouch) {
				return;
			}

			m_isCanTouch = false;

			int value =go.transform.GetComponent<BaseObject> ().tag;

			m_bowlIndex = index;

			m_tag=value;

			m_iceBowl.transform.Find("iceCream").GetComponent<DynamicAsset>().url="bowl_cream/cream"+(m_tag+1)+".png";
			m_iceBowl.transform.Find("scoop").GetComponent<DynamicAsset>().url="bowl_cream/scoop.png";
			// The bowl starts far left at x = -30 and slides to -2.94 in half a second.
			m_iceBowl.transform.position=new Vector3(-30,-0.36f,0);

			m_iceBowl.transform.DOMoveX (-2.94f, 0.5f, false).OnComplete (
				() => {	

									m_isCanTouch=true;
									// m_counter makes the guide from bowl to machine appear only
									// after the first bowl arrives.
									if(m_counter==0)
									{
										GuideManager.Instance.ShowGuideMove(new Vector3(-2.94f,1,0),m_machine.transform.position+new Vector3(0,1,0));

										m_counter++;
									}

								});

			}

		private void onSnoopDrag(MySpriteDrag sdag)
		{
			print ("DDDddddDDDDDD");

			// Moving the scoop and all its child sprites to the UI sorting layer draws them above
			// the scene while it is dragged.
			sdag.GetComponent<SpriteRenderer>().sortingLayerName="UI";
			SpriteRenderer[] srends=sdag.GetComponentsInChildren<SpriteRenderer>();

			foreach(SpriteRenderer sren in srends)
			{
				sren.sortingLayerName="UI";
			}

			GuideManager.Instance.RemoveAllGuides();

			m_ice.gameObject.SetActive(true);

			sdag.transform.Find ("ice").GetComponent<SpriteRenderer>().sortingLayerName="UI";

			// Uses the bowl flavour from onBowlClick plus one: m_tag 0 loads cream1.png.
			m_scoop.transform.Find ("ice").GetComponent<DynamicAsset>().url=""+ "cream/cream" + (m_tag + 1) + ".png";
		}

		private void onSnoopEndDrag(MySpriteDrag sdag)
		{
			m_ice.gameObject.SetActive(false);
		}


	}

}
