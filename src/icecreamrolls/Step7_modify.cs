/*
 * Runs an eating step in which bites push a dial pointer up while Update pulls it down at 10
 * degrees per second. Start loads the roll and cup sprites, and eating begins by itself two
 * seconds later. Each click on the food area erases part of a captured screen snapshot, nudges the
 * pointer, may drop a coin or jewel, and spawns crumbs. Update maps the pointer angle to zones
 * that show a go-faster warning, shining stars or a rainbow, each with its sounds. At 65% erased
 * the dial is reset and hidden and an eat-again button appears. Its message resets the canvas, and
 * Update clears the per-round flags on the next frame.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

namespace icecreamrolls{
	public class Step7_modify : StepBase
	{
		/// <summary>
		/// Picks the cup sprite path in Start, in place of a value from m_iceData.
		/// </summary>
		public int cupIndex;
		public GameObject area;

		public LayerMask FoodLayerMask = ~0;

		public GameObject[] m_rolls;

		public GameObject m_cupUp;

		public GameObject deco;

		public IceScrollGameData m_iceData;

		public GameObject finalFood;

		public GameObject m_container;

		//锁定	
		private bool m_isEat;
		//吃完了
		private bool m_isEatFinish;

		private bool m_isInitEat;
		//彩虹糖
		public GameObject m_particle2;
		//技能转盘
		public GameObject m_ban;

		public GameObject[] m_rainBows;
		public GameObject ShiningStar;
		public GameObject Rainbow;

		public GameObject Dial;

		public GameObject m_GoFaster1;
		public GameObject m_GoFaster2;

		/// <summary>
		/// Set by the eat-again handler and consumed on the next Update, which then clears
		/// eatingTime and the per-round flags.
		/// </summary>
		private bool m_EatAgainButtonClick;
		private bool m_isFirstShining;
		private bool m_isShowGoFaster;

		/// <summary>
		/// Its z angle is the dial reading. Update keeps it within 300–360 and 0–105 degrees, that
		/// is -60 to 105.
		/// </summary>
		public RectTransform pointer;

		public GameObject wallet;

		/// <summary>
		/// Set at 65% progress. While set, the go-faster check skips the rest of Update when the
		/// pointer is in its band.
		/// </summary>
		private bool isEatOver;

		private bool m_isShowRainBowMusic;

		/// <summary>
		/// Seconds since this round began; the go-faster warning can show only after 5.
		/// </summary>
		private float eatingTime;

		/// <summary>
		/// Set only when ShowRainbow's sequence completes, so HideRrainbow works on a fully shown
		/// rainbow and runs once per showing.
		/// </summary>
		private bool hideRainbow;

		private float rainbowAudioTime=5.5f;
		/// <summary>
		/// Starting above rainbowAudioTime (6 &gt; 5.5) lets the first rainbow play its sounds;
		/// later rainbows need 5.5 s since the last ones.
		/// </summary>
		private float sinceRainbowAudio=6;

		#region 技能转盘

		private float pre_time;
		#endregion

		private bool showRainbow=true;

		void Start()
		{
			for(int i=0;i<5;i++)
				m_rolls[i].GetComponent<DynamicAsset>().url="cream/"+m_iceData.m_iceList[i]+".png";

			m_cupUp.GetComponent<DynamicAsset>().url="decorations/cup/cup"+cupIndex+".png";

			if (deco) {
				deco.transform.position = m_cupUp.transform.position;
			}
			// nextButtonClick is attached to the base class's next-button delegate.
			this._nextButtonClick += nextButtonClick;
			showEatButton();

			// Eating begins automatically after two seconds; this class does not listen for the
			// eat message.
			Invoke("onEatButtonClick",2);

			AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_voila_cant_wait_to_try);
		}
		void Update()
		{
			EatFood();

			sinceRainbowAudio+=Time.deltaTime;
			RectTransform rect=pointer.GetComponent<RectTransform>();
			// The pointer drifts down 10 degrees per second. Bites 0.3 s apart add 6 and lose 3,
			// so it climbs; bites 1 s apart add 4 and lose 10, so it falls.
			rect.eulerAngles=rect.eulerAngles-new Vector3(0,0,10*Time.deltaTime);

			// eulerAngles are read in the range 0–360. So these two blocks pin anything between
			// 105 and 140 to 105, the top, and anything between 270 and 300 to 300, the bottom.
			if (pointer.GetComponent<RectTransform> ().eulerAngles.z > 0) {
				if (pointer.GetComponent<RectTransform> ().eulerAngles.z < 140) {
					if (pointer.GetComponent<RectTransform> ().eulerAngles.z > 105) {
						pointer.GetComponent<RectTransform> ().eulerAngles = new Vector3 (0, 0, 105);
					}
				}
			}

			if (pointer.GetComponent<RectTransform> ().eulerAngles.z > 270) {
				if (pointer.GetComponent<RectTransform> ().eulerAngles.z < 360) {
					if (pointer.GetComponent<RectTransform> ().eulerAngles.z < 300) {
						pointer.GetComponent<RectTransform> ().eulerAngles = new Vector3 (0, 0, 300);
					}
				}
			}

			if (m_EatAgainButtonClick) {

				HideGoFaster ();


				eatingTime=0;
				m_EatAgainButtonClick = false;
				m_isFirstShining = false;
				m_isShowGoFaster = false;
				isEatOver=false;
			}

			eatingTime+=Time.deltaTime;
			if(eatingTime>5f)
			{
				// The go-faster band runs from 300 up through 15 degrees, that is -60 to 15. Once
				// eating is over, the return skips the rest of Update for this frame.
				if(pointer.GetComponent<RectTransform>().eulerAngles.z>=300&&pointer.GetComponent<RectTransform>().eulerAngles.z<360
					||pointer.GetComponent<RectTransform>().eulerAngles.z>0&&pointer.GetComponent<RectTransform>().eulerAngles.z<15)
				{
					if (isEatOver) {
						return;
					}
					if (!m_isShowGoFaster) {
						ShowGofater ();
						m_isShowGoFaster = true;
					}
				}

			}

			// In the lowest zone, or at the reset value 300, a fully shown rainbow fades out and
			// the stars are hidden.
			if (pointer.GetComponent<RectTransform> ().localEulerAngles.z > 0 && pointer.GetComponent<RectTransform> ().localEulerAngles.z < 10 || pointer.GetComponent<RectTransform>().eulerAngles.z == 300) {
				
				if (hideRainbow) {
					
					HideRrainbow ();
				}

				ShiningStar.SetActive(false);
			}

			// In the star zone, 10 to 60, the stars show. Their yoyo tweens start only on the
			// first entry of a round, so the loops aren't stacked.
			if (pointer.GetComponent<RectTransform> ().localEulerAngles.z > 10) {
				if (pointer.GetComponent<RectTransform> ().localEulerAngles.z < 60) {

					HideGoFaster ();

					ShiningStar.SetActive (true);
					if (!m_isFirstShining) {
						
						ShowStar (ShiningStar);
						m_isFirstShining = true;
					}

					if (hideRainbow) {

						HideRrainbow ();
						m_isShowRainBowMusic=false;
					}
				}
			} 

			// In the rainbow zone, 60 to 105, showRainbow stays false from here until HideRrainbow
			// completes, so one rainbow plays per cycle.
			if (pointer.GetComponent<RectTransform> ().localEulerAngles.z > 60) {
				if (pointer.GetComponent<RectTransform> ().localEulerAngles.z < 105) {
					if (showRainbow) {
						showRainbow = false;



						if(sinceRainbowAudio > rainbowAudioTime)
						{
							
							AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Magic_swoosh);
							AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_you_just_trriggered);
							sinceRainbowAudio=0;

						}
							
							
						
						ShowRainbow ();
					}
				}
			}

			// The bells music follows the stars' visibility every frame.
			if (ShiningStar.activeInHierarchy) {
				AudioManager.Instance.PlayMusic (SoundConfig.Sound_Bells_Shake, 1f, true, false);
			} else {
				AudioManager.Instance.StopMusicByPath (SoundConfig.Sound_Bells_Shake);
			}

		}

		private void ShowGofater()
		{
			AudioManager.Instance.PlayMusic (SoundConfig.Sound_Digital_alarm_clock_warning, 1f, true, false);

			m_GoFaster1.SetActive (true);
			// 60 yoyo loops of 0.2 s make the warning image blink for 12 s.
			m_GoFaster2.GetComponent<Image>().DOFade(1,0.2f).SetLoops(60,LoopType.Yoyo);

		}

		private void HideGoFaster()
		{
			AudioManager.Instance.StopMusicByPath (SoundConfig.Sound_Digital_alarm_clock_warning);
			m_GoFaster1.SetActive (false);
			m_GoFaster2.GetComponent<Image> ().DOFade (0, 0.2f);
		}

		//v是具体值
		private void setPointerRotation(float time)
		{
			if(pre_time==0)
			{
				// The first bite only places the pointer at -50 and records the time.
				pointer.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, - 50);
				pre_time=time;
				return;
			}
			float v=time-pre_time;
			// Both quick branches add 6 degrees and the remaining case adds 4. For example, a 0.3
			// s gap adds 6 and a 0.8 s gap adds 4.
			if (v < 0.2f) {
				RectTransform rect=pointer.GetComponent<RectTransform>();
				rect.localEulerAngles=rect.localEulerAngles+new Vector3(0,0,6);
				pre_time=time;
			} else if (v > 0.2f && v < 0.5f) {
				RectTransform rect=pointer.GetComponent<RectTransform>();
				rect.localEulerAngles=rect.localEulerAngles+new Vector3(0,0,6);
				pre_time=time;
			} else {
				RectTransform rect=pointer.GetComponent<RectTransform>();
				rect.localEulerAngles=rect.localEulerAngles+new Vector3(0,0,4);
				pre_time=time;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			Messenger.AddListener("EVENT_CLICK_EATAGAIN_BTN", onEatAgainButtonClick);
		}
		protected override void OnDisable()
		{
			base.OnDisable();
			Messenger.RemoveListener("EVENT_CLICK_EATAGAIN_BTN", onEatAgainButtonClick);
		}
		private void captureFood()
		{
			finalFood.GetComponent<RenderTexturePainter> ().sourceTexture = finalFood.GetComponent <ScreenCapture> ().CaptureTexture2D(false);
			finalFood.GetComponent<RenderTexturePainter> ().Init();

			for(int i=0;i<5;i++)
				m_rolls[i].SetActive(false);

			// Like the rolls, the optional deco, which Start moved onto the cup, is hidden once
			// the snapshot holds the image.
			if (deco) {
				deco.SetActive(false);
			}

			m_container.SetActive(false);
		}
		void onEatButtonClick()
		{
			Invoke("hideEatButton", 1.4f);
			hideEatButton();

			finalFood.SetActive(true);

			captureFood();

			m_isEat = true;

			m_ban.SetActive(true);
			wallet.SetActive(true);

		}

		private void ShowStar(GameObject go)
		{
			SpriteRenderer[] rs=go.GetComponentsInChildren<SpriteRenderer>();

			for (int i = 0; i < rs.Length; i++) {

				// Each sprite fades in over 1 s and back again in an endless yoyo; nextButtonClick
				// is where these tweens are killed.
				rs [i].DOFade (1, 1).SetLoops(-1,LoopType.Yoyo);

			}
		}

		private void ShowRainbow()
		{
			Rainbow.SetActive (true);

			// The children named 1 to 7 fade in one after another at 0.3 s each, 2.1 s in all.
			Sequence tempSequence=DOTween.Sequence();

			tempSequence.Append(Rainbow.transform.Find("1").GetComponent<SpriteRenderer>().DOFade(1,0.3f));
			tempSequence.Append(Rainbow.transform.Find("2").GetComponent<SpriteRenderer>().DOFade(1,0.3f));
			tempSequence.Append(Rainbow.transform.Find("3").GetComponent<SpriteRenderer>().DOFade(1,0.3f));
			tempSequence.Append(Rainbow.transform.Find("4").GetComponent<SpriteRenderer>().DOFade(1,0.3f));
			tempSequence.Append(Rainbow.transform.Find("5").GetComponent<SpriteRenderer>().DOFade(1,0.3f));
			tempSequence.Append(Rainbow.transform.Find("6").GetComponent<SpriteRenderer>().DOFade(1,0.3f));
			tempSequence.Append(Rainbow.transform.Find("7").GetComponent<SpriteRenderer>().DOFade(1,0.3f)).OnComplete (delegate {
				hideRainbow=true;
			});

		}
		private void HideRrainbow()
		{
			// Cleared at once, so the per-frame zone checks can't queue a second hide while this
			// one runs. The reversed 0.1 s fades take 0.7 s, then showRainbow re-arms.
			hideRainbow=false;
			Sequence tempSequence=DOTween.Sequence();

			tempSequence.Append(Rainbow.transform.Find("7").GetComponent<SpriteRenderer>().DOFade(0,0.1f));
			tempSequence.Append(Rainbow.transform.Find("6").GetComponent<SpriteRenderer>().DOFade(0,0.1f));
			tempSequence.Append(Rainbow.transform.Find("5").GetComponent<SpriteRenderer>().DOFade(0,0.1f));
			tempSequence.Append(Rainbow.transform.Find("4").GetComponent<SpriteRenderer>().DOFade(0,0.1f));
			tempSequence.Append(Rainbow.transform.Find("3").GetComponent<SpriteRenderer>().DOFade(0,0.1f));
			tempSequence.Append(Rainbow.transform.Find("2").GetComponent<SpriteRenderer>().DOFade(0,0.1f));
			tempSequence.Append(Rainbow.transform.Find("1").GetComponent<SpriteRenderer>().DOFade(0,0.1f)).OnComplete (delegate {
				Rainbow.SetActive (false);
				showRainbow=true;
			});
		}




		void onEatAgainButtonClick()
		{
			Dial.SetActive(true);

			// Update reads this flag on its next frame to reset eatingTime and the warning and
			// star flags.
			m_EatAgainButtonClick=true;

			hideEatAgainButton ();
			hideNextButton ();

			finalFood.GetComponent<RenderTexturePainter>().ResetCanvas();
			finalFood.GetComponent<PaintCompleteChecker>().Reset();
			m_isEatFinish=false;
			m_isEat=true;
		}


		void EatFood()
		{
			if(m_isEatFinish)
				return;
			if(!m_isEat)
				return;

			if (!m_isInitEat) {
				m_isInitEat = true;
				finalFood.SetActive(true);
				finalFood.GetComponent<PaintCompleteChecker>().Reset();

			}

			if (Input.GetMouseButtonDown(0))
			{
				Collider2D[] cs = null;
				bool found=false;
				cs = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);
				if (cs != null && cs.Length > 0 && cs[0].gameObject == area)
				{
					found=true;
				}
				if(!found)
					return;

				setPointerRotation(Time.time);

				//点击图层实例化金属币；
				int r=UnityEngine.Random.Range(0,10);

				if(r>8)
				{
					GameObject bonus=(UnityEngine.Random.Range(0,3)>=1)?Resources.Load<GameObject>("Prefab/bonus_coin"):Resources.Load<GameObject>("Prefab/bonus_jewel");
					// The bonus is placed at z=-5 and raised five sorting steps above its prefab's
					// own order.
					GameObject gm=GameObject.Instantiate(bonus,new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y,-5),Quaternion.identity);
					SpriteRenderer sr=gm.GetComponent<SpriteRenderer>();
					sr.sortingOrder=sr.sortingOrder+5;

				}
				finalFood.GetComponent<RenderTexturePainter>().ClickDraw(Input.mousePosition);
				finalFood.GetComponent<PaintCompleteChecker>().ClickDraw(Input.mousePosition,null,false);



				GameObject ps = GameObject.Instantiate(Resources.Load("Prefab/EatCrumb")) as GameObject;
				ps.transform.SetParent(finalFood.transform.parent);

				ps.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				ps.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = frontsortingLayerName;
				ps.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 400;
				ps.GetComponent<ParticleSystem>().Play();

				//播放吃东西的音效
				AudioManager.Instance.PlayMusic(SoundConfig.Sound_monster_eat, 1f, false, false);
			}



			// Ends the round at 65% erased: effects and sounds stop, the pointer returns to 300
			// (the bottom clamp) and the dial hides before StepEnd.
			if (finalFood.GetComponent<PaintCompleteChecker>().Progress>=0.65f)
			{
				//结束技能转盘
				ShiningStar.SetActive(false);
				AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_Bells_Shake);
				HideGoFaster ();

				isEatOver=true;

				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_burp);

				//指针复位
				pointer.GetComponent<RectTransform>().localEulerAngles=new Vector3(0,0,300);

				Rainbow.SetActive(false);

				Dial.SetActive(false);


				finalFood.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
				Debug.Log("吃完了！");
				m_isEatFinish=true;
				m_isEat = false;


				if (m_isEatFinish) {
					StepEnd();
				}
			}

		}

		protected override void StepEnd ()
		{

			base.StepEnd ();

			showEatAgainButton ();
		}


		//切换场景按钮
		private void nextButtonClick()
		{
			MySceneManager.Instance.ReplaceScene("0_3_ChooseScene");
			hideEatAgainButton ();

			// Fading each star out and killing its tweens on completion ends the endless yoyo
			// loops started by ShowStar.
			SpriteRenderer[] rs=ShiningStar.GetComponentsInChildren<SpriteRenderer>();
			for (int i = 0; i < rs.Length; i++) {

				// The copy gives each lambda its own renderer; a lambda that used rs[i] would read
				// i after the loop had finished.
				var starRenderer = rs[i];
				starRenderer.DOFade(0, 0.4f).OnComplete(() => {
					starRenderer.DOKill();
				});

			}
		}
	}
}
