/*
 * Runs the eating step. Start dresses the bread, syrup and cheese from the chosen mold, syrup and
 * colour numbers. The Eat message then captures the dressed food into a painter, and each bite
 * draws on it. Every frame, Update runs EatFood, which turns clicks on the food area into bites
 * and clicks elsewhere into collecting rewards, and then CheckClickSpeed, which decays a dial
 * pointer and shows the go-faster alarm, the stars or the rainbow by its angle. Bites raise the
 * angle, and every tenth bite throws a gem or gold reward that is kept in a live list and recycled
 * through a pool. Eating ends when painted progress reaches 0.65, and Eat Again resets the canvas
 * and starts over.
 */
using DG.Tweening;
using module;
using module.Lv1;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace module.Lv1 {
    /// <summary>
    /// Start, EatFood and CheckClickSpeed use Bread, Dial, finalFood, ShiningStar, Rainbow and Box
    /// directly, so these must be assigned even where Start checks them first.
    /// </summary>
    public class Step10 : StepBase {
        public GameObject bg;
        public GameObject Bread;
        public GameObject deco;
        public GameObject syrup;
        public GameObject syrup1;
        public GameObject area;
        public GameObject finalFood;
        public GameObject Dial;
        public GameObject ShiningStar;
        public GameObject Rainbow;
        public GameObject Box;
        
        /// <summary>
        /// RandomEatReward casts 0 or 1 from UnityEngine.Random.Range(0, 2) to this enum, so the
        /// member order decides which prefab each number loads.
        /// </summary>
        private enum EEatReward
        {
            Gem,
            Gold
        }


        /// <summary>
        /// Mold number in the bake image paths, e.g. 2 gives Lv1_Step10/bake2_1.png and
        /// bake2_2.png.
        /// </summary>
        public int selectMold = 1;
        /// <summary>
        /// Syrup number: 1 or more shows both syrup layers with images N.png and N_1.png, while 0
        /// or less hides them.
        /// </summary>
        public int SelectSyrup = 1;

        /// <summary>
        /// Cheese image numbers for the cheese1, cheese2 and cheese3 children of Bread.
        /// </summary>
        public int color1;
        public int color2;
        public int color3;
        
        /// <summary>
        /// Layers tested by the click overlap in EatFood; -1 sets every bit, so all layers are
        /// tested.
        /// </summary>
        public LayerMask FoodLayerMask = -1;

        /// <summary>
        /// Bounds of the dial pointer angle in degrees; CheckClickSpeed clamps m_Angle to the range
        /// [-60, 105].
        /// </summary>
        float m_MinAngle = -60f;
        float m_MaxAngle = 105f;
        float m_AddAngle = -3f;
        /// <summary>
        /// Current pointer angle: each bite adds 6 and CheckClickSpeed subtracts 10 per second, so
        /// about 1.7 bites a second hold it steady.
        /// </summary>
        private float m_Angle = -60f;

        /// <summary>
        /// Rewards currently on screen. An entry is removed only in the completion callback of its
        /// fly-to-Box tween.
        /// </summary>
        private List<GameObject> m_RewardList = new List<GameObject>();
        /// <summary>
        /// Deactivated rewards waiting for reuse by GetRewardFromPool.
        /// </summary>
        private Stack<GameObject> m_RewardObjPool = new Stack<GameObject>();
        /// <summary>
        /// Seconds the pointer must stay below 25 before "go faster" shows; m_alarmCountdown counts
        /// down and is reset to this value.
        /// </summary>
        float m_Interval = 5f;
        float m_alarmCountdown = 5f;

        /// <summary>
        /// Minimum seconds between rainbow sound effects. sinceRainbowAudio starts at 6, above 5.5,
        /// so the first rainbow always plays them.
        /// </summary>
        float rainbowAudioTime = 5.5f;
        float sinceRainbowAudio = 6f;
        private GameObject m_Pointer;
        private GameObject m_GoFaster1;
        private GameObject m_GoFaster2;

        /// <summary>
        /// m_isEat is set while bites are accepted, m_isEatFinish once progress reached 0.65, and
        /// m_isInitEat after the one-time setup in EatFood.
        /// </summary>
        private bool m_isEat = false;
        private bool m_isEatFinish = false;
        private bool m_isInitEat = false;
        /// <summary>
        /// Bites since the last reward; every tenth bite throws one and resets this to zero.
        /// </summary>
        private float m_ClickCount = 0;
        /// <summary>
        /// Set once the endless fade loop is started on goFaster or on the star sprites, so later
        /// shows don't stack more loops.
        /// </summary>
        private bool m_isFirstGoFaster = false;
        private bool m_isFirstShining = false;

        /// <summary>
        /// World-space rectangle where thrown rewards land: x in [-3.5, 3.5) and y in [-3.5, 0).
        /// </summary>
        private double m_MaxX = 3.5;
        private double m_MinX = -3.5;
        private double m_MinY = -3.5;
        private double m_MaxY = 0;

        // Start is called before the first frame update
        void Start() { 
            


            if (bg) {
                bg.GetComponent<DynamicAsset>().url = "UI/Eat/eat.png";
            }
            if (Dial)
            {
                Dial.SetActive(true);
            }
            // Looked up once here because CheckClickSpeed uses them every frame.
            m_Pointer = Dial.transform.Find("pointer").gameObject;
            m_GoFaster1 = Dial.transform.Find("goFaster").gameObject;

            if (syrup && syrup1)
            {
                if (SelectSyrup >=1)
                {
                    syrup.SetActive(true);
                    syrup1.SetActive(true);

                    syrup.GetComponent<DynamicAsset>().url = "Lv1_Step9/syrup/" + SelectSyrup + ".png";
                    syrup1.GetComponent<DynamicAsset>().url = "Lv1_Step9/syrup/" + SelectSyrup + "_1.png";
                }
                else
                {
                    syrup.SetActive(false);
                    syrup1.SetActive(false);
                }
            }
            if (Box) { 
                Box.SetActive(true);
            }
            if (deco)
            {
                // Keeps the decoration placed over the bread.
                deco.transform.position = Bread.transform.position;
            }

            
            Bread.transform.Find("1").GetComponent<DynamicAsset>().url = "Lv1_Step10/bake" + selectMold+"_1.png";
            Bread.transform.Find("2").GetComponent<DynamicAsset>().url = "Lv1_Step10/bake" + selectMold+"_2.png";

            Bread.transform.Find("cheese1").GetComponent<DynamicAsset>().url = "Lv1_Step10/cheese" + color1 + ".png";
            Bread.transform.Find("cheese2").GetComponent<DynamicAsset>().url = "Lv1_Step10/cheese" + color2 + ".png"; ;
            Bread.transform.Find("cheese3").GetComponent<DynamicAsset>().url = "Lv1_Step10/cheese" + color3 + ".png"; ;

       

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_voila_cant_wait_to_try, 1f, 0);


            // The next button leads to the choose scene; eating itself starts through the
            // EVENT_CLICK_EAT_BTN message.
            _nextButtonClick += nextButtonClick;
            showEatButton();



        }

        /// <summary>
        /// EatFood runs before CheckClickSpeed, so a bite's +6 is already in m_Angle when the same
        /// frame's decay and threshold checks run.
        /// </summary>
        private void Update()
        {
           
            EatFood();

            CheckClickSpeed();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Added on enable and removed on disable, so the button handlers don't fire while the
            // step is inactive.
            Messenger.AddListener("EVENT_CLICK_EATAGAIN_BTN", onEatAgainButtonClick);
            Messenger.AddListener("EVENT_CLICK_EAT_BTN", onEatButtonClick);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            Messenger.RemoveListener("EVENT_CLICK_EATAGAIN_BTN", onEatAgainButtonClick);
            Messenger.RemoveListener("EVENT_CLICK_EAT_BTN", onEatButtonClick);
        }

        /// <summary>
        /// Starts eating: the next button hides at once and the eat button after 3 seconds. The
        /// food is captured before m_isEat lets EatFood take clicks.
        /// </summary>
        private void onEatButtonClick()
        {
            hideNextButton();

            base.Invoke("hideEatButton", 3f);

            finalFood.SetActive(true);

            CaptureFood();

            m_isEat = true;
        }

        /// <summary>
        /// Restarts eating after StepEnd by clearing the painting and its progress. m_isInitEat
        /// stays true, so the checker reset is done here rather than in EatFood.
        /// </summary>
        private void onEatAgainButtonClick()
        {
            hideEatAgainButton();

            finalFood.GetComponent<RenderTexturePainter>().ResetCanvas();
            finalFood.GetComponent<PaintCompleteChecker>().Reset();

            m_isEatFinish = false;
            m_isEat = true;
        }

        /// <summary>
        /// Gives the painter a screen capture of the food as its source texture and initialises it,
        /// then hides the separate bread, syrup and deco objects; they are still active when the
        /// capture is taken.
        /// </summary>
        private void CaptureFood()
        {
            finalFood.GetComponent<RenderTexturePainter>().sourceTexture = finalFood.GetComponent<ScreenCapture>().CaptureTexture2D(false);
            finalFood.GetComponent<RenderTexturePainter>().Init();

            Bread.SetActive(false);

            syrup.SetActive(false);
            syrup1.SetActive(false);
            deco.SetActive(false);
        }

        private void EatFood()
        {
            // Ignored before the Eat button and after progress reached 0.65, until Eat Again sets
            // m_isEat again.
            if (m_isEatFinish) { return; }
            if (!m_isEat) { return; }

            // One-time setup on the first eating frame.
            if (!m_isInitEat)
            {
                m_isInitEat = true;

                finalFood.SetActive(true);

                finalFood.GetComponent<PaintCompleteChecker>().Reset();
            }

            // Test Eat Food
            if (Input.GetMouseButtonDown(0))
            {
                Collider2D[] hits = null;
                bool isClicekd = false;
                // Only the first hit is compared with area, so if another collider on the mask is
                // listed first, the click doesn't count as on the food.
                hits = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);
                if (hits != null && hits.Length > 0)
                {
                    if (hits[0].gameObject == area)
                    {
                        isClicekd = true;
                    }
                }

                // A click off the food area sends every reward within 10.05 world units of it to
                // the Box and is not a bite.
                if (!isClicekd)
                {
                    bool isClickLand = false;
                    int beforeCount = m_RewardList.Count;

                    Debug.Log("点击到了～" + beforeCount);
                    foreach (var reward in m_RewardList)
                    {
                        if (IsClicked(reward))
                        {
                            isClickLand = true;
                                reward.transform.DOKill();
                                // The list changes only in this callback, after the 0.1 s delay,
                                // so the foreach is not modified while it runs.
                                reward.transform.DOMove(Box.transform.position, 0.4f).SetDelay(0.1f).OnComplete(() =>
                                {
                                    Debug.Log("销毁了～");
                                    m_RewardList.Remove(reward);
                                    m_RewardObjPool.Push(reward);
                                    reward.SetActive(false);
                                });
                        }
                    }
                    if (isClickLand)
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_coin_toss_into_piggy_bank, 1f, 0f);
                    }
                    if (beforeCount != m_RewardList.Count) {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_coin_toss_into_piggy_bank, 1f, 0f);
                    }
                    // Returning skips the bite handling below and also this frame's progress
                    // check.
                    return;
                }
                // A bite raises the dial pointer by 6 degrees before CheckClickSpeed applies
                // decay.
                m_Angle += 6;

                // The painter and the progress checker are both given the same screen position for
                // the bite.
                finalFood.GetComponent<RenderTexturePainter>().ClickDraw(Input.mousePosition);
                finalFood.GetComponent<PaintCompleteChecker>().ClickDraw(Input.mousePosition);

                // Spawns a crumb particle at the click, sorted at 400 on the front layer, below
                // rewards at 500.
                GameObject eatMagic = Instantiate(Resources.Load("Prefab/EatCrumb")) as GameObject;

                eatMagic.transform.parent = finalFood.transform.parent;
                eatMagic.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                eatMagic.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = frontsortingLayerName;
                eatMagic.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 400;
                eatMagic.GetComponent<ParticleSystem>().Play();
                ++m_ClickCount;
                // Every tenth bite throws one reward: 25 bites give two rewards and leave 5 in the
                // count.
                if (m_ClickCount >= 10)
                {
                    JumpEatReward();
                    m_ClickCount = 0;
                }
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_monster_eat, 1, false, false);

            }
            // Checked on every eating frame, not only on clicks. At 0.65 or more, eating ends, the
            // alarm stops, all rewards fly to the Box after 0.5 s and StepEnd runs.
            if (finalFood.GetComponent<PaintCompleteChecker>().Progress >= 0.65f)
            {
                finalFood.GetComponent<RenderTexturePainter>().ShowScribbleComplete();

                Debug.Log("吃完了！");
                m_isEatFinish = true;

                m_isEat = false;
                AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_Digital_alarm_clock_warning);

                if (m_isEatFinish)
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_coin_toss_into_piggy_bank, 1f, 0f);
                    // Removal again happens only in the delayed callbacks, after this loop has
                    // finished.
                    foreach (GameObject reward in m_RewardList)
                    {
                        reward.transform.DOKill();
                        reward.transform.DOMove(Box.transform.position, 0.4f).SetDelay(0.5f).OnComplete(() =>
                        {
                            Debug.Log("销毁了～");
                            m_RewardList.Remove(reward);
                            m_RewardObjPool.Push(reward);
                            reward.SetActive(false);
                        });
                    }
                    StepEnd();
                }

            }
        }

        /// <summary>
        /// Drives the speed dial each frame, decaying the angle by 10 degrees a second within [-60,
        /// 105]. For example, starting from -60, three bites a second give a net +8 per second and
        /// reach 25 after about 10.6 seconds.
        /// </summary>
        void CheckClickSpeed()
        {
            m_Angle -= Time.deltaTime * 10;
            m_Angle = m_Angle < m_MinAngle ? m_MinAngle : m_Angle;
            m_Angle = m_Angle > m_MaxAngle ? m_MaxAngle : m_Angle;
            m_Pointer.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0f, 0f, m_Angle));

            // Below 25 degrees the countdown runs, and after 5 seconds goFaster shows with a
            // looping alarm. The countdown resets at each show and whenever the angle reaches 25
            // or passes 80.
            if (m_Angle < 25 && !m_isEatFinish)
            {
                m_alarmCountdown -= Time.deltaTime;
                if (m_alarmCountdown < 0 && !m_GoFaster1.activeSelf )
                {
                    m_alarmCountdown = m_Interval;

                    m_GoFaster1.SetActive(true);
                    AudioManager.Instance.PlayMusic(SoundConfig.Sound_Digital_alarm_clock_warning, 1f, true, false);
                    // DOFade with SetLoops(-1) repeats forever, so it is started only on the first
                    // show.
                    if (!m_isFirstGoFaster)
                    {
                        m_GoFaster1.GetComponent<Image>().DOFade(0, 0.3f).SetLoops(-1, LoopType.Restart);
                        m_isFirstGoFaster = true;

                    }

                    
                }
            }
            //闪烁星星
            if (m_Angle >= 25 && !ShiningStar.activeSelf)
            {
                // At 25 degrees or more the star turns on once per crossing: goFaster and its
                // alarm are cleared, and the bells loop.
                Debug.Log("Test_____________________");
                m_alarmCountdown = m_Interval;
                if(m_GoFaster1.activeSelf){
                    m_GoFaster1.SetActive(false);
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_Digital_alarm_clock_warning);
                }
                ShiningStar.SetActive(true);
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_Bells_Shake, 1f, true, false);
                // The same one-time start applies to the endless half-fade on every star sprite.
                if (!m_isFirstShining ){
                    SpriteRenderer[] spriteRenderers = ShiningStar.GetComponentsInChildren<SpriteRenderer>();
                    foreach (SpriteRenderer spriteRenderer in spriteRenderers)
                    {
                        spriteRenderer.DOFade(0.5f, 1).SetLoops(-1, LoopType.Restart);
                        m_isFirstShining = true;
                    }
                } 
            }
            // Counts up every frame, including while the rainbow is shown.
            sinceRainbowAudio += Time.deltaTime;
            // Dropping below 25 hides the star and stops the bells; at exactly 25 the star stays.
            if (ShiningStar.activeSelf && m_Angle < 25)
            {
                ShiningStar.SetActive(false);
                AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_Bells_Shake);
            }
            //彩虹
            if (m_Angle > 80 && !Rainbow.activeSelf )
            {
                // Above 80 degrees, rainbow bands 1 to 7 fade in one after another at 0.2 s each,
                // 1.4 s in all.
                m_alarmCountdown = m_Interval;
                if (m_GoFaster1.activeSelf )
                {
                    m_GoFaster1.SetActive(false);
                }
                Rainbow.SetActive(true);
                // The sounds play only if more than 5.5 s have passed since they last played.
                if (sinceRainbowAudio > rainbowAudioTime)
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Magic_swoosh, 1f, 0);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_you_just_trriggered, 1f, 0);
                    sinceRainbowAudio = 0;
                }
                Sequence seqRainbow = DOTween.Sequence();

                seqRainbow.Append(Rainbow.transform.Find("1").GetComponent<SpriteRenderer>().DOFade(1, 0.2f));
                seqRainbow.Append(Rainbow.transform.Find("2").GetComponent<SpriteRenderer>().DOFade(1, 0.2f));
                seqRainbow.Append(Rainbow.transform.Find("3").GetComponent<SpriteRenderer>().DOFade(1, 0.2f));
                seqRainbow.Append(Rainbow.transform.Find("4").GetComponent<SpriteRenderer>().DOFade(1, 0.2f));
                seqRainbow.Append(Rainbow.transform.Find("5").GetComponent<SpriteRenderer>().DOFade(1, 0.2f));
                seqRainbow.Append(Rainbow.transform.Find("6").GetComponent<SpriteRenderer>().DOFade(1, 0.2f));
                seqRainbow.Append(Rainbow.transform.Find("7").GetComponent<SpriteRenderer>().DOFade(1, 0.2f));
            }
            if (Rainbow.activeSelf && m_Angle < 80)
            {
                // Below 80, the bands fade out from 7 to 1 at 0.05 s each, 0.35 s in all, which
                // matches the HideRainbow delay. At exactly 80 neither branch runs.
                Sequence seqRainbow = DOTween.Sequence();

                seqRainbow.Append(Rainbow.transform.Find("7").GetComponent<SpriteRenderer>().DOFade(0, 0.05f));
                seqRainbow.Append(Rainbow.transform.Find("6").GetComponent<SpriteRenderer>().DOFade(0, 0.05f));
                seqRainbow.Append(Rainbow.transform.Find("5").GetComponent<SpriteRenderer>().DOFade(0, 0.05f));
                seqRainbow.Append(Rainbow.transform.Find("4").GetComponent<SpriteRenderer>().DOFade(0, 0.05f));
                seqRainbow.Append(Rainbow.transform.Find("3").GetComponent<SpriteRenderer>().DOFade(0, 0.05f));
                seqRainbow.Append(Rainbow.transform.Find("2").GetComponent<SpriteRenderer>().DOFade(0, 0.05f));
                seqRainbow.Append(Rainbow.transform.Find("1").GetComponent<SpriteRenderer>().DOFade(0, 0.05f));

                Invoke("HideRainbow", 0.35f);
            }

            // After eating finishes, goFaster is kept hidden every frame.
            if (m_isEatFinish)
            {
                m_GoFaster1.SetActive(false);
            }
        }

        private void HideRainbow() {
            Rainbow.SetActive(false);
        }

        /// <summary>
        /// Runs when progress reaches 0.65: it does the base step end, plays a burp sound and shows
        /// the Eat Again button.
        /// </summary>
        protected override void StepEnd()
        {
            base.StepEnd();

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_burp, 1f, 0f);

            showEatAgainButton();
        }

        private void nextButtonClick()
        {
            MySceneManager.Instance.ReplaceScene("0_3_ChooseScene");
        }

        /// <summary>
        /// Counts calls in the inherited m_initCount; every call from the second on starts eating
        /// as if the Eat button was clicked.
        /// </summary>
        public void InitCount()
        {
            m_initCount++;
            Debug.Log("m_initCount==========" + m_initCount);
            if (m_initCount >= 2)
            {
                onEatButtonClick();
            }

        }

        /// <summary>
        /// Takes a pooled or new reward at the pointer and jumps it to a random landing point
        /// (height 5, one jump, 1 s). After 1.5 s it flies to the Box in 0.4 s and goes back to the
        /// pool.
        /// </summary>
        private void JumpEatReward()
        {
            GameObject go = GetRewardFromPool();
            Vector3 landingPos = RandomEatRewardPos();
            go.transform.DOJump(landingPos, 5, 1, 1).OnComplete(() =>
            {
                go.transform.DOMove(Box.transform.position, 0.4f).SetDelay(1.5f).OnComplete(() =>
                {
                    Debug.Log("销毁了～");
                    m_RewardList.Remove(go);
                    m_RewardObjPool.Push(go);
                    go.SetActive(false);
                });
            });
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_pick_up_coins, 1f, 0);
        }

        /// <summary>
        /// Maps NextDouble from [0, 1) linearly onto the landing rectangle and rounds to 5
        /// decimals; e.g. 0.5 gives x = 0 and y = -1.75.
        /// </summary>
        Vector3 RandomEatRewardPos()
        {
            System.Random ran = new System.Random();
            float x = (float)(Math.Round(ran.NextDouble() * (m_MaxX - m_MinX) + m_MinX, 5));
            float y = (float)(Math.Round(ran.NextDouble() * (m_MaxY - m_MinY) + m_MinY, 5));
            return new Vector3(x, y, 0);
        }

        /// <summary>
        /// Creates a new Gem or Gold with equal odds at the pointer, under finalFood's parent and
        /// sorted at 500 on the front layer, and adds it to m_RewardList.
        /// </summary>
        GameObject RandomEatReward() {
            int rewardIndex = UnityEngine.Random.Range(0, 2);
            string path = null;
            switch ((EEatReward)rewardIndex)
            {
                case EEatReward.Gem:
                    path = "Prefab/Gem";
                    break;
                case EEatReward.Gold:
                    path = "Prefab/Gold";
                    break;
            }
            if (path == null)
            {
                Debug.LogError("EatReward Error!!");
                return null;
            }
            GameObject reward = Instantiate(Resources.Load(path)) as GameObject;

            reward.transform.parent = finalFood.transform.parent;
            reward.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            reward.GetComponent<SpriteRenderer>().sortingLayerName = frontsortingLayerName;
            reward.GetComponent<SpriteRenderer>().sortingOrder = 500;

            m_RewardList.Add(reward);
            return reward;

        }

        /// <summary>
        /// Tests by distance from the pointer's world position, not by collider. The distance is
        /// full 3D, so it includes any z difference between the two points.
        /// </summary>
        private bool IsClicked(GameObject _go)
        {
            Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 objPos = _go.transform.position;
            float dist = Vector3.Distance(touchPos, objPos);
            Debug.Log(" 距离是： " + dist);
            if (dist < 10.05f)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Both paths add the reward to m_RewardList exactly once: here after Pop, or inside
        /// RandomEatReward.
        /// </summary>
        private GameObject GetRewardFromPool()
        {
            if (m_RewardObjPool.Count > 0)
            {
                GameObject go = m_RewardObjPool.Pop();
                go.SetActive(true);
                go.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                m_RewardList.Add(go);
                return go;
            }

            return RandomEatReward();
        }
    }
}
