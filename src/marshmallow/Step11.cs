/*
 * Runs the eating stage. After loading the chosen marshmallow and stick images, it calls
 * onEatButtonClick two seconds after Start, which captures the finished treat into a
 * RenderTexturePainter so that taps on the area collider erase bites from it. Each frame, Update
 * drives EatFood and a dial pointer that drifts clockwise while every bite pushes it back up. The
 * pointer's angle band decides whether the shining star, the rainbow or the go-faster warning
 * shows. EatFood ends the step at 65 percent eaten, and the eat-again message resets the canvas,
 * checker and timers so the loop can repeat.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins;
using System;
using UnityEngine.UI;

namespace marshmallow
{
    public class Step11 : StepBase
    {
        public GameObject food;

        public GameObject stick;

        public GameObject deco;

        public GameObject finalFood;
        public GameObject area;
        public GameObject bg;
        /// <summary>
        /// sinceRainbowAudio starts at 6, above rainbowAudioTime, so the first rainbow plays its
        /// audio at once. A rainbow shown within 5.5 seconds of the last audio stays silent.
        /// </summary>
        private float rainbowAudioTime = 5.5f;
        private float sinceRainbowAudio = 6;
        /// <summary>
        /// Cleared when the rainbow shows and set again only when HideRrainbow's fade completes, so
        /// the rainbow is not restarted every frame while the pointer stays in its band.
        /// </summary>
        private bool showRainbow = true;
        public RectTransform pointer;

        /// <summary>
        /// These three indices only build the asset paths loaded in Start.
        /// </summary>
        public int mouldIndex;
        public int chocolateIndex;
        public int stickCountIndex;
        /// <summary>
        /// m_isEat lets EatFood run, m_isEatFinish stops it after the 65 percent mark, and
        /// m_isInitEat limits the finalFood activation and checker reset to the first eating frame.
        /// </summary>
        private bool m_isEat;
        private bool m_isEatFinish;
        private bool m_isInitEat;
        public GameObject ShiningStar;
        public GameObject Rainbow;
        public GameObject Dial;
        private GameObject m_Pointer;
        public GameObject m_GoFaster1, m_GoFaster2;
        /// <summary>
        /// Set by the eat-again message and consumed by the next Update, which resets the timers
        /// and flags there.
        /// </summary>
        private bool m_EatAgainButtonClick;
        private bool m_isFirstShining = false;
        private bool m_isShowGoFaster = false;
        /// <summary>
        /// ~0 sets every bit, so by default the tap test hits all layers.
        /// </summary>
        public LayerMask FoodLayerMask = ~0;
        public GameObject wallet;
        private bool m_isShowRainBowMusic = false;
        private bool isEatOver;
        /// <summary>
        /// Seconds since the start or since the last eat-again; the go-faster warning can only
        /// appear after 5 seconds.
        /// </summary>
        private float eatingTime = 0;
        /// <summary>
        /// True only once ShowRainbow's whole sequence has finished, so a hide never starts on a
        /// half-shown rainbow.
        /// </summary>
        private bool hideRainbow;
        void Start()
        {
			// The mould and chocolate indices pick the folder and file of the treat image, for
			// example mouldIndex 2 and chocolateIndex 3 give
			// "4MarshmallowWands/8/2/chocolate3.png".
			if (food) {
				food.GetComponent<DynamicAsset> ().url = "4MarshmallowWands/8/" + mouldIndex + "/chocolate" + chocolateIndex + ".png";
			}
			if (stick) {
				stick.GetComponent<DynamicAsset> ().url="4MarshmallowWands/7/stick"+stickCountIndex+".png";

			}
			if (deco) {
				deco.transform.transform.position = food.transform.position;
			}
			showEatButton ();

            _nextButtonClick += nextButtonClick;
            // Called by name after 2 seconds, so the eating starts without any player input.
            Invoke("onEatButtonClick", 2);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_voila_cant_wait_to_try, 1,0);
        }

        // Update is called once per frame
        private float pre_time;
        void Update()
        {
            EatFood();
            sinceRainbowAudio += Time.deltaTime;

            RectTransform pointerRoation = pointer.GetComponent<RectTransform>();
            // The pointer drifts clockwise at 10 degrees per second. For example, it falls from
            // 105 to 95 in one second without taps.
            pointerRoation.eulerAngles = pointerRoation.eulerAngles - new Vector3(0, 0, 10 * Time.deltaTime);
            // eulerAngles reports z in [0, 360), so the pointer is held between 300 (minus 60) and
            // 105. A tap that lands in (105, 140) snaps back to 105.
            if (pointer.GetComponent<RectTransform>().eulerAngles.z > 0 && pointer.GetComponent<RectTransform>().eulerAngles.z < 140 && pointer.GetComponent<RectTransform>().eulerAngles.z > 105)
            {
                pointer.GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, 105);
            }

            // Catches the drift once it passes below 300. For example, a 0.3 second frame at 302
            // reaches 299 and is reset to 300.
            if (pointer.GetComponent<RectTransform>().eulerAngles.z > 270 && pointer.GetComponent<RectTransform>().eulerAngles.z < 360 && pointer.GetComponent<RectTransform>().eulerAngles.z < 300)
            {
                pointer.GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, 300);
            }

            // Eat-again restarts the timer and allows the star animation and go-faster warning to
            // fire again.
            if (m_EatAgainButtonClick)
            {
                HideGoFaster();
                eatingTime = 0;
                m_EatAgainButtonClick = false;
                m_isFirstShining = false;
                m_isShowGoFaster = false;
                isEatOver = false;
            }

            eatingTime += Time.deltaTime;

            if (eatingTime > 5)
            {
                // The low band from 300 through 360 to 15 is the slow-eating zone. The warning is
                // shown once per round.
                if ((pointer.GetComponent<RectTransform>().eulerAngles.z >= 300 && pointer.GetComponent<RectTransform>().eulerAngles.z < 360) || (pointer.GetComponent<RectTransform>().eulerAngles.z > 0 && pointer.GetComponent<RectTransform>().eulerAngles.z < 15))
                {
                    // Once eating is over, a pointer in this band ends this frame's Update here,
                    // so the zone and bell checks below are skipped.
                    if (isEatOver)
                        return;
                    if (!m_isShowGoFaster)
                    {
                        ShowGofater();
                        m_isShowGoFaster = true;
                    }
                }
            }
            // Lowest zone, or the exact 300 that EatFood sets at the end, turns the star off and
            // folds away a fully shown rainbow.
            if ((pointer.GetComponent<RectTransform>().localEulerAngles.z > 0 && pointer.GetComponent<RectTransform>().localEulerAngles.z < 10) || pointer.GetComponent<RectTransform>().eulerAngles.z == 300)
            {
                if (hideRainbow)
                {
                    HideRrainbow();
                }

                ShiningStar.SetActive(false);
            }
            // The 10 to 60 degree zone hides the warning and turns on the star. Its fade loop
            // starts only the first time per round.
            if (pointer.GetComponent<RectTransform>().localEulerAngles.z > 10 && pointer.GetComponent<RectTransform>().localEulerAngles.z < 60)
            {
                HideGoFaster();
                ShiningStar.SetActive(true);
                if (!m_isFirstShining)
                {
                    ShowStar(ShiningStar);
                    m_isFirstShining = true;
                }
                if (hideRainbow)
                {
                    HideRrainbow();
                    m_isShowRainBowMusic = false;
                }
            }

            // The 60 to 105 degree zone shows the rainbow. showRainbow stays false until the hide
            // fade completes.
            if (pointer.GetComponent<RectTransform>().localEulerAngles.z > 60 && pointer.GetComponent<RectTransform>().localEulerAngles.z < 105 && showRainbow)
            {
                showRainbow = false;

                if (sinceRainbowAudio > rainbowAudioTime)
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Magic_swoosh, 1, 0);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_you_just_trriggered, 1, 0);
                    sinceRainbowAudio = 0;
                }

                ShowRainbow();
               
            }

            // The bell loop follows the star, so it stops whenever a zone or the finish turns the
            // star off.
            if (ShiningStar.activeInHierarchy)
            {
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_Bells_Shake, 1, true,false);
            }
            else
            {
                AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_Bells_Shake);
            }
        }

        /// <summary>
        /// Each yoyo loop lasts 0.2 seconds, so 60 loops blink for about 12 seconds. The alarm
        /// loops until HideGoFaster stops it.
        /// </summary>
        private void ShowGofater()
        {
            AudioManager.Instance.PlayMusic(SoundConfig.Sound_Digital_alarm_clock_warning,1,true,false);
            m_GoFaster1.SetActive(true);
            m_GoFaster2.GetComponent<Image>().DOFade(1f, 0.2f).SetLoops(60, LoopType.Yoyo);
        }
        /// <summary>
        /// Called every frame while the pointer is in the star zone, so the alarm stops as soon as
        /// the player eats fast enough.
        /// </summary>
        private void HideGoFaster()
        {
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_Digital_alarm_clock_warning);
            m_GoFaster1.SetActive(false);
            m_GoFaster2.GetComponent<Image>().DOFade(0, 0.2f);
        }

        /// <summary>
        /// Does nothing until onEatButtonClick or eat-again sets m_isEat, and nothing after the
        /// finish sets m_isEatFinish.
        /// </summary>
        private void EatFood()
        {
            if (m_isEatFinish)
                return;
            if (!m_isEat)
                return;
            if (!m_isInitEat)
            {
                m_isInitEat = true;
                finalFood.SetActive(true);
                finalFood.GetComponent<PaintCompleteChecker>().Reset();
            }

            if (Input.GetMouseButtonDown(0))
            {
                Collider2D[] results = new Collider2D[1];

                bool eatFood = false;
                // Only the first hit is compared with area, so another collider under the tap in
                // FoodLayerMask can block the bite.
                results = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);
                if (results != null && results.Length > 0 && results[0].gameObject == area)
                {
                    eatFood = true;
                }

                if (!eatFood)
                    return;

                // The pointer moves only on a bite that lands on the area, not on taps elsewhere.
                setPointerRotation(Time.time);

                // The integer Range excludes 10, so only 9 passes, a 1 in 10 chance. Then Range(0,
                // 3) gives a coin for 1 or 2 and a jewel for 0.
                int randomNum = UnityEngine.Random.Range(0, 10);
                if (randomNum > 8)
                {
                    GameObject go;
                    if (UnityEngine.Random.Range(0, 3) >= 1)
                    {
                        go = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<GameObject>("Prefab/"+"bonus_coin"), new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, -5), Quaternion.identity);
                    }
                    else
                    {
                        go = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<GameObject>("Prefab/" + "bonus_jewel"), new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, -5), Quaternion.identity);

                    }

                    SpriteRenderer spr = go.GetComponent<SpriteRenderer>();
                    // Raises the bonus five sorting steps above its prefab setting.
                    spr.sortingOrder = spr.sortingOrder + 5;
                }

                // The painter and checker get the same point, so the erased pixels and the
                // progress value stay in step.
                finalFood.GetComponent<RenderTexturePainter>().ClickDraw(Input.mousePosition);
                finalFood.GetComponent<PaintCompleteChecker>().ClickDraw(Input.mousePosition);
                GameObject particleObj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefab/" + "EatCrumb")) as GameObject;
                particleObj.transform.SetParent(finalFood.transform.parent);
                particleObj.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Crumbs use the front sorting layer at order 400.
                particleObj.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = frontsortingLayerName;
                particleObj.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 400;
                particleObj.GetComponent<ParticleSystem>().Play();
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_monster_eat, 1, false,false);
            }
            // Checked on every eating frame, not just on clicks.
            if (finalFood.GetComponent<PaintCompleteChecker>().Progress >= 0.65f)
            {
                ShiningStar.SetActive(false);
                AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_Bells_Shake);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_burp, 1, 0);
                isEatOver = true;
                // Sets exactly 300, which Update's low-zone equality test matches, turning the
                // star off.
                pointer.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, 300);
                Rainbow.SetActive(false);
                Dial.SetActive(false);
                finalFood.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
                Debug.Log("吃完了！");
                m_isEatFinish = true;
                m_isEat = false;
                if (m_isEatFinish)
                {
                    StepEnd();
                }
            }
        }

        /// <summary>
        /// The first bite jumps the pointer to minus 50 (310). Later bites add 6 degrees when under
        /// 0.2 or between 0.2 and 0.5 seconds after the previous one, otherwise 4. For example,
        /// three quick bites from 310 reach 328.
        /// </summary>
        void setPointerRotation(float time)
        {
            if (pre_time == 0)
            {
                pointer.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f, 0f, -50f);
                pre_time = time;
                return;
            }
            float nextime = time - pre_time;
            if (nextime < 0.2f)
            {
                RectTransform pointerRoation = pointer.GetComponent<RectTransform>();
                pointerRoation.localEulerAngles = pointerRoation.localEulerAngles + new Vector3(0, 0, 6);
                pre_time = time;
            }
            else if (nextime > 0.2f && nextime < 0.5f)
            {
                RectTransform pointerRoation = pointer.GetComponent<RectTransform>();
                pointerRoation.localEulerAngles = pointerRoation.localEulerAngles + new Vector3(0, 0, 6);
                pre_time = time;
            }
            else
            {
                RectTransform pointerRoation = pointer.GetComponent<RectTransform>();
                pointerRoation.localEulerAngles = pointerRoation.localEulerAngles + new Vector3(0, 0, 4);
                pre_time = time;
            }
        }
        /// <summary>
        /// Every child sprite fades to full and back forever, one second each way.
        /// </summary>
        void ShowStar(GameObject go)
        {
            SpriteRenderer[] allSR = go.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sr in allSR)
            {
                // The loop of an earlier round is killed first so they do not stack.
                sr.DOKill();
                sr.DOFade(1, 1F).SetLoops(-1, LoopType.Yoyo);
            }
        }

        /// <summary>
        /// The seven children named "1" to "7" fade in one after another over 0.3 seconds each, 2.1
        /// seconds in all.
        /// </summary>
        void ShowRainbow()
        {
            Rainbow.SetActive(true);
            var s = DOTween.Sequence();
            s.Append(Rainbow.transform.Find("1").GetComponent<SpriteRenderer>().DOFade(1, 0.3f));
            s.Append(Rainbow.transform.Find("2").GetComponent<SpriteRenderer>().DOFade(1, 0.3f));
            s.Append(Rainbow.transform.Find("3").GetComponent<SpriteRenderer>().DOFade(1, 0.3f));
            s.Append(Rainbow.transform.Find("4").GetComponent<SpriteRenderer>().DOFade(1, 0.3f));
            s.Append(Rainbow.transform.Find("5").GetComponent<SpriteRenderer>().DOFade(1, 0.3f));
            s.Append(Rainbow.transform.Find("6").GetComponent<SpriteRenderer>().DOFade(1, 0.3f));
            s.Append(Rainbow.transform.Find("7").GetComponent<SpriteRenderer>().DOFade(1, 0.3f)).OnComplete(() =>
            {
                hideRainbow = true;
                
            });
        }

        /// <summary>
        /// Fades the children out in reverse order at 0.1 seconds each, 0.7 seconds total.
        /// Completion deactivates the rainbow and re-arms showRainbow.
        /// </summary>
        void HideRrainbow()
        {
            // One hide per shown rainbow: the zone checks call this every frame.
            hideRainbow = false;
            var s = DOTween.Sequence();
            s.Append(Rainbow.transform.Find("7").GetComponent<SpriteRenderer>().DOFade(0, 0.1f));
            s.Append(Rainbow.transform.Find("6").GetComponent<SpriteRenderer>().DOFade(0, 0.1f));
            s.Append(Rainbow.transform.Find("5").GetComponent<SpriteRenderer>().DOFade(0, 0.1f));
            s.Append(Rainbow.transform.Find("4").GetComponent<SpriteRenderer>().DOFade(0, 0.1f));
            s.Append(Rainbow.transform.Find("3").GetComponent<SpriteRenderer>().DOFade(0, 0.1f));
            s.Append(Rainbow.transform.Find("2").GetComponent<SpriteRenderer>().DOFade(0, 0.1f));
            s.Append(Rainbow.transform.Find("1").GetComponent<SpriteRenderer>().DOFade(0, 0.1f)).OnComplete(() =>
            {
                Rainbow.SetActive(false);
                showRainbow = true;
                
            });
        }

        /// <summary>
        /// The eat-again message is only heard while this step is enabled.
        /// </summary>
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
        /// <summary>
        /// Starts eating: capture the treat, then turn on the dial and wallet. The eat button hides
        /// 1.4 seconds later.
        /// </summary>
        void onEatButtonClick()
        {
            Invoke("hideEatButton", 1.4f);
            hideNextButton();
            finalFood.SetActive(true);
            CaptureFood();
            m_isEat = true;
            Dial.SetActive(true);
            wallet.SetActive(true);
        }
        /// <summary>
        /// The capture runs while food and deco are still active. They are hidden only after the
        /// painter is initialised from it.
        /// </summary>
        void CaptureFood()
        {
            finalFood.GetComponent<RenderTexturePainter>().sourceTexture = finalFood.GetComponent<ScreenCapture>().CaptureTexture2D(false);
            
            finalFood.GetComponent<RenderTexturePainter>().Init();
            food.SetActive(false);
            deco.SetActive(false);
            Rainbow.SetActive(true);
        }
        /// <summary>
        /// Resets the painter and checker here. m_isInitEat stays true, so EatFood does not re-run
        /// its first-frame setup.
        /// </summary>
        void onEatAgainButtonClick()
        {
            Dial.SetActive(true);
            m_EatAgainButtonClick = true;
            hideEatAgainButton();
            hideNextButton();
            finalFood.GetComponent<RenderTexturePainter>().ResetCanvas();
            finalFood.GetComponent<PaintCompleteChecker>().Reset();
            m_isEatFinish = false;
            m_isEat = true;
        }

        /// <summary>
        /// After the base step end, the eat-again button is offered.
        /// </summary>
        protected override void StepEnd()
        {
            base.StepEnd();
            showEatAgainButton();
        }
        /// <summary>
        /// Leaves for the choose scene, then fades every star sprite out over 0.4 seconds and kills
        /// its tweens.
        /// </summary>
        void nextButtonClick()
        {
            MySceneManager.Instance.ReplaceScene("0_3_ChooseScene");
            hideEatAgainButton();
           
            SpriteRenderer[] allSR = ShiningStar.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sr in allSR)
            {
                sr.DOFade(0, 0.4f).OnComplete(() => { 
                    sr.DOKill();
                });
            }
           
        }
    }
}
