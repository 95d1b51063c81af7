/*
 * Runs the sugar-pouring and stick-spinning step of a candy machine. The player turns the machine
 * on, drags colored sugar cups over it to pour, then drags the stick over it to build one candy
 * layer per color, for five colors in turn. Hovers reported by the machine's PourLogic reach
 * OnMachineHover, which either starts a pour (setting m_isPourSugar) or advances StickLogic. While
 * m_isPourSugar is set, Update moves an 8-second progress bar forward, stops the pour when the cup
 * leaves the machine area, and ends the pour at 100%. NextStepClick, whose button appears at 65%,
 * counts the finished color in clickCount, resets stickTime and the m_step guards, and raises the
 * color flag that StickLogic works on. When a color's stick stage finishes, the next cup is
 * raised; after the fifth color, StepEnd runs instead.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

namespace cottoncandy
{
    /// <summary>
    /// Only one pour runs at a time: DargPourSugar ignores new hovers while m_isPourSugar is set.
    /// The stick stage follows whichever color flag NextStepClick last raised.
    /// </summary>
    public class Step2 : StepBase
    {
        public Vector3 targetOffset = Vector3.zero;
        public float rotateAngle = 90.0f;

        public float pourTime = 3f;

        /// <summary>
        /// Folder number that StickLogic passes on, so the stick layers load from
        /// 2cottoncandy/3/{selectMold}/1.png through 5.png.
        /// </summary>
        public int selectMold;

        /// <summary>
        /// Must carry PourLogic, whose hover event starts pours and drives the stick, and
        /// Container, which receives the sugar and candy images.
        /// </summary>
        public GameObject machine;
        /// <summary>
        /// Starts as the cup that SwitcherChange raises. DargPourSugar reassigns it to the cup
        /// being poured from sugarList, and EndPour moves that cup away.
        /// </summary>
        public GameObject sugar;
		public GameObject stick;
        public GameObject target;
		public GameObject triggle;

		/// <summary>
		/// Optional. When it is null or has no Slider, progress is still counted but nothing is
		/// shown, and RestProcess leaves the counters untouched.
		/// </summary>
		public GameObject progressSlider;
        /// <summary>
        /// Child named "Star1" of the slider. It is shown once progress reaches 65% and hidden
        /// again by RestProcess.
        /// </summary>
        private GameObject m_sliderStar1;

        public GameObject cart;

        /// <summary>
        /// Button object that PourProgress enables at 65% and NextStepClick hides again.
        /// </summary>
        public GameObject nextStepClick;


        /// <summary>
        /// Indexed by color number minus one, using the numbers OnMachineHover assigns (1 red, 2
        /// pink, 3 yellow, 4 blue, 5 purple). StickLogic raises entries 1 to 4 as each previous
        /// color finishes.
        /// </summary>
        public List<GameObject> sugarList = new List<GameObject>();
        /// <summary>
        /// Lids, indexed like sugarList. DargPourSugar detaches the lid and moves it out each time
        /// a pour starts.
        /// </summary>
        public List<GameObject> topList = new List<GameObject>();

        /// <summary>
        /// Progress crosses 0.65 after 5.2 seconds of pouring (5.2 / 8), which unlocks the
        /// next-step button.
        /// </summary>
        private float m_pourTotalTime = 8f;  //倒糖的时间 8秒

        /// <summary>
        /// Only the red cup checks this flag before pouring.
        /// </summary>
        private bool m_isSwitcherOn = false; //开关开了么
        /// <summary>
        /// Cleared by StopProcess, by PourProgress at 100%, on drag end, by NextStepClick and by
        /// OnSugarHoverOut.
        /// </summary>
        private bool m_isPourSugar = false; //正在倒糖么
        private bool m_isPourSugarFinish = false;
        private bool m_canGotoNextSetp = false;
        /// <summary>
        /// Child named "cover", found in Start. It is moved in at start and moved out when the
        /// switch turns on.
        /// </summary>
        private GameObject cover;
        /// <summary>
        /// Its position anchors the first touch guide.
        /// </summary>
        public GameObject switchObj; //开关
        private GameObject top;

        /// <summary>
        /// Adds up across separate pours until RestProcess zeroes it, because StopProcess and drag
        /// end only clear m_isPourSugar.
        /// </summary>
        private float m_pourTime = 0; //倒糖的时间
        /// <summary>
        /// Clamped to the range 0..1.
        /// </summary>
        private float m_pourProcess = 0; //倒糖的进度
        /// <summary>
        /// Number of NextStepClick calls. Values 1 to 5 choose the color whose stick stage runs and
        /// the image prefix used by ChangeState.
        /// </summary>
        private int clickCount;

        /// <summary>
        /// Falling-sugar particle for the current pour, parented to the cup. EndPour stops it and
        /// clears the reference once the cup has moved away.
        /// </summary>
        private GameObject m_particle;
        /// <summary>
        /// Latest rising-sugar particle that NextStepClick spawns under the machine.
        /// </summary>
        private GameObject m_particle_01;

        /// <summary>
        /// NextStepClick sets these flags one at a time, and StickLogic clears each one when that
        /// color's stick stage completes. While a flag is set, stick hovers advance that color's
        /// layer.
        /// </summary>
        private bool isRedFinish = false;
        private bool isPinkFinish = false;
        private bool isYellowFinish = false;
        private bool isBlueFinish = false;
        private bool isPurpleFinish = false;

        /// <summary>
        /// Makes the star and ding happen once per pour cycle. NextStepClick clears it.
        /// </summary>
        private bool m_isShowDing = false;

		private bool m_isHover = true;
		private bool m_isHoverOut = false;

        /// <summary>
        /// Latest back and front candy images added by ChangeState. MixFood mirrors both once per
        /// m_time period.
        /// </summary>
        private GameObject mixFood1;
        private GameObject mixFood2;

        /// <summary>
        /// Set after a mirror flip and cleared when timer passes m_time, so each period gets
        /// exactly one flip.
        /// </summary>
        private bool m_ColorChange = false;

        /// <summary>
        /// Flip period in seconds.
        /// </summary>
        private float m_time = 0.4f;

        private float timer = 0;

        private bool m_stickHover;

        /// <summary>
        /// Played when a stick stage finishes.
        /// </summary>
        public GameObject m_Particle;
        public GameObject pinkSugar;
        public GameObject yellowSugar;
        public GameObject blueSugar;
        public GameObject purpleSugar;

        /// <summary>
        /// Object that last hovered the machine. StopProcess watches its local position; it is
        /// cleared after a stick hover.
        /// </summary>
        private GameObject m_CurrentSugar;

        /// <summary>
        /// Stick progress. Each StickLogic call adds 0.3 × deltaTime, the value is used as the
        /// layer alpha, and reaching 1 ends the stage. NextStepClick resets it to 0.
        /// </summary>
        private float stickTime;

        /// <summary>
        /// One-shot guards for the four stick thresholds (0.3, 0.5, 0.75 and 1). All colors share
        /// them, and NextStepClick resets them.
        /// </summary>
        private bool m_step0;
        private bool m_step1;
        private bool m_step2;
        private bool m_step3;

        /// <summary>
        /// Seconds since the last praise voice. Update adds deltaTime and DargPourSugar resets it.
        /// </summary>
        private float m_TempAudioTime;
        /// <summary>
        /// Minimum gap in seconds between praise voices.
        /// </summary>
        private float m_AudioTime = 3f;


        // Use this for initialization
        private void Start()
        {
            // Find returns null when there is no child named "cover", so this line throws in that
            // case.
            cover = transform.Find("cover").gameObject;
            // Every hover reported by the machine's PourLogic goes to OnMachineHover, which starts
            // pours and drives the stick.
            machine.GetComponent<PourLogic>().OnHoverEvent += OnMachineHover;
            // nextButtonClick stops the machine sound and moves to step 3.
            _nextButtonClick += nextButtonClick;
            if (progressSlider != null && progressSlider.GetComponent<Slider>())
            {
                m_sliderStar1 = progressSlider.transform.Find("Star1").gameObject;
                // The bar starts empty, and PourProgress fills it while a pour is active.
                progressSlider.GetComponent<Slider>().normalizedValue = 0;
            }
            // The first guide points at the switch, since the red cup only pours after
            // SwitcherChange.
            GuideManager.Instance.ShowGuideTouch(switchObj.transform.position);

            Movein(cart);
            Movein(cover);
            Movein(machine);
            // All five cups and the stick share the same three drag handlers; OnEndDragActionFood
            // tells them apart by GameObject name. Objects without MySpriteDrag are skipped.
            if (sugar && sugar.GetComponent<MySpriteDrag>())
            {
                sugar.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                sugar.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                sugar.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
            }
            if (yellowSugar && yellowSugar.GetComponent<MySpriteDrag>())
            {
                yellowSugar.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                yellowSugar.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                yellowSugar.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
            }
            if (pinkSugar && pinkSugar.GetComponent<MySpriteDrag>())
            {
                pinkSugar.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                pinkSugar.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                pinkSugar.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
            }
            if (blueSugar && blueSugar.GetComponent<MySpriteDrag>())
            {
                blueSugar.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                blueSugar.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                blueSugar.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
            }
            if (purpleSugar && purpleSugar.GetComponent<MySpriteDrag>())
            {
                purpleSugar.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                purpleSugar.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                purpleSugar.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
            }
            if (stick && stick.GetComponent<MySpriteDrag>())
            {
				stick.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                stick.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                stick.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
            }
        }

        // Update is called once per frame
        private void Update()
        {
            // Progress runs before the bounds check, so a cup that leaves the area still gets that
            // frame's progress. The mirror animation and the voice cooldown run every frame
            // whatever the state.
            PourProgress();
            StopProcess();

            MixFood();
            m_TempAudioTime += Time.deltaTime;
        }

        /// <summary>
        /// Mirrors both candy images horizontally by negating scale.x once per m_time period. At 60
        /// fps, the flip happens on the first frame; timer passes 0.4 after about 25 frames and
        /// resets, and the next frame flips again. The flag toggles even while the images are null,
        /// so the timing keeps running.
        /// </summary>
        private void MixFood()
        {
            if (!m_ColorChange)
            {
                if (mixFood1 != null && mixFood2 != null)
                {
                    // Negating scale.x twice restores the original, so the images alternate
                    // between two facings.
                    mixFood1.transform.localScale = new Vector3(-mixFood1.transform.localScale.x, mixFood1.transform.localScale.y, mixFood1.transform.localScale.z);
                    mixFood2.transform.localScale = new Vector3(-mixFood2.transform.localScale.x, mixFood2.transform.localScale.y, mixFood2.transform.localScale.z);
                }
                m_ColorChange = true;
            }
            timer += Time.deltaTime;
            if (timer > m_time)
            {
                timer = 0;
                m_ColorChange = false;
            }
        }

        //判断倒的时候超过机器的边界 让果汁停止流动
        private void StopProcess()
        {
            if (m_isPourSugar && m_CurrentSugar != null)
            {
                // The allowed box is x in [-1.3, 2.5] and y in [-1, 2] in the cup's parent space;
                // for example, a cup at x = 2.6 stops pouring. Only the flag is cleared here; the
                // pour sound and particle are stopped by OnEndDragActionFood when the cup is
                // dropped.
                if (m_CurrentSugar.transform.localPosition.x < -1.3f || m_CurrentSugar.transform.localPosition.x > 2.5f || m_CurrentSugar.transform.localPosition.y < -1f || m_CurrentSugar.transform.localPosition.y > 2f)
                {
                    Debug.Log("超出范围啦～～～～～");
                    m_isPourSugar = false;
                }
            }
        }
        //倒糖的进度
        private void PourProgress()
        {
            if (m_isPourSugar)
            {
                m_pourTime += Time.deltaTime;
                // Example: after 4 s the ratio is 4 / 8 = 0.5; after 10 s the ratio 1.25 is
                // clamped to 1.
                m_pourProcess = (m_pourTime / m_pourTotalTime) >= 1 ? 1 : (m_pourTime / m_pourTotalTime);
                if (progressSlider != null && progressSlider.GetComponent<Slider>())
                {
                    progressSlider.GetComponent<Slider>().normalizedValue = m_pourProcess;
                }
                // From 65% onward the next-step button is enabled every frame. The star and ding
                // fire once, guarded by m_isShowDing.
                if (m_pourProcess >= 0.65f)
                {
                    nextStepClick.SetActive(true);
                    if (!m_isShowDing)
                    {
                        m_sliderStar1.SetActive(true);
                        m_isShowDing = true;
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding);
                    }
                }
                // At 100% the flag is cleared first so later frames skip this block. EndPour then
                // stops the particle and sends the cup away, and RestProcess zeroes the counters
                // and hides the bar.
                if (m_pourProcess >= 1)
                {
                    m_isPourSugar = false;
                    EndPour();
                    RestProcess();
                }
            }
        }

        //重置 倒糖时间为0 倒不出糖
        private void RestProcess()
        {
            // The counters are reset only when a Slider is present.
            if (progressSlider != null && progressSlider.GetComponent<Slider>())
            {
                m_pourTime = 0;
                m_pourProcess = 0;
                progressSlider.GetComponent<Slider>().value = 0;
                m_sliderStar1.SetActive(false);
                progressSlider.SetActive(false);
            }
        }

        private void OnMachineHover(GameObject go)
        {
            // Dispatches on the hovering object's name. A name that matches no case is only stored
            // in m_CurrentSugar.
            var name = go.name;

            // Stored before the switch so StopProcess can follow the cup's position during the
            // pour.
            m_CurrentSugar = go;

            switch (name)
            {
                case "cup_red":
                    // Only the red cup waits for the switch, and its guide is removed only when
                    // pouring is allowed.
                    if (m_isSwitcherOn)
                    {
                        GuideManager.Instance.RemoveGuideMove();
                        // Color index 1 selects sugarList[0], topList[0], the RedSugar particle
                        // and image 1.png.
                        DargPourSugar(1, go);
                    }
                    
                    break;
                // The other cups pour without checking m_isSwitcherOn.
                case "cup_pink":
                    DargPourSugar(2, go);
                    GuideManager.Instance.RemoveGuideMove();
                    break;
                case "cup_yellow":
                    DargPourSugar(3, go);
                    GuideManager.Instance.RemoveGuideMove();
                    break;
                case "cup_blue":
                    DargPourSugar(4, go);
                    GuideManager.Instance.RemoveGuideMove();
                    break;
                case "cup_purple":
                    DargPourSugar(5, go);
                    GuideManager.Instance.RemoveGuideMove();
                    break;
                case "stick":
                    GuideManager.Instance.RemoveGuideMove();
                    // Each hover event from the stick advances stickTime by one step. StickLogic
                    // changes nothing visible unless NextStepClick has raised a color flag.
                    StickLogic(selectMold);

                    // 糖果棒返回初始位置以后，防止棍子延续到object里面，调用下面方法，把所引用为空
                    m_CurrentSugar = null;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs when a cup or the stick is released. The base handler runs first. For a cup,
        /// pouring stops and its particle clone is hidden with its Particle2DSystem disabled; the
        /// clone is found by the "(Clone)" name Unity gives instances. Releasing the stick only
        /// logs.
        /// </summary>
        protected override void OnEndDragActionFood(MySpriteDrag spriteDrag)
        {
            base.OnEndDragActionFood(spriteDrag);
            var name = spriteDrag.gameObject.name;
            switch (name)
            {
                case "cup_red":
					AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pour_cereal);
                    m_isPourSugar = false;
                    // The clone is looked up twice by name: once for the null check and once for
                    // use.
                    if (GameObject.Find("RedSugar(Clone)") != null)
                    {
                        GameObject particle = GameObject.Find("RedSugar(Clone)").gameObject;
                        if (particle)
                        {
                            particle.SetActive(false);
                            particle.GetComponent<Particle2DSystem>().enabled = false;
                        }
                    }
                    break;
                case "cup_pink":
					AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pour_cereal);
                    m_isPourSugar = false;
                    if (GameObject.Find("PinkSugar(Clone)") != null)
                    {
                        GameObject particle = GameObject.Find("PinkSugar(Clone)").gameObject;
                        if (particle)
                        {
                            particle.SetActive(false);
                            particle.GetComponent<Particle2DSystem>().enabled = false;

                        }
                    }
                    break;
                case "cup_yellow":
					AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pour_cereal);
                    m_isPourSugar = false;
                    if (GameObject.Find("YellowSugar(Clone)") != null)
                    {
                        GameObject particle = GameObject.Find("YellowSugar(Clone)").gameObject;
                        if (particle)
                        {
                            particle.SetActive(false);
                            particle.GetComponent<Particle2DSystem>().enabled = false;
                        }
                    }
                    break;
                case "cup_blue":
					AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pour_cereal);
                    m_isPourSugar = false;
                    if (GameObject.Find("BlueSugar(Clone)") != null)
                    {
                        GameObject particle = GameObject.Find("BlueSugar(Clone)").gameObject;
                        if (particle)
                        {
                            particle.SetActive(false);
                            particle.GetComponent<Particle2DSystem>().enabled = false;
                        }
                    }
                    break;
                case "cup_purple":
					AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pour_cereal);
                    m_isPourSugar = false;
                    if (GameObject.Find("PurpleSugar(Clone)") != null)
                    {
                        GameObject particle = GameObject.Find("PurpleSugar(Clone)").gameObject;
                        if (particle)
                        {
                            particle.SetActive(false);
                            particle.GetComponent<Particle2DSystem>().enabled = false;
                        }
                    }
                    break;
                case "stick":
                    Debug.Log("HHHHHHHHHHHHHHHHHHH");
                    break;
                default:
                    break;
            }
        }

        //糖果棒的调用
        private void StickLogic(int index)
        {
            // The five layers are nested: "1" holds "2", which holds "3", and so on. A missing
            // child makes these lookups throw.
            GameObject child = stick.transform.Find("1").gameObject;
            GameObject child01 = child.transform.Find("2").gameObject;
            GameObject child02 = child01.transform.Find("3").gameObject;
            GameObject child03 = child02.transform.Find("4").gameObject;
            GameObject child04 = child03.transform.Find("5").gameObject;
  
            if (isRedFinish)
            {
                // The red stage uses layer "1". The url is rebuilt from the index on every call;
                // for example, index 2 gives 2cottoncandy/3/2/1.png.
                child.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + index + "/1.png";
                var color = child.GetComponent<SpriteRenderer>().color;
                // Alpha equals stickTime, so the layer goes from transparent to opaque as the
                // stage advances.
                stickTime += Time.deltaTime * 0.3f;
                child.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, stickTime);

                // Below 0.3 only the fade runs.
                if (stickTime > 0 && stickTime <= 0.3)
                {
                }
                else if (stickTime > 0.3 && stickTime <= 0.5f)
                {
                    if (!m_step0)
                    {
                        // Each threshold drops one small portion into the machine and switches the
                        // candy images to the next stage.
                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        ChangeState(2);
                        m_step0 = true;
                    }
                }

                else if (stickTime > 0.5f && stickTime <= 0.75f)
                {
                    if (!m_step1)
                    {
                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        ChangeState(3);
                        m_step1 = true;
                    }
                }

                else if (stickTime > 0.75f && stickTime <= 0.9f)
                {
                    if (!m_step2)
                    {
                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        ChangeState(4);
                        m_step2 = true;
                    }
                }
                else if (stickTime >= 1)
                {
                    if (!m_step3)
                    {
                        // The machine sound stops when the stage completes, and NextStepClick
                        // starts it again for the next color.
                        AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);

                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        // Dragging is disabled while the stick animates and re-enabled once it has
                        // moved off to the side.
                        stick.GetComponent<MySpriteDrag>().enabled = false;
                        // Two sequences run side by side. q waits 0.3 s, lifts the stick to (0, 2)
                        // over 0.4 s, waits 2 s, then slides it to (10, 0.6). p rotates it to 0°
                        // in the same 0.3 s + 0.4 s window.
                        Sequence q = DOTween.Sequence();
                        q.AppendInterval(0.3f);
                        q.Append(stick.transform.DOLocalMove(new Vector3(0, 2f, 0), 0.4f));
                        Sequence p = DOTween.Sequence();
                        p.AppendInterval(0.3f);
                        // Append returns the sequence, so this OnComplete belongs to p and fires
                        // after the rotation, at about 0.7 s, playing the sparkle and chime.
                        p.Append(stick.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.4f)).OnComplete(() =>

                        {
                            m_Particle.GetComponent<Particle2DSystem>().Play();
                            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling);
                        });

                        q.AppendInterval(2);

                        // At about 3.1 s (0.3 + 0.4 + 2 + 0.4) the stick is turned back to 90° and
                        // made draggable again. The cup for color 2 then rises, and a guide points
                        // from it toward the machine.
                        q.Append(stick.transform.DOLocalMove(new Vector3(10f, 0.6f, 0f), 0.4f).OnComplete(() =>

                    {
                        stick.transform.eulerAngles = new Vector3(0, 0, 90);
                        stick.GetComponent<MySpriteDrag>().enabled = true;
                        sugarList[1].transform.DOLocalMove(new Vector3(0, 2, 0), 0.3f).OnComplete(() =>
                        {
                            GuideManager.Instance.ShowGuideMove(sugarList[1].transform.position, machine.transform.position);
                        });
                    }));
                        // Clearing the flag ends this color's stage; later stick hovers do nothing
                        // until NextStepClick raises the next flag.
                        isRedFinish = false;

						// Marks this color done in the menu when a menu layer is present.
						if (menuLayer)
						{
							menuLayer.MakeFinish(MenuLayer.pinksugar30g);
						}

                        m_step3 = true;
                    }
                }

                
            }

            // Same sequence as the red stage, on layer "2". Completion raises sugarList[2], the
            // cup for color 3.
            if (isPinkFinish)
            {
                child01.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + index + "/2.png";
                var color = child01.GetComponent<SpriteRenderer>().color;
                stickTime += Time.deltaTime * 0.3f;
                child01.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, stickTime);
                if (stickTime > 0 && stickTime <= 0.3)
                {
                }
                else if (stickTime > 0.3 && stickTime <= 0.5f)
                {
                    if (!m_step0)
                    {
                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        ChangeState(2);
                        m_step0 = true;
                    }
                }

                else if (stickTime > 0.5f && stickTime <= 0.75f)
                {
                    if (!m_step1)
                    {
                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        ChangeState(3);
                        m_step1 = true;
                    }
                }
                else if (stickTime > 0.75f && stickTime <= 0.9f)
                {


                    if (!m_step2)
                    {
                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        ChangeState(4);
                        m_step2 = true;
                    }
                }

                else if(stickTime>=1)
                {
                    
                    if (!m_step3)
                    {
                        AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);

                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        stick.GetComponent<MySpriteDrag>().enabled = false;
                        Sequence q = DOTween.Sequence();
                        q.AppendInterval(0.3f);
                        q.Append(stick.transform.DOLocalMove(new Vector3(0, 2f, 0), 0.4f));
                        Sequence p = DOTween.Sequence();
                        p.AppendInterval(0.3f);
                        p.Append(stick.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.4f)).OnComplete(() =>
                        {

                            m_Particle.GetComponent<Particle2DSystem>().Play();
                            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling);
                        });

                        q.AppendInterval(2);

                        q.Append(stick.transform.DOLocalMove(new Vector3(10f, 0.6f, 0f), 0.4f).OnComplete(() =>

                        {
                            stick.transform.eulerAngles = new Vector3(0, 0, 90);
                            stick.GetComponent<MySpriteDrag>().enabled = true;
                            sugarList[2].transform.DOLocalMove(new Vector3(0, 2, 0), 0.3f).OnComplete(() =>
                            {
                                GuideManager.Instance.ShowGuideMove(sugarList[2].transform.position, machine.transform.position);
                            });
                            }));
                        isPinkFinish = false;

						if (menuLayer)
						{
							menuLayer.MakeFinish(MenuLayer.softpinksugar30g);
						}

                        m_step3 = true;
                    }
                }
            }

            // Same sequence, on layer "3". Completion raises sugarList[3], the cup for color 4.
            if (isYellowFinish)
            {
                child02.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + index + "/3.png";
                var color = child02.GetComponent<SpriteRenderer>().color;
                stickTime += Time.deltaTime * 0.3f;
                child02.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, stickTime);
                if (stickTime > 0 && stickTime <= 0.3)
                {
                }
                else if (stickTime > 0.3 && stickTime <= 0.5f)
                {
                    if (!m_step0)
                    {
                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        ChangeState(2);
                        m_step0 = true;
                    }
                }

                else if (stickTime > 0.5f && stickTime <= 0.75f)
                {
                    if (!m_step1)
                    {
                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        ChangeState(3);
                        m_step1 = true;
                    }
                }
                else if (stickTime > 0.75f && stickTime <= 0.9f)
                {
                    if (!m_step2)
                    {
                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        ChangeState(4);
                        m_step2 = true;
                    }
                }
                else if(stickTime>=1)
                {
                    if (!m_step3)
                    {
                        AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);

                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        stick.GetComponent<MySpriteDrag>().enabled = false;
                        Sequence q = DOTween.Sequence();
                        q.AppendInterval(0.3f);
                        q.Append(stick.transform.DOLocalMove(new Vector3(0, 2f, 0), 0.4f));
                        Sequence p = DOTween.Sequence();
                        p.AppendInterval(0.3f);
                        p.Append(stick.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.4f)).OnComplete(() =>
                        {
                            m_Particle.GetComponent<Particle2DSystem>().Play();
                            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling);
                        });

                        q.AppendInterval(2);

                        q.Append(stick.transform.DOLocalMove(new Vector3(10f, 0.6f, 0f), 0.4f).OnComplete(() =>

                        {
                            stick.transform.eulerAngles = new Vector3(0, 0, 90);
                            stick.GetComponent<MySpriteDrag>().enabled = true;
                            sugarList[3].transform.DOLocalMove(new Vector3(0, 2, 0), 0.3f).OnComplete(() =>
                            {
                                GuideManager.Instance.ShowGuideMove(sugarList[3].transform.position, machine.transform.position);
                                });
                            }));
                        isYellowFinish = false;

						if (menuLayer)
						{
							menuLayer.MakeFinish(MenuLayer.yellowsugar30g);
						}

                        m_step3 = true;
                    }
                }
            }

            // Same sequence, on layer "4". Completion raises sugarList[4], the cup for color 5.
            if (isBlueFinish)
            {
                child03.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + index + "/4.png";
                var color = child03.GetComponent<SpriteRenderer>().color;
                stickTime += Time.deltaTime * 0.3f;
                child03.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, stickTime);
                if (stickTime > 0 && stickTime <= 0.3)
                {
                }
                else if (stickTime > 0.3 && stickTime <= 0.5f)
                {
                    if (!m_step0)
                    {
                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        ChangeState(2);
                        m_step0 = true;
                    }
                }

                else if (stickTime > 0.5f && stickTime <= 0.75f)
                {
                    if (!m_step1)
                    {
                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        ChangeState(3);
                        m_step1 = true;
                    }
                }
                else if (stickTime > 0.75f && stickTime <= 0.9f)
                {
                    if (!m_step2)
                    {
                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        ChangeState(4);
                        m_step2 = true;
                    }
                    
                }
                else if (stickTime >= 1)
                {
                    if (!m_step3)
                    {
                        AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);

                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        stick.GetComponent<MySpriteDrag>().enabled = false;
                        Sequence q = DOTween.Sequence();
                        q.AppendInterval(0.3f);
                        q.Append(stick.transform.DOLocalMove(new Vector3(0, 2f, 0), 0.4f));
                        Sequence p = DOTween.Sequence();
                        p.AppendInterval(0.3f);
                        p.Append(stick.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.4f)).OnComplete(() =>
                        {
                            m_Particle.GetComponent<Particle2DSystem>().Play();
                            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling);
                        });

                        q.AppendInterval(2);

                        q.Append(stick.transform.DOLocalMove(new Vector3(10f, 0.6f, 0f), 0.4f).OnComplete(() =>

                      {
                          stick.transform.eulerAngles = new Vector3(0, 0, 90);
                          stick.GetComponent<MySpriteDrag>().enabled = true;
                          sugarList[4].transform.DOLocalMove(new Vector3(0, 2, 0), 0.3f).OnComplete(() =>
                          {
                              GuideManager.Instance.ShowGuideMove(sugarList[4].transform.position, machine.transform.position);
                              });
                          }));
                        isBlueFinish = false;
                        
						if (menuLayer)
						{
							menuLayer.MakeFinish(MenuLayer.greensugar30g);
						}

                        m_step3 = true;
                    }
                }
            }

            // Last color, on layer "5". There is no slide-away and no next cup, and the stick's
            // dragging stays disabled.
            if (isPurpleFinish)
            {
                child04.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + index + "/5.png";
                var color = child04.GetComponent<SpriteRenderer>().color;
                stickTime += Time.deltaTime * 0.3f;
                child04.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, stickTime);

                if (stickTime > 0 && stickTime <= 0.3)
                {
                }
                else if (stickTime > 0.3 && stickTime <= 0.5f)
                {
                    if (!m_step0)
                    {
                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        ChangeState(2);
                        m_step0 = true;
                    }
                }

                else if (stickTime > 0.5f && stickTime <= 0.75f)
                {
                    if (!m_step1)
                    {
                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        ChangeState(3);
                        m_step1 = true;
                    }
                }
                else if (stickTime > 0.75f && stickTime <= 0.9f)
                {
                    if (!m_step2)
                    {
                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        ChangeState(4);
                        m_step2 = true;
                    }
                }
                else if (stickTime >= 1)
                {
                    if (!m_step3)
                    {
                        AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);

                        machine.GetComponent<Container>().PourFood(true, 0.1f, 0, true);
                        stick.GetComponent<MySpriteDrag>().enabled = false;
                        Sequence q = DOTween.Sequence();
                        q.AppendInterval(0.3f);
                        q.Append(stick.transform.DOLocalMove(new Vector3(0, 2f, 0), 0.4f));
                        Sequence p = DOTween.Sequence();
                        p.AppendInterval(0.3f);
                        p.Append(stick.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.4f)).OnComplete(() =>
                        {
                            m_Particle.GetComponent<Particle2DSystem>().Play();
                            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling);
                            // StepEnd runs when p completes, about 0.7 s after the final
                            // threshold, right after the sparkle and chime.
                            StepEnd();
                        });

                        isPurpleFinish = false;

						if (menuLayer)
						{
							menuLayer.MakeFinish(MenuLayer.purplesugar30g);
						}

                        m_step3 = true;
                    }
                }

                
            }
        }

        /// <summary>
        /// Starts a pour for color index 1 to 5. It picks the cup and lid from the lists, opens the
        /// lid, shows the progress bar and starts the pour sound. It then attaches that color's
        /// falling particle to the cup and adds the color's sugar image to the machine. It returns
        /// at once while a pour is running, so repeated hover events do not restart it.
        /// </summary>
        private void DargPourSugar(int index, GameObject sugarGo)
        {
            if (m_isPourSugar)
            {
                return;
            }

            // The praise voice plays at most once per 3 s, because Update raises m_TempAudioTime
            // and this resets it. For example, a second pour 2 s after the first stays silent.
            if (m_TempAudioTime > m_AudioTime)
            {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_1());
                m_TempAudioTime = 0;
            }

            // Index 1..5 maps to list slot 0..4. A list with too few entries throws
            // ArgumentOutOfRangeException.
            sugar = sugarList[index - 1].gameObject;
            Debug.Log("sugar.name***********" + sugar.name);
            top = topList[index - 1].gameObject;
            if (top)
            {
                // The lid is moved to this object's parent so it no longer follows the cup while
                // it moves out.
                top.transform.parent = transform.parent;
                top.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                print("------------------------");
                Moveout(top, 0.6f, true, -5f);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bottle_open);
            }
            if (progressSlider != null && progressSlider.GetComponent<Slider>())
            {
                // The bar is shown at 0, but m_pourTime is not reset here, so PourProgress
                // restores the accumulated value on the next frame.
                progressSlider.GetComponent<Slider>().value = 0;
                progressSlider.SetActive(true);
            }
            // From here on, PourProgress counts pouring time each frame.
            m_isPourSugar = true;
			AudioManager.Instance.PlayMusic(SoundConfig.Sound_pour_cereal);
			sugar.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
			sugar.GetComponent<SpriteRenderer>().sortingOrder = 40;
            // Each color index has its own particle prefab. An instance is looked up by the
            // "(Clone)" suffix Unity appends to instantiated objects, and a new one is created
            // from Resources when none is found.
            if (index == 1)
            {
                if (GameObject.Find("RedSugar(Clone)") == null)
                {
                    m_particle = Instantiate(Resources.Load("Prefab/RedSugar")) as GameObject;
                }
                else if (!GameObject.Find("RedSugar(Clone)").activeSelf)
                {
                    GameObject.Find("RedSugar(Clone)").SetActive(true);
                    m_particle = GameObject.Find("RedSugar(Clone)");
                }
            }
            else if (index == 2)
            {
                if (GameObject.Find("PinkSugar(Clone)") == null)
                {
                    m_particle = Instantiate(Resources.Load("Prefab/PinkSugar")) as GameObject;
                }
                else if (!GameObject.Find("PinkSugar(Clone)").activeSelf)
                {
                    GameObject.Find("PinkSugar(Clone)").SetActive(true);
                    m_particle = GameObject.Find("PinkSugar(Clone)");
                }
            }
            else if (index == 3)
            {
                if (GameObject.Find("YellowSugar(Clone)") == null)
                {
                    m_particle = Instantiate(Resources.Load("Prefab/YellowSugar")) as GameObject;
                }else if (!GameObject.Find("YellowSugar(Clone)").activeSelf)
                {
                    GameObject.Find("YellowSugar(Clone)").SetActive(true);
                    m_particle = GameObject.Find("YellowSugar(Clone)");
                }
            }
            else if (index == 4)
            {
                if (GameObject.Find("BlueSugar(Clone)") == null)
                {
                    m_particle = Instantiate(Resources.Load("Prefab/BlueSugar")) as GameObject;
                }else if (!GameObject.Find("BlueSugar(Clone)").activeSelf)
                {
                    GameObject.Find("BlueSugar(Clone)").SetActive(true);
                    m_particle = GameObject.Find("BlueSugar(Clone)");
                }
            }

            else if (index == 5)
            {
                if (GameObject.Find("PurpleSugar(Clone)") == null)
                {
                    m_particle = Instantiate(Resources.Load("Prefab/PurpleSugar")) as GameObject;
                }else if (!GameObject.Find("PurpleSugar(Clone)").activeSelf)
                {
                    GameObject.Find("PurpleSugar(Clone)").SetActive(true);
                    m_particle = GameObject.Find("PurpleSugar(Clone)");
                }           
            }

            // The particle is parented to the cup at its "trigger" child's local position, so it
            // follows the cup while it is dragged. A cup without "trigger" throws here.
            m_particle.transform.SetParent(sugar.transform);
            m_particle.transform.localPosition = sugar.transform.Find("trigger").transform.localPosition + new Vector3(0, 0, 0);
            m_particle.GetComponent<Particle2DSystem>().sortingLayerName = itemsortingLayerName;
            m_particle.GetComponent<Particle2DSystem>().sortingOrder = 40;

            // For example, index 3 adds 2cottoncandy/3/3.png. Every pour that passes the guard
            // adds another image to the machine's Container.
            string path = "2cottoncandy/3/" + index + ".png";
            Vector2 roundness = new Vector2();
            GameObject go = machine.GetComponent<Container>().AddFood(path, null, true, false, 3, roundness);
			go.GetComponent<SpriteRenderer>().sortingOrder = 50;
            // The image sits just above the machine origin and draws at order 50, above the cup
            // and particle at 40.
            go.transform.localPosition = new Vector3(0, 0.72f, 0);
            
        }


        /// <summary>
        /// Stops the pour sound and particle. Unless clickCount is 5, it also disables dragging on
        /// the current cup, turns it upright and moves it off to world x = -10. It is called from
        /// PourProgress at 100% and from NextStepClick when some progress exists.
        /// </summary>
        private void EndPour()
        {
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pour_cereal);
            if (m_particle)
            {
                m_particle.GetComponent<Particle2DSystem>().Stop();
                m_particle.GetComponent<Particle2DSystem>().enabled = false;
            }
            // When clickCount is 5, the cup stays where it is.
            if(clickCount!=5)
            {
                sugar.GetComponent<MySpriteDrag>().enabled = false;
                Sequence mySequence = DOTween.Sequence();
                mySequence.Append(sugar.transform.DORotate(new Vector3(0, 0, 0), 0.2f));
                // DOMove uses world coordinates, unlike the local moves elsewhere. OnComplete
                // belongs to the whole sequence, so m_particle is cleared after both tweens, at
                // about 0.7 s.
                mySequence.Append(sugar.transform.DOMove(new Vector3(-10, 0, 0), 0.5f).SetEase(Ease.InOutBack)).OnComplete(() =>

                {
                    m_particle = null;
                });
            }
        }

        /// <summary>
        /// Public entry for the machine switch; only the first call has any effect. It plays the
        /// door and voice sounds, swaps the switch image, moves the cover out, and sets
        /// m_isSwitcherOn so the red cup can pour. It also removes the touch guide and raises the
        /// first cup.
        /// </summary>
        public void SwitcherChange(GameObject go)
        {
            if (!m_isSwitcherOn)
            {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_open_close_door);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_uh);
                go.GetComponent<DynamicAsset>().url = "2cottoncandy/3/machine_off.png";
                Moveout(cover, 0.8f, false, -10f);
                m_isSwitcherOn = true;
                GuideManager.Instance.RemoveGuideTouch();
                // The drag guide is shown after the 0.2 s rise, so it starts from the cup's final
                // position.
                sugar.transform.DOLocalMove(new Vector3(0, 2, 0), 0.2f).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    GuideManager.Instance.ShowGuideMove(sugar.transform.position, machine.transform.position);
                });
            }
        }

        private void nextButtonClick()
        {
            // The machine sound is stopped before leaving for step 3.
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);
            goStep(3);
        }
        /// <summary>
        /// Public handler for the next-step button that PourProgress enables at 65%. It ends any
        /// pour in progress and counts one more finished color. It then spawns that color's rising
        /// particle in the machine, moves the stick into reach, sets the first candy image stage,
        /// and raises the color flag that StickLogic works on.
        /// </summary>
        public void NextStepClick()
        {
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ClickBtn);
            // Stick timing and the four one-shot guards are reset so the new color's stage starts
            // from 0.
            stickTime = 0;
            m_step0 = false;
            m_step1 = false;
            m_step2 = false;
            m_step3 = false;
            m_isShowDing = false;
			AudioManager.Instance.PlayMusic(SoundConfig.Sound_freezer_running);
            nextStepClick.SetActive(false);

            // If the pour already ended at 100%, EndPour has run and RestProcess has zeroed
            // m_pourProcess, so EndPour is not repeated. This runs before the increment, so
            // EndPour's clickCount check sees the previous count.
            if (m_pourProcess != 0)
            {
                EndPour();
            }
            m_isPourSugar = false;
            RestProcess();

            // Incremented after EndPour and before ChangeState, so ChangeState's paths use the new
            // count. For example, the third click loads back/3_4.png and up/3_4.png.
            clickCount++;
            // Counts 1 to 5 choose the rising particle. Above 5, no particle is spawned and no
            // color flag is set below.
            if (clickCount == 1)
            {
                m_particle_01 = Instantiate(Resources.Load("Prefab/SugarParticle/RedSugarUp")) as GameObject;
                m_particle_01.transform.parent = machine.transform;
                m_particle_01.transform.localPosition = Vector3.zero;
            }
            else if (clickCount == 2)
            {
                m_particle_01 = Instantiate(Resources.Load("Prefab/SugarParticle/PinkSugarUp")) as GameObject;
                m_particle_01.transform.parent = machine.transform;
                m_particle_01.transform.localPosition = Vector3.zero;
            }
            else if (clickCount == 3)
            {
                m_particle_01 = Instantiate(Resources.Load("Prefab/SugarParticle/YellowSugarUp")) as GameObject;
                m_particle_01.transform.parent = machine.transform;
                m_particle_01.transform.localPosition = Vector3.zero;
            }
            else if (clickCount == 4)
            {
                m_particle_01 = Instantiate(Resources.Load("Prefab/SugarParticle/BlueSugarUp")) as GameObject;
                m_particle_01.transform.parent = machine.transform;
                m_particle_01.transform.localPosition = Vector3.zero;
            }
            else if (clickCount == 5)
            {
                m_particle_01 = Instantiate(Resources.Load("Prefab/SugarParticle/PurpleSugarUp")) as GameObject;
                m_particle_01.transform.parent = machine.transform;
                m_particle_01.transform.localPosition = Vector3.zero;
            }
            // Passes 0.5 here, where StickLogic passes 0.1 at each threshold.
            machine.GetComponent<Container>().PourFood(true, 0.5f, 0, true);
            // The stick slides to (1, 1.6) over 1 s, and then a guide points from it to the
            // machine.
            stick.transform.DOLocalMove(new Vector3(1, 1.6f, 0), 1).OnComplete(() =>
            {
                GuideManager.Instance.ShowGuideMove(stick.transform.position, machine.transform.position);

            });

            // Stage 1 adds the _4 images and fades them in through ColorShow.
            ChangeState(1);

            if (clickCount == 1)
            {
                isRedFinish = true;
            }
            else if (clickCount == 2)
            {
                isPinkFinish = true;
            }
            else if (clickCount == 3)
            {
                isYellowFinish = true;
            }
            else if (clickCount == 4)
            {
                isBlueFinish = true;
            }
            else if (clickCount == 5)
            {
                isPurpleFinish = true;
            }
            Debug.Log("clickCount**************************" + clickCount);
        }

        //颜色渐变
        private void ChangeState(int stateCount)
        {
            // Adds a back and a front candy image to the machine for the current clickCount.
            // Stages 1, 2, 3 and 4 load suffixes _4, _3, _2 and _1; for example, clickCount 2 at
            // stage 3 loads back/2_2.png and up/2_2.png. Each call replaces mixFood1 and mixFood2,
            // so MixFood flips the newest pair. Only stage 1 fades in, and other stage values add
            // nothing.
            if (stateCount == 1)
            {
                string path = "2cottoncandy/3/back/" + clickCount + "_4.png";
                // The same roundness offset is passed to AddFood for every stage and both layers.
                Vector2 roundness = new Vector2() + new Vector2(0.05f, -0.4f);
                mixFood1 = machine.GetComponent<Container>().AddFood(path, null, true, false, 0.1f, roundness);
                // Both layers sit at (0, 0.73), just above the sugar image at 0.72.
                mixFood1.transform.localPosition = new Vector3(0, 0.73f, 0);

                string path1 = "2cottoncandy/3/up/" + clickCount + "_4.png";
                Vector2 roundness1 = new Vector2() + new Vector2(0.05f, -0.4f);
                mixFood2 = machine.GetComponent<Container>().AddFood(path1, null, true, false, 0.1f, roundness1);
                mixFood2.transform.localPosition = new Vector3(0, 0.73f, 0);

                ColorShow(mixFood1, mixFood2);
            }
            else if (stateCount == 2)
            {
                string path = "2cottoncandy/3/back/" + clickCount + "_3.png";
                Vector2 roundness = new Vector2() + new Vector2(0.05f, -0.4f);
                mixFood1 = machine.GetComponent<Container>().AddFood(path, null, true, false, 0.1f, roundness);
                mixFood1.transform.localPosition = new Vector3(0, 0.73f, 0);

                string path1 = "2cottoncandy/3/up/" + clickCount + "_3.png";
                Vector2 roundness1 = new Vector2() + new Vector2(0.05f, -0.4f);
                mixFood2 = machine.GetComponent<Container>().AddFood(path1, null, true, false, 0.1f, roundness1);
                mixFood2.transform.localPosition = new Vector3(0, 0.73f, 0);
            }
            else if (stateCount == 3)
            {
                string path = "2cottoncandy/3/back/" + clickCount + "_2.png";
                Vector2 roundness = new Vector2() + new Vector2(0.05f, -0.4f);
                mixFood1 = machine.GetComponent<Container>().AddFood(path, null, true, false, 0.1f, roundness);
                mixFood1.transform.localPosition = new Vector3(0, 0.73f, 0);

                string path1 = "2cottoncandy/3/up/" + clickCount + "_2.png";
                Vector2 roundness1 = new Vector2() + new Vector2(0.05f, -0.4f);
                mixFood2 = machine.GetComponent<Container>().AddFood(path1, null, true, false, 0.1f, roundness1);
                mixFood2.transform.localPosition = new Vector3(0, 0.73f, 0);
            }
            else if (stateCount == 4)
            {
                string path = "2cottoncandy/3/back/" + clickCount + "_1.png";
                Vector2 roundness = new Vector2() + new Vector2(0.05f, -0.4f);
                mixFood1 = machine.GetComponent<Container>().AddFood(path, null, true, false, 0.1f, roundness);
                mixFood1.transform.localPosition = new Vector3(0, 0.73f, 0);

                string path1 = "2cottoncandy/3/up/" + clickCount + "_1.png";
                Vector2 roundness1 = new Vector2() + new Vector2(0.05f, -0.4f);
                mixFood2 = machine.GetComponent<Container>().AddFood(path1, null, true, false, 0.1f, roundness1);
                mixFood2.transform.localPosition = new Vector3(0, 0.73f, 0);
            }
        }


        private void ColorShow(GameObject mixFood1, GameObject mixFood2)
        {
            // Does nothing unless both images exist. The parameters shadow the fields of the same
            // names.
            if (mixFood1 && mixFood2)
            {
                // Each image is hidden while it fades to alpha 0.2 over 1 s, shown when that fade
                // completes, and then faded to full opacity over 3 s, about 4 s in total.
                mixFood1.SetActive(false);
                Sequence s = DOTween.Sequence();
                s.Append(mixFood1.transform.GetComponent<SpriteRenderer>().DOFade(0.2f, 1).OnComplete(() =>
                {
                    mixFood1.SetActive(true);
                }));
                s.Append((mixFood1.transform.GetComponent<SpriteRenderer>().DOFade(1f, 3)));

                mixFood2.SetActive(false);
                Sequence p = DOTween.Sequence();
                p.Append(mixFood2.transform.GetComponent<SpriteRenderer>().DOFade(0.2f, 1).OnComplete(() =>
                {
                    mixFood2.SetActive(true);
                }));
                p.Append((mixFood2.transform.GetComponent<SpriteRenderer>().DOFade(1f, 3)));
            }
        }
        private void OnSugarHoverOut(GameObject go)
        {
            // Stops pouring and hides only the red particle clone, using the same steps as the red
            // case of OnEndDragActionFood.
            Debug.LogWarning("test_________________ HoverOut " + go.name);
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pour_cereal);
            m_isPourSugar = false;
            if (GameObject.Find("RedSugar(Clone)") != null)
            {
                GameObject particle = GameObject.Find("RedSugar(Clone)").gameObject;
                if (particle)
                {
                    particle.SetActive(false);
                    particle.GetComponent<Particle2DSystem>().enabled = false;
                }
            }
        }
    }
}
