/*
 * Runs the eating stage of the cotton candy flow. Awake decides which of two final-food objects to
 * use from selectMold, points the food layers and the stick at asset paths, and hooks the next
 * button. The eat event, or the sixth InitCount call, captures the decorated food into a texture
 * painter. After that, each press on the area object draws at the press point, spawns crumbs,
 * sometimes drops a coin or jewel, and pushes a dial pointer upward. Update lets the pointer sink
 * every frame and reads its angle to switch stars, the rainbow and a hurry-up warning. When
 * PaintCompleteChecker reports 0.65 progress the step ends, and eat-again starts another round on
 * the same canvas.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace cottoncandy
{
    public class Step4 : StepBase
    {
        /// <summary>
        /// Read in Awake and used as starLists[selectMold - 1], so it must be set before Awake and
        /// lie between 1 and the star list count; the value 3 selects FinalFood2.
        /// </summary>
        public int selectMold;
        /// <summary>
        /// Appended to the stick sprite path, so 4 gives "2cottoncandy/dec/stick/stick4.png".
        /// </summary>
        public int stickCountIndex;
        public GameObject food;
        public GameObject stick;
        public GameObject deco;
        /// <summary>
        /// Overwritten in Awake with FinalFood1 or FinalFood2, so any value set in the inspector is
        /// replaced.
        /// </summary>
        public GameObject finalFood;
        public GameObject area;
        public GameObject bg;
        public RectTransform pointer;
        /// <summary>
        /// -1 sets every bit, so by default the press test sees colliders on all layers.
        /// </summary>
        public LayerMask FoodLayerMask = -1;
        /// <summary>
        /// True while presses may eat; set by the eat and eat-again events and cleared when the
        /// food is finished.
        /// </summary>
        private bool m_isEat;
        /// <summary>
        /// Set once progress reaches 0.65; EatFood then does nothing until eat-again clears it.
        /// </summary>
        private bool m_isEatFinish;
        /// <summary>
        /// Guards the first-eat setup in EatFood and is never cleared, so that setup runs once per
        /// component lifetime.
        /// </summary>
        private bool m_isInitEat;
        public GameObject m_particle1;
        public GameObject ShiningStar;
        public GameObject Rainbow;
        public GameObject Dial;
        private GameObject m_Pointer;
        public GameObject m_GoFaster1;
        public GameObject m_GoFaster2;
        private GameObject go1;
        private GameObject go2;
        private GameObject go3;
        private GameObject go4;
        private GameObject go5;
        private GameObject finalFood_01;
        private GameObject finalFood_02;
        /// <summary>
        /// Set by the eat-again event and consumed by the next Update, which resets the round's
        /// timer and flags there.
        /// </summary>
        private bool m_EatAgainButtonClick;
        public List<GameObject> starLists;
        /// <summary>
        /// Cleared when the rainbow starts and set again only when its hide sequence completes, so
        /// a rainbow cannot restart while one is still shown.
        /// </summary>
        private bool showRainbow = true;
        private float rainbowAudioTime = 5.5f;
        /// <summary>
        /// Starts above rainbowAudioTime (6 &gt; 5.5), so the first rainbow plays its sounds at
        /// once; later ones need 5.5 s since the last sounds.
        /// </summary>
        private float sinceRainbowAudio = 6f;
        private bool m_isFirstShining;
        private bool m_isShowGoFaster;
        public GameObject wallet;
        private bool m_isShowRainBowMusic;
        void Awake()
        {
            // GameObject.Find returns only active objects, so both final foods must be active when
            // Awake runs; the one not chosen is deactivated right after.
            finalFood_01 = GameObject.Find("FinalFood1").gameObject;
            finalFood_02 = GameObject.Find("FinalFood2").gameObject;

            if (selectMold == 3)// 防止和巧克力棒的名字冲突
            {
                finalFood = finalFood_02;
                finalFood_01.SetActive(false);
            }
            else
            {
                finalFood = finalFood_01;
                finalFood_02.SetActive(false);
            }

            if (food != null)
            {
                // Each layer is looked up under the previous one, so the hierarchy must nest
                // 1/2/3/4/5 below food.
                go1 = food.transform.Find("1").gameObject;
                go2 = go1.transform.Find("2").gameObject;
                go3 = go2.transform.Find("3").gameObject;
                go4 = go3.transform.Find("4").gameObject;
                go5 = go4.transform.Find("5").gameObject;


                // With selectMold 2 the five layers get "2cottoncandy/3/2/1.png" through
                // "2cottoncandy/3/2/5.png".
                go1.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + selectMold + "/1.png";
                go2.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + selectMold + "/2.png";
                go3.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + selectMold + "/3.png";
                go4.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + selectMold + "/4.png";
                go5.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + selectMold + "/5.png";
            }

            if (stick != null)
            {
                stick.GetComponent<DynamicAsset>().url = "2cottoncandy/dec/stick/stick" + stickCountIndex + ".png";
            }
            if (deco != null)
            {
                deco.transform.position = food.transform.position;
            }
            showEatButton();
            _nextButtonClick += nextButtonClick;
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_voila_cant_wait_to_try);
        }

        /// <summary>
        /// Set when the food is finished so the hurry-up warning stops appearing; eat-again clears
        /// it.
        /// </summary>
        bool isEatOver = false;
        /// <summary>
        /// Seconds since Awake or the last eat-again; the hurry-up check waits until this passes 5.
        /// </summary>
        private float eatingTime = 0;
        /// <summary>
        /// True only after the show sequence completes, so a hide never starts while the rainbow is
        /// still fading in.
        /// </summary>
        private bool hideRainbow = false;

        // Update is called once per frame
        void Update()
        {
            // EatFood runs first, so a finish in this frame, which forces the pointer to 300, is
            // seen by the angle checks below.
            EatFood();

            sinceRainbowAudio += Time.deltaTime;
            #region 旋转指针

            // The pointer sinks 10 degrees per second; eulerAngles read back in 0..360, so going
            // below 0 wraps to just under 360.
            RectTransform trans = pointer.GetComponent<RectTransform>();
            trans.eulerAngles -= new Vector3(0, 0, 10 * Time.deltaTime);

            // The top is capped at 105: angles between 105 and 140 are pulled back to 105. With
            // the floor below, the pointer stays between 300 (that is -60) and 105, a 165-degree
            // arc it falls through in 16.5 s without presses.
            if (pointer.GetComponent<RectTransform>().eulerAngles.z > 0 && pointer.GetComponent<RectTransform>().eulerAngles.z < 140)
            {
                if (pointer.GetComponent<RectTransform>().eulerAngles.z > 105)
                {
                    pointer.GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, 105);
                }
            }
            // The floor is 300: angles between 270 and 300 are pushed up to 300.
            if (pointer.GetComponent<RectTransform>().eulerAngles.z > 270 && pointer.GetComponent<RectTransform>().eulerAngles.z < 360)
            {
                if (pointer.GetComponent<RectTransform>().eulerAngles.z < 300)
                {
                    pointer.GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, 300);
                }
            }
            #endregion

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
            // After 5 s of a round, a pointer in the low band (300 up to 360, or above 0 and below
            // 15) shows the warning once per round. Once the food is finished, the return ends
            // this whole Update for the frame, so the star, rainbow and bell handling below is
            // skipped.
            if (eatingTime > 5)
            {
                if ((pointer.GetComponent<RectTransform>().eulerAngles.z >= 300 && pointer.GetComponent<RectTransform>().eulerAngles.z < 360) || (pointer.GetComponent<RectTransform>().eulerAngles.z > 0 && pointer.GetComponent<RectTransform>().eulerAngles.z < 15))
                {
                    if (isEatOver)
                    {
                        return;
                    }
                    if (!m_isShowGoFaster)
                    {
                        ShowGofater();
                        m_isShowGoFaster = true;
                    }
                
                }
            }
            // Bottom band: local angle above 0 and below 10, or world angle equal to the 300
            // floor. Stars go off, and a fully shown rainbow is hidden.
            if ((pointer.GetComponent<RectTransform>().localEulerAngles.z > 0 && pointer.GetComponent<RectTransform>().localEulerAngles.z < 10) || pointer.GetComponent<RectTransform>().eulerAngles.z == 300)
            {
                if (hideRainbow)
                {
                    HideRrainbow();
                }
                starLists[selectMold-1].SetActive(false);
            }
            // Middle band, 10 to 60 degrees: stars on; the first entry in a round also starts
            // their fade loops.
            if (pointer.GetComponent<RectTransform>().localEulerAngles.z > 10 && pointer.GetComponent<RectTransform>().localEulerAngles.z < 60)
            {
                starLists[selectMold - 1].SetActive(true);
                if (!m_isFirstShining)
                {
                    ShowStar(starLists[selectMold - 1]);
                    m_isFirstShining = true;
                }
                if (hideRainbow)
                {
                    HideRrainbow();
                    m_isShowRainBowMusic = false;
                }
            }
            // Top band, 60 to 105 degrees: the warning is hidden and the rainbow is shown once
            // until it has been hidden again.
            if (pointer.GetComponent<RectTransform>().localEulerAngles.z > 60
                &&
                pointer.GetComponent<RectTransform>().localEulerAngles.z < 105)
            {
                HideGoFaster();
                if (showRainbow)
                {
                    showRainbow = false;
                    //showRainbow是为了防止指针连续旋转使播放多次动画
                    if (sinceRainbowAudio > rainbowAudioTime)
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Magic_swoosh);//线条旋转到最高点，就播放下面两个音效
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_you_just_trriggered);
                        sinceRainbowAudio = 0;
                    }
                    ShowRainbow();
                }
            }

            // The bell sound follows the visibility of the current mold's stars every frame.
            if (starLists[selectMold - 1].activeSelf)
            {
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_Bells_Shake);
            }
            else
            {
                AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_Bells_Shake);
            }
        }

        /// <summary>
        /// The go-faster image fades in and out every 0.2 s for 60 loops, about 12 s of blinking,
        /// while the alarm music plays.
        /// </summary>
        void ShowGofater()
        {
            AudioManager.Instance.PlayMusic(SoundConfig.Sound_Digital_alarm_clock_warning);
            m_GoFaster1.SetActive(true);
            m_GoFaster2.GetComponent<Image>().DOFade(1, 0.2f).SetLoops(60, LoopType.Yoyo);
        }

        /// <summary>
        /// Called every frame while the pointer is in the top band, and on eat-again.
        /// </summary>
        void HideGoFaster()
        {
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_Digital_alarm_clock_warning);
            m_GoFaster1.SetActive(false);
            m_GoFaster2.GetComponent<Image>().DOFade(0, 0.2f);
        }
        /// <summary>
        /// 吃食物
        /// </summary>
        void EatFood()
        {
            if (m_isEatFinish)
                return;

            if (!m_isEat)
            {
                return;
            }

            if (!m_isInitEat)
            {
                m_isInitEat = true;

                finalFood.SetActive(true);
                finalFood.GetComponent<PaintCompleteChecker>().Reset();
            }

            // A press counts only if the first collider returned at that point under FoodLayerMask
            // is area; anything else ends the frame here.
            if (Input.GetMouseButtonDown(0))
            {

                Collider2D[] hits = null;
                bool isHitArea = false;

                hits = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);

                if (hits != null && hits.Length > 0 && hits[0].gameObject == area)
                {
                    // 判断是否点击到区域上
                    isHitArea = true;
                }


                if (!isHitArea)
                {
                    return;
                }

                // Only presses that hit area move the pointer.
                setPointerRotation(Time.time);
                // Random.Range with ints excludes the maximum, so only 9 of 0..9 passes: 1 press
                // in 10 drops a bonus. The second roll of 0..2 gives a coin on 1 or 2, so a coin
                // comes 1 press in 15 and a jewel 1 in 30.
                int randomNum = Random.Range(0, 10);
                if (randomNum > 8)
                {
                    int ressourceNum = Random.Range(0, 3);
                    if (ressourceNum >= 1)
                    {
                        // The bonus appears at the press's world x and y with z -5, and its
                        // sorting order is raised 5 above the prefab's.
                        GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/bonus_coin"),
                            new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,
                            Camera.main.ScreenToWorldPoint(Input.mousePosition).y, -5), Quaternion.identity);
                        var ren = go.GetComponent<SpriteRenderer>();
                        ren.sortingOrder = ren.sortingOrder + 5;
                    }
                    else
                    {
                        GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/bonus_jewel"),
                        new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,
                        Camera.main.ScreenToWorldPoint(Input.mousePosition).y, -5), Quaternion.identity);
                        var ren = go.GetComponent<SpriteRenderer>();
                        ren.sortingOrder = ren.sortingOrder + 5;
                    }
                }

                // The same screen point goes to the painter and to the completion checker, so the
                // checker's progress follows the presses.
                finalFood.GetComponent<RenderTexturePainter>().ClickDraw(Input.mousePosition,null,null,1.5f);
                finalFood.GetComponent<PaintCompleteChecker>().ClickDraw(Input.mousePosition);
                // A crumb particle is placed at the press under finalFood's parent and drawn at
                // order 400 in the front sorting layer.
                GameObject eatPrepab = GameObject.Instantiate(Resources.Load("Prefab/EatCrumb")) as GameObject;
                eatPrepab.transform.SetParent(finalFood.transform.parent);
                eatPrepab.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                eatPrepab.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = frontsortingLayerName;
                eatPrepab.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 400;
                eatPrepab.GetComponent<ParticleSystem>().Play();
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_monster_eat, 1f, false);
            }

            // Finish at progress 0.65 or more: stars and bells stop, the pointer drops to the 300
            // floor, rainbow and dial hide, and StepEnd shows the eat-again button.
            if (finalFood.GetComponent<PaintCompleteChecker>().Progress >= 0.65f)
            {
                starLists[selectMold - 1].SetActive(false);
                AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_Bells_Shake);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_burp);
                isEatOver = true;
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

        private float pre_time = 0;
        /// <summary>
        /// The first press (pre_time still 0) snaps the pointer to -50, which is 310, and only
        /// records the time. Later presses add 6 degrees when the gap is under 0.5 s and 4
        /// otherwise. Presses 0.3 s apart give +20 deg/s against the 10 deg/s sink, so the pointer
        /// climbs 10 deg/s. Presses 1 s apart net -6 deg/s, so it falls. pre_time is not reset by
        /// eat-again, so the snap happens only on the very first press.
        /// </summary>
        void setPointerRotation(float time)
        {
            if (pre_time == 0)
            {
                pointer.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0,0,-50);
                pre_time = time;
                return;
            }
            float humenTimer = time - pre_time;
            if (humenTimer < 0.2f)
            {
                pointer.GetComponent<RectTransform>().localEulerAngles += new Vector3(0, 0, 6);
                pre_time = time;
            }
            else if (humenTimer > 0.2f && humenTimer < 0.5f)
            {
                pointer.GetComponent<RectTransform>().localEulerAngles += new Vector3(0, 0, 6);
                pre_time = time;
            }
            else
            {
                pointer.GetComponent<RectTransform>().localEulerAngles += new Vector3(0, 0, 4);
                pre_time = time;
            }
        }

        void ShowStar(GameObject go)
        {
            // Every star sprite loops its fade forever until killed in nextButtonClick; the loop
            // of an earlier round is killed first so they do not stack.
            foreach (SpriteRenderer spriteRenderer in go.GetComponentsInChildren<SpriteRenderer>())
            {
                spriteRenderer.DOKill();
                spriteRenderer.DOFade(1, 1).SetLoops(-1, LoopType.Yoyo);
            }
        }

        /// <summary>
        /// The seven bands named 1 to 7 fade in one after another at 0.3 s each, 2.1 s in all;
        /// hideRainbow is set only when the last band is done.
        /// </summary>
        void ShowRainbow()
        {
            Rainbow.SetActive(true);
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(Rainbow.transform.Find("1").GetComponent<SpriteRenderer>().DOFade(1, 0.3f));
            mySequence.Append(Rainbow.transform.Find("2").GetComponent<SpriteRenderer>().DOFade(1, 0.3f));
            mySequence.Append(Rainbow.transform.Find("3").GetComponent<SpriteRenderer>().DOFade(1, 0.3f));
            mySequence.Append(Rainbow.transform.Find("4").GetComponent<SpriteRenderer>().DOFade(1, 0.3f));
            mySequence.Append(Rainbow.transform.Find("5").GetComponent<SpriteRenderer>().DOFade(1, 0.3f));
            mySequence.Append(Rainbow.transform.Find("6").GetComponent<SpriteRenderer>().DOFade(1, 0.3f));
            mySequence.Append(Rainbow.transform.Find("7").GetComponent<SpriteRenderer>().DOFade(1, 0.3f)).OnComplete(() =>
            {
                hideRainbow = true;
            });
        }
        /// <summary>
        /// Bands fade out in reverse, 7 to 1, at 0.1 s each, 0.7 s in all; deactivating the rainbow
        /// and re-arming showRainbow wait for the end.
        /// </summary>
        void HideRrainbow()
        {
            // One hide per shown rainbow: the zone checks call this every frame.
            hideRainbow = false;
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(Rainbow.transform.Find("7").GetComponent<SpriteRenderer>().DOFade(0, 0.1f));
            mySequence.Append(Rainbow.transform.Find("6").GetComponent<SpriteRenderer>().DOFade(0, 0.1f));
            mySequence.Append(Rainbow.transform.Find("5").GetComponent<SpriteRenderer>().DOFade(0, 0.1f));
            mySequence.Append(Rainbow.transform.Find("4").GetComponent<SpriteRenderer>().DOFade(0, 0.1f));
            mySequence.Append(Rainbow.transform.Find("3").GetComponent<SpriteRenderer>().DOFade(0, 0.1f));
            mySequence.Append(Rainbow.transform.Find("2").GetComponent<SpriteRenderer>().DOFade(0, 0.1f));
            mySequence.Append(Rainbow.transform.Find("1").GetComponent<SpriteRenderer>().DOFade(0, 0.1f)).OnComplete(() =>
            {
                Rainbow.SetActive(false);
                showRainbow = true;
            });
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The eat and eat-again events are only heard while this step is enabled.
            Messenger.AddListener("EVENT_CLICK_EATAGAIN_BTN", onEatAgainButtonClick);
            Messenger.AddListener("EVENT_CLICK_EAT_BTN", onEatButtonClick);
        }

        /// <summary>
        /// Removes the same two listeners that OnEnable adds.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            Messenger.RemoveListener("EVENT_CLICK_EATAGAIN_BTN", onEatAgainButtonClick);
            Messenger.RemoveListener("EVENT_CLICK_EAT_BTN", onEatButtonClick);
        }

        /// <summary>
        /// The eat button is hidden 3 s later through Invoke by method name. finalFood is activated
        /// before CaptureFood reads its components, and eating is enabled last.
        /// </summary>
        private void onEatButtonClick()//点击eat
        {
            Invoke("hideEatButton", 3f);//3s后执行hideEatButton()；
            finalFood.SetActive(true);
            CaptureFood();
            m_isEat = true;
            //进入第三步吃东西时，出现表盘和钱包
            Dial.SetActive(true);
            wallet.SetActive(true);
        }

        /// <summary>
        /// The capture is taken while food and deco are still active. The painter gets its source
        /// texture before Init, and the two are hidden only afterwards.
        /// </summary>
        void CaptureFood()
        {
            finalFood.GetComponent<RenderTexturePainter>().sourceTexture = finalFood.GetComponent<ScreenCapture>().
                CaptureTexture2D(false);
            finalFood.GetComponent<RenderTexturePainter>().Init();
            food.SetActive(false);
            deco.SetActive(false);
            Rainbow.SetActive(true);
        }
        /// <summary>
        /// Clears the canvas and checker and re-enables eating. The timer, warning and star flags
        /// are reset by the next Update through m_EatAgainButtonClick.
        /// </summary>
        void onEatAgainButtonClick()
        {
            Dial.SetActive(true);
            m_EatAgainButtonClick = true;

            hideNextButton();
            hideEatAgainButton();
           finalFood.GetComponent<RenderTexturePainter>().ResetCanvas();
           finalFood.GetComponent<PaintCompleteChecker>().Reset();
           m_isEatFinish = false;
           m_isEat = true;
        }
        
        protected override void StepEnd()
        {
            base.StepEnd();
            showEatAgainButton();
        }

        /// <summary>
        /// The scene change is requested first. Then the star sprites fade over 0.4 s, and each
        /// one's tweens are killed when its fade ends, which also stops ShowStar's endless loops.
        /// </summary>
        void nextButtonClick()
        {
            MySceneManager.Instance.ReplaceScene("0_3_ChooseScene");
            hideEatAgainButton();

            foreach (var item in starLists[selectMold - 1].GetComponentsInChildren<SpriteRenderer>())
            {
                item.DOFade(0, 0.4f).OnComplete(() => { item.DOKill(); });
            }
        }

        /// <summary>
        /// Each call adds one to m_initCount; the sixth call, and any after it, starts eating.
        /// </summary>
        public void InitCount()
        {
            m_initCount += 1;
            Debug.Log("m_initCount==========" + m_initCount);
            if (m_initCount >= 6)
            {
                onEatButtonClick();
            }
        }
    }
}
