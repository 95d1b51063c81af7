/*
 * A Unity step in which the player drinks a finished juice cup. Start builds the scene under
 * AllFood: juice layers, four semi-transparent ice pieces and the decorations, all drawn with
 * MaskMaterial. Each frame DrinkJuice checks the pointer. While the cup or straw is held, AllFood
 * slides down, a countdown throws Gem or Gold rewards, and depth thresholds turn on stars and a
 * rainbow. Pressing elsewhere sends nearby rewards to Box. Rewards move between m_RewardList (out
 * on screen) and the m_RewardObjPool stack. Reaching m_drinkOffsetY ends the step, and the
 * eat-again event resets the position and flags so the player can drink again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

namespace module.Lv5
{
    public class Step13 : StepBase
    {
        // 大背景
        public GameObject bg;
        // 所有冰块的父节点
        public GameObject AllFood;
        // 装饰物的父节点
        public GameObject Deco;
        // 杯子
        public GameObject Cup;
        // 遮罩shader
        public Material MaskMaterial;
        // 闪烁物体
        public GameObject ShiningStar;
        // 彩虹物体
        public GameObject Rainbow;
        // 存放彩色石头的盒子
        public GameObject Box;

        /// <summary>
        /// These build asset paths: selectCup 1 gives "Lv5/Lv5_Step1/cup1.png", and selectShape 2
        /// gives "ice2_1" through "ice2_4" for the four ice pieces.
        /// </summary>
        public int selectShape = 2;
        public int selectCup = 1;
        public int selectStraw = 1;

        // 喝果汁的偏移值，速度
        private float m_drinkSpeed = 0.5f;              // 喝果汁速度
        /// <summary>
        /// AllFood's local y is compared against this value. At 0.5 units per second of holding,
        /// finishing takes 7 s. Stars appear at y &lt;= -1.1667 (about 2.33 s) and the rainbow at y
        /// &lt;= -2.331 (about 4.66 s).
        /// </summary>
        private float m_drinkOffsetY = -3.5f;           // 偏移量（y方向）

        public List<JuiceInfo> JuiceInfoList;      // 装载果汁详细信息的链表

        /// <summary>
        /// -1 sets every bit, so the overlap test in DrinkJuice sees all layers unless the
        /// inspector narrows it.
        /// </summary>
        public LayerMask FoodLayerMask = -1;

        /// <summary>
        /// Set true in Start and by eat-again, and cleared at finish. DrinkJuice does nothing while
        /// this is false.
        /// </summary>
        private bool m_isDrink;                    // 记录是否已经喝下果汁
        private bool m_isDrinkFinish;              // 记录果汁是否已经喝完
        /// <summary>
        /// Guards creation of the star fade tweens. Those tweens loop forever, so they must be
        /// created only once even though the stars are hidden and shown again on each drink.
        /// </summary>
        private bool m_isFirstShining;             // 是否第一次播放星星闪烁
        private bool m_isFirstShowRainbow;         // 是否第一次彩虹播放

        /// <summary>
        /// A reward is added here when it is handed out and removed only inside tween OnComplete
        /// callbacks. So the foreach loops over this list never change it while iterating.
        /// </summary>
        private List<GameObject> m_RewardList = new List<GameObject>();            // 奖励物体序列
        private Stack<GameObject> m_RewardObjPool = new Stack<GameObject>();       // 奖励对象缓存池

        /// <summary>
        /// Seconds of holding the cup between reward drops; set back to 3 after each drop.
        /// </summary>
        float rewardCountdown = 3f;

        // 掉落时间的范围
        private double m_MaxTime = 1;
        /// <summary>
        /// Range in seconds for RandomTime.
        /// </summary>
        private double m_MinTime = 0.2;
        // 掉落点位置的范围
        private double m_MaxX = 3.5;
        private double m_MinX = -3.5;
        private double m_MaxY = -1;
        private double m_MinY = -3.5;


        /// <summary>
        /// The values 0 and 1 match UnityEngine.Random.Range(0, 2) in RandomEatReward, whose
        /// integer upper bound is exclusive.
        /// </summary>
        enum EEatReward
        {
            Gem = 0,
            Gold
        }
        void Start()
        {
            if (bg)
            {
                bg.GetComponent<DynamicAsset>().url = "UI/Eat/eat.png";
            }
            Cup.transform.Find("cup").GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step1/cup" + selectCup + ".png";
            Cup.transform.Find("Physic").gameObject.SetActive(false);
            Cup.transform.Find("straw").GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step12/"+ selectStraw + ".png";

            // Each entry becomes a Prefab/juice instance at its stored local position and sorting
            // order. The last entry uses the image path without CupJuice and sits at the local
            // origin. With three entries, the first two show CupJuice/<id>.png at their positions
            // and the third shows Lv5_Step2/<id>.png at zero.
            if (JuiceInfoList != null)
            {
                for (int i = 0; i < JuiceInfoList.Count; i++)
                {
                    var juice = Instantiate(Resources.Load("Prefab/juice")) as GameObject;
                    juice.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step2/CupJuice/"+ JuiceInfoList[i].JuiceId+ ".png";
                    // Assigning transform.parent keeps the world position, so the next line
                    // overwrites it with the stored local position.
                    juice.transform.parent = AllFood.transform;
                    juice.transform.localPosition = JuiceInfoList[i].Postion;
                    juice.GetComponent<SpriteRenderer>().sortingOrder = JuiceInfoList[i].SortingOrder;
                    if (i == JuiceInfoList.Count - 1)
                    {
                        juice.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step2/"+ JuiceInfoList[i].JuiceId+ ".png";
                        juice.transform.localPosition = Vector3.zero;
                    }
                }
            }

            // 創建冰塊
            for (int i = 0; i < 4; i++)
            {
                // Creates four ice pieces, one per image index 1 to 4.
                var food = Instantiate(Resources.Load("Prefab/ice") as GameObject);
                food.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step6/ice" + selectShape + "_" + (i + 1) + ".png";

                food.transform.Find("Triggle").gameObject.SetActive(false);
                food.transform.localPosition = new Vector3(0, 0, 10);
                // The integer Range excludes its max, so x is in tenths: case 0 gives -0.3 to 1.1,
                // case 1 gives -1.2 to 0.2, case 2 gives -0.2 to 1.0, and case 3 gives -1.1 to
                // 0.1. y runs from -0.2 to 0.19, and z is fixed at 10.
                switch (i)
                {
                    case 0:
                        food.transform.localPosition = new Vector3(UnityEngine.Random.Range(-3, 12) / 10f, UnityEngine.Random.Range(-20, 20) / 100f, 10);
                        break;
                    case 1:
                        food.transform.localPosition = new Vector3(UnityEngine.Random.Range(-12, 3) / 10f, UnityEngine.Random.Range(-20, 20) / 100f, 10);
                        break;
                    case 2:
                        food.transform.localPosition = new Vector3(UnityEngine.Random.Range(-2, 11) / 10f, UnityEngine.Random.Range(-20, 20) / 100f, 10);
                        break;
                    case 3:
                        food.transform.localPosition = new Vector3(UnityEngine.Random.Range(-11, 2) / 10f, UnityEngine.Random.Range(-20, 20) / 100f, 10);
                        break;
                }
                // Kinematic bodies are not moved by gravity, so the ice rides along with AllFood
                // as it slides.
                food.transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                // worldPositionStays false keeps the position set above as a local offset inside
                // AllFood.
                food.transform.SetParent(AllFood.transform, false);
                food.GetComponent<SpriteRenderer>().sortingOrder = 50;
                // Keeps the sprite's RGB and only lowers alpha to 0.7.
                food.GetComponent<SpriteRenderer>().color = new Color(food.GetComponent<SpriteRenderer>().color.r,
                    food.GetComponent<SpriteRenderer>().color.g,
                    food.GetComponent<SpriteRenderer>().color.b, 0.7f);
            }

            if (Deco)
            {
                // Deco is first placed on the cup. Each child is then reparented with
                // worldPositionStays true, so the decorations keep their on-cup placement under
                // AllFood.
                Deco.transform.position = Cup.transform.position;

                // Always moves child 0, because each SetParent shrinks childCount until the loop
                // ends.
                while (Deco.transform.childCount > 0)
                {
                    Deco.transform.GetChild(0).SetParent(AllFood.transform, true);
                }
                Deco.SetActive(false);
            }

            // This runs after all reparenting, so juice, ice and decorations all receive
            // MaskMaterial.
            SpriteRenderer[] spriteRenderers = AllFood.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer spriteRenderer in spriteRenderers)
            {
                spriteRenderer.material = MaskMaterial;
            }

            m_isDrink = true;

            showEatButton();
            // Hides the eat button after 3 seconds. Invoke finds the method by its name string.
            Invoke("hideEatButton", 3f);

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_voila_cant_wait_to_try);
            // Hooks the base class's next-button event to the scene change in nextButtonClick.
            _nextButtonClick += nextButtonClick;
        }
        void Update()
        {
            DrinkJuice();
            if (Input.GetMouseButtonUp(0))
            {
                EndDrinkJuice();
            }
        }
        /// <summary>
        /// The listener added here is removed in OnDisable, so each enable adds exactly one
        /// subscription.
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
        /// Moving AllFood back to zero restarts the depth thresholds. Stars and rainbow were hidden
        /// at finish, so their activeSelf checks fire again.
        /// </summary>
        void onEatAgainButtonClick()
        {
            hideEatAgainButton();
            AllFood.transform.localPosition = Vector3.zero;
            m_isDrink = true;
            m_isDrinkFinish = false;
        }
        void DrinkJuice()
        {
            // After finishing, this returns until eat-again clears m_isDrinkFinish.
            if (m_isDrinkFinish) return;
            if (m_isDrink == false) return;
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
            {
                Collider2D[] cols = null;
                bool onCup = false;
                // Only the first overlapping collider is tested. Holding counts as drinking when
                // that collider is the Cup or its "straw" child.
                cols = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);
                if (cols != null && cols.Length > 0)
                {
                    if (cols[0].gameObject == Cup || cols[0].gameObject == Cup.transform.Find("straw").gameObject)
                        onCup = true;
                }
                if (onCup == false)
                {
                    // Only on the press frame: every reward within IsClicked's range flies to Box
                    // in 0.4 s after 0.1 s. The sound plays once even if several rewards are hit.
                    if (Input.GetMouseButtonDown(0))
                    {
                        bool isPlayedMusic = false;
                        Debug.Log("点击到了～");
                        foreach (var reward in m_RewardList)
                        {
                            if (IsClicked(reward))
                            {
                                // 执行销毁(放进缓存池)
                                isPlayedMusic = true;
                                // Kills the reward's running jump or delayed move. Its earlier
                                // OnComplete therefore does not also push it to the pool, and each
                                // reward enters the pool once.
                                reward.transform.DOKill();
                                reward.transform.DOMove(Box.transform.position, 0.4f).SetDelay(0.1f).OnComplete(() => {
                                Debug.Log("销毁了～");
                                m_RewardList.Remove(reward);
                                m_RewardObjPool.Push(reward);
                                reward.SetActive(false);
                                });
                            }
                        }

                        if (isPlayedMusic)
                        {
                            Debug.Log("播放了硬币音效");
                            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_coin_toss_into_piggy_bank);
                        }
                    }
                    // A press or hold off the cup never drinks.
                    return;
                }
                if (AllFood)
                {
                    // Called every frame while the cup is held, with the looping flag set.
                    AudioManager.Instance.PlayMusic(SoundConfig.Sound_drink, 1f, true, false);
                    
                    // rewardCountdown counts down only while the cup or straw is held. It is not reset
                    // by eat-again, so leftover time carries over into the next drink.
                    rewardCountdown -= Time.deltaTime;


                    // At 60 fps, about 180 frames of holding pass before each drop.
                    if(rewardCountdown <= 0)
                    {
                        // 執行掉落
                        JumpEatReward();
                        AudioManager.Instance.PlayMusic(SoundConfig.Sound_monster_eat, 1f, false, false);
                        rewardCountdown = 3;
                    }

                    // Moves down by 0.5 × deltaTime; at 60 fps that is about 0.0083 units per
                    // frame.
                    AllFood.transform.localPosition += Vector3.down * m_drinkSpeed
                             * Time.deltaTime;
                    // The activeSelf check makes the star trigger fire once per drink.
                    if (AllFood.transform.localPosition.y <= m_drinkOffsetY / 3 && ShiningStar.activeSelf == false)
                    {
                        Debug.Log("Test_____________________");
                        ShiningStar.SetActive(true);
                        AudioManager.Instance.PlayMusic(SoundConfig.Sound_Bells_Shake, 1f, true, false);
                        if (m_isFirstShining == false)
                        {
                            foreach (var item in ShiningStar.GetComponentsInChildren<SpriteRenderer>())
                            {
                                // Fades each star sprite to alpha 0.5 over 1 s, then yoyos back,
                                // looping forever.
                                DG.Tweening.ShortcutExtensions43.DOFade(item, 0.5f, 1).SetLoops(-1, LoopType.Yoyo);
                                m_isFirstShining = true;
                            }
                        }
                    }
                    if (AllFood.transform.localPosition.y <= m_drinkOffsetY * 0.666f && Rainbow.activeSelf == false)
                    {
                        Rainbow.SetActive(true);
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Magic_swoosh);
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_you_just_trriggered);
                        // Fades children "1" to "7" to full alpha one after another, 0.2 s each
                        // and 1.4 s in all. Each named child must exist, or Find returns null.
                        Sequence s = DOTween.Sequence();

                        // 彩虹显示效果分7步
                        s.Append(Rainbow.transform.Find("1").GetComponent<SpriteRenderer>().DOFade(1, 0.2f));
                        s.Append(Rainbow.transform.Find("2").GetComponent<SpriteRenderer>().DOFade(1, 0.2f));
                        s.Append(Rainbow.transform.Find("3").GetComponent<SpriteRenderer>().DOFade(1, 0.2f));
                        s.Append(Rainbow.transform.Find("4").GetComponent<SpriteRenderer>().DOFade(1, 0.2f));
                        s.Append(Rainbow.transform.Find("5").GetComponent<SpriteRenderer>().DOFade(1, 0.2f));
                        s.Append(Rainbow.transform.Find("6").GetComponent<SpriteRenderer>().DOFade(1, 0.2f));
                        s.Append(Rainbow.transform.Find("7").GetComponent<SpriteRenderer>().DOFade(1, 0.2f));
                    }

                    // Setting both flags here makes DrinkJuice return early from the next frame
                    // on.
                    if (AllFood.transform.localPosition.y <= m_drinkOffsetY)
                    {
                        m_isDrink = false;
                        m_isDrinkFinish = true;
                        EndDrinkJuice();
                        if (m_isDrinkFinish)
                        {
                            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_coin_toss_into_piggy_bank);
                            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_Bells_Shake);
                            // Sends every outstanding reward to Box after 0.5 s, cancelling its
                            // own pending tweens first.
                            foreach (var reward in m_RewardList)
                            {
                                reward.transform.DOKill();
                                reward.transform.DOMove(Box.transform.position, 0.4f).SetDelay(0.5f).OnComplete(()=> {
                                    Debug.Log("销毁了～");
                                    m_RewardList.Remove(reward);
                                    m_RewardObjPool.Push(reward);
                                    reward.SetActive(false);
                                });
                            }
                            // Fades each rainbow child back to alpha 0, 0.05 s each, so the next
                            // reveal sequence starts from transparent.
                            Sequence s2 = DOTween.Sequence();
                            // 隐藏彩虹
                            s2.Append(Rainbow.transform.Find("1").GetComponent<SpriteRenderer>().DOFade(0, 0.05f));
                            s2.Append(Rainbow.transform.Find("2").GetComponent<SpriteRenderer>().DOFade(0, 0.05f));
                            s2.Append(Rainbow.transform.Find("3").GetComponent<SpriteRenderer>().DOFade(0, 0.05f));
                            s2.Append(Rainbow.transform.Find("4").GetComponent<SpriteRenderer>().DOFade(0, 0.05f));
                            s2.Append(Rainbow.transform.Find("5").GetComponent<SpriteRenderer>().DOFade(0, 0.05f));
                            s2.Append(Rainbow.transform.Find("6").GetComponent<SpriteRenderer>().DOFade(0, 0.05f));
                            s2.Append(Rainbow.transform.Find("7").GetComponent<SpriteRenderer>().DOFade(0, 0.05f));

                            Rainbow.SetActive(false);
                            ShiningStar.SetActive(false);
                            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_drink);
                            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_burp);
                            // Runs base StepEnd, then the burp sound and the eat-again button, in
                            // the override below.
                            StepEnd();
                        }
                    }
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_drink);
            }
        }
        void EndDrinkJuice()
        {

        }
        override protected void StepEnd()
        {
            base.StepEnd();
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_burp);
            showEatAgainButton();
        }
        void nextButtonClick()
        {
            MySceneManager.Instance.ReplaceScene("0_3_ChooseScene", 0f, false);
        }

        /// <summary>
        /// Takes a reward at the cup, jumps it once with power 5 to a random spot over 1 s, waits
        /// 1.5 s, moves it to Box in 0.4 s, and returns it to the pool. A click or the finish path
        /// kills this chain first.
        /// </summary>
        void JumpEatReward()
        {
            var reward = GetRewardFromPool();
            Vector3 randomPos = RandomEatRewardPos();
            reward.transform.DOJump(randomPos, 5, 1, 1, false).OnComplete(() =>
            {
                // 執行销毁(放进缓存池)
                reward.transform.DOMove(Box.transform.position, 0.4f).SetDelay(1.5f).OnComplete(() => {
                    Debug.Log("销毁了～");
                    m_RewardList.Remove(reward);
                    m_RewardObjPool.Push(reward);
                    reward.SetActive(false);
                });
            });
            Debug.Log("随机到了 " + reward.name + "在坐标" + randomPos + "的位置");
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_pick_up_coins);
        }

        // 随机时间
        float RandomTime()
        {
            System.Random rd = new System.Random();
            // NextDouble is in [0, 1), so the result lies in [0.2, 1.0), rounded to 5 decimals.
            return (float)Math.Round(rd.NextDouble() * (m_MaxTime - m_MinTime) + m_MinTime, 5);
        }

        // 随机方块落下的位置
        Vector3 RandomEatRewardPos()
        {
            // x = r × 7 − 3.5, so r = 0.5 gives 0. y = r × 2.5 − 3.5, so r = 0.4 gives −2.5.
            System.Random rd = new System.Random();
            // 随机x轴
            float random_X = (float)Math.Round(rd.NextDouble() * (m_MaxX - m_MinX) + m_MinX, 5);
            // 随机y轴
            float random_Y = (float)Math.Round(rd.NextDouble() * (m_MaxY - m_MinY) + m_MinY, 5);
            return new Vector3(random_X, random_Y, 0f);
        }

        /// <summary>
        /// Used only when the pool is empty. It creates a fresh Gem or Gold at the cup on the front
        /// sorting layer, at order 500, above the ice's 50. It registers the reward in m_RewardList
        /// just as the pool branch does.
        /// </summary>
        GameObject RandomEatReward()
        {
            int randomNum = UnityEngine.Random.Range(0, 2);

            string url = null;
            switch ((EEatReward)randomNum)
            {
                case EEatReward.Gem:
                    url = "Prefab/Gem";
                    break;
                case EEatReward.Gold:
                    url = "Prefab/Gold";
                    break;
            }

            // Reached only if the random value falls outside the two enum cases.
            if (url == null)
            {
                Debug.LogError("EatReward Error!!");
                return null;
            }

            var reward = Instantiate(Resources.Load(url)) as GameObject;
            reward.transform.SetParent(this.transform);
            reward.transform.position = Cup.transform.position;
            reward.GetComponent<SpriteRenderer>().sortingLayerName = frontsortingLayerName;
            reward.GetComponent<SpriteRenderer>().sortingOrder = 500;
            m_RewardList.Add(reward);
            return reward;
        }

        /// <summary>
        /// The distance is full 3D, so any z gap between the pointer's world point and the reward
        /// counts toward the 10.05 limit.
        /// </summary>
        bool IsClicked(GameObject _go)
        {
            Vector3 _mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 _goPos = _go.transform.position;
            float dis = Vector3.Distance(_mousePos, _goPos);
            Debug.Log(" 距离是： " + dis);
            if (dis < 10.05f) return true;

            return false;
        }

        /// <summary>
        /// Reuses a pooled reward by reactivating it at the cup. It is re-added to m_RewardList,
        /// since the callbacks removed it when it was pooled.
        /// </summary>
        GameObject GetRewardFromPool()
        {
            if (m_RewardObjPool.Count > 0)
            { 
                var result = m_RewardObjPool.Pop();
                result.SetActive(true);
                result.transform.position = Cup.transform.position;
                m_RewardList.Add(result);
                return result;
            }
            return this.RandomEatReward();
        }
    }


    /// <summary>
    /// One juice layer: JuiceId picks its image, Postion is its local position under AllFood, and
    /// SortingOrder sets its draw order.
    /// </summary>
    public class JuiceInfo
    {
        public int JuiceId;
        public Vector3 Postion;
        public int SortingOrder;
    }
}
