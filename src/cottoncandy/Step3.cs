/*
 * Runs the cotton candy decorating step: Start points the food layers at the chosen mold's images,
 * shows the toggle bar and opens the sprinkle scroll. A Switch method swaps which scroll is shown
 * and locks every toggle for a short time through CloseToggle and WaitToggle. A Select method
 * takes the item index from the pressed button's name and arms a create flag. Update then polls
 * for clicks, and a click on food (or on area, for sprinkles) spawns Deco prefabs under deco.
 * Reset clears the decorations, and the next button hides the bar and goes to step 4.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

namespace cottoncandy
{
    /// <summary>
    /// menuLayer, showResetButton, hideResetButton, StepEnd, goStep and _nextButtonClick are not
    /// declared here, so they come from StepBase.
    /// </summary>
    public class Step3 : StepBase
    {
        /// <summary>
        /// Played once for each new stick selection in SelectStick.
        /// </summary>
        public Particle2DSystem m_particle;
        /// <summary>
        /// Seconds that WaitToggle counts before it enables the toggles again; at 60 fps the
        /// toggles stay locked for about 72 frames after each switch.
        /// </summary>
        private float m_ToggleTotalTime = 1.2f;//开关最小切换时间间隔
        /// <summary>
        /// Mold folder index used in the food image paths; for example 2 gives
        /// "2cottoncandy/3/2/1.png". It must be set before Start runs.
        /// </summary>
        public int selectMold = 0;//模具种类

        /// <summary>
        /// Starts true because Start opens the sprinkle scroll, so SwitchSprincle treats that
        /// scroll as already shown.
        /// </summary>
        private bool m_isOnSprincle = true;

        /// <summary>
        /// Each flag is cleared by the first decoration of its kind and set again by reset, so the
        /// first drop after a reset reports to menuLayer again.
        /// </summary>
        private bool m_isFirstCreateSprincle = true;
        private bool m_isFirstCreateCandy = true;
        private bool m_isFirstCreateFruits = true;
        private bool m_isFirstCreateStick = true;

        /// <summary>
        /// Index parsed from the chosen stick button's name; it builds the stick image path and is
        /// passed on to Step4.
        /// </summary>
        public int stickCount = 0;//糖种类

        public GameObject bg;

        /// <summary>
        /// Each scroll is driven through its ScrollRectExtends, and a Select method also asks its
        /// RewardManager if one is attached.
        /// </summary>
        public GameObject sprincleScroll;
        public GameObject candyScroll;
        public GameObject fruitsScroll;
        public GameObject stickScroll;

        /// <summary>
        /// food is the click target for every kind, and its children "1" to "5" form a chain; deco
        /// parents every spawned piece; area is an extra target that only sprinkles accept.
        /// </summary>
        public GameObject food;
        public GameObject deco;
        public GameObject area;

        public GameObject stick;//棒子

        public GameObject toggleGroup;//开关组
        /// <summary>
        /// Every toggle in this list is disabled and enabled together by CloseToggle and
        /// OpenToggle.
        /// </summary>
        public List<Toggle> toggleList;//开关列表

        /// <summary>
        /// The currently highlighted button of each kind. Its name blocks picking the same item
        /// twice, and a non-null value lets a Switch call re-arm creation.
        /// </summary>
        private GameObject m_prevSprincle;//之前创建的装饰物
        private GameObject m_prevCandy;
        private GameObject m_prevFruits;
        private GameObject m_prevStick;

        //每个sprite最后创建的装饰物官网
        private int m_SelectSprincle = -1;
        /// <summary>
        /// Item indexes parsed from button names and concatenated into the image paths; each stays
        /// -1 until its kind is first chosen.
        /// </summary>
        private int m_SelectCandy = -1;
        private int m_SelectFruits = -1;
        private int m_SelectStick = -1;

        private float m_ToggleTimer = 0;

        /// <summary>
        /// True while the toggles are locked and WaitToggle is counting.
        /// </summary>
        private bool m_isOnToggleWait = false;
        private bool m_isOnCandy = false;
        private bool m_isOnFruits = false;
        private bool m_isOnStick = false;
        /// <summary>
        /// Shared by all four Select methods, so StepEnd is called once, by whichever kind is
        /// chosen first.
        /// </summary>
        private bool m_isNextReady = false;

        /// <summary>
        /// Each is set at the start of its Select method's main work and cleared at its end, so it
        /// only blocks a call made while one is still running.
        /// </summary>
        private bool m_isSelectSprincle = false; //是否选过
        private bool m_isSelectCandy = false;
        private bool m_isSelectFruits = false;
        private bool m_isSelectStick = false;

        /// <summary>
        /// Polled by the Create methods in Update. StopCreate clears all of them on every toggle
        /// change, and a selection, or a switch made after an earlier choice, sets one again.
        /// </summary>
        private bool m_isCreateSprincle = false; //是否可以创建装饰物
        private bool m_isCreateCandy = false;
        private bool m_isCreateFruits = false;
        private bool m_isCreateStick = false;

        private bool m_touchGuide = false;

        /// <summary>
        /// Shared across all four selectors, so every second selection plays the praise sound:
        /// candy takes it from 0 to 1, then a fruit selection takes it from 1 back to 0 and plays
        /// the sound.
        /// </summary>
        private int ClickCount = 0;

        /// <summary>
        /// -1 sets every bit, so by default the hit tests consider colliders on all layers.
        /// </summary>
        public LayerMask FoodLayerMask = -1;

        /// <summary>
        /// Time of the last spawn of each kind. They are compared with realtimeSinceStartup, so the
        /// 0.3 s cooldown ignores Time.timeScale.
        /// </summary>
        private float m_CreateSprincleTime;
        private float m_CreateCandyTime;
        private float m_CreateFruitsTime;
        private float m_CreateStickTime;

        /// <summary>
        /// Unity runs Start as a coroutine here, which lets the collider be added after a delay.
        /// </summary>
        IEnumerator Start()
        {
            if (food)
            {
                // Each Find is chained from the previous child; if a name is missing, Find returns
                // null and reading .gameObject throws.
                go1 = food.transform.Find("1").gameObject;
                go2 = go1.transform.Find("2").gameObject;
                go3 = go2.transform.Find("3").gameObject;
                go4 = go3.transform.Find("4").gameObject;
                go5 = go4.transform.Find("5").gameObject;

                // food and its first child both load image 1.png; children 2 to 5 load the
                // matching numbers.
                food.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + selectMold + "/1.png";
                go1.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + selectMold + "/1.png";
                go2.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + selectMold + "/2.png";
                go3.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + selectMold + "/3.png";
                go4.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + selectMold + "/4.png";
                go5.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + selectMold + "/5.png";
            }

            if (stick)
            {
            }

            if (deco)
            {
                // Spawned pieces are positioned in world space, and deco starts at food's
                // position.
                deco.transform.position = food.transform.position;
            }

            if (toggleGroup)
            {
                toggleGroup.SetActive(true);
                // Locks the toggles for m_ToggleTotalTime while the bar appears and clears every
                // create flag, so nothing is created until a selection is made.
                CloseToggle();                
                sprincleScroll.GetComponent<ScrollRectExtends>().Init();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in, 1, 0); // 选择栏进入
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_time_to_decorate, 1, 0);//Vo_time_to_decorate
            }

            showResetButton();
            // Start runs once for each component, so the handler is added only once.
            _nextButtonClick += nextButtonClick;
            yield return new WaitForSeconds(0.5f);
            // Until this is added, the hit tests in the Create methods find no collider of food's
            // own, so clicks on food create nothing during the first half second.
            food.AddComponent<PolygonCollider2D>();
        }

        /// <summary>
        /// Each frame WaitToggle advances the toggle lock, then each Create method returns at once
        /// unless its flag is armed and its cooldown has passed.
        /// </summary>
        void Update()
        {
            WaitToggle();
            CreateCandy();
            CreateFruits();
            CreateSprincle();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Paired with the removal in OnDisable, so only an enabled step reacts to the reset
            // message.
            Messenger.AddListener("EVENT_CLICK_RESET_BTN", onResetButtonClick);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            Messenger.RemoveListener("EVENT_CLICK_RESET_BTN", onResetButtonClick);
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so childCount stays the same during the
        /// loop and every child is visited.
        /// </summary>
        private void onResetButtonClick()
        {
            for (int i = 0; i < deco.transform.childCount; i++)
            {
                Destroy(deco.transform.GetChild(i).gameObject);
            }

            if (menuLayer)
            {
            }

            m_isFirstCreateCandy = true;
            m_isFirstCreateFruits = true;
            m_isFirstCreateSprincle = true;
            m_isFirstCreateStick = true;
        }

        /// <summary>
        /// Sprinkles accept a click on food or on area and spawn seven auto-falling pieces around
        /// the click point.
        /// </summary>
        private void CreateSprincle()
        {
            if (!m_isCreateSprincle)
                return;

            // The cooldown is checked before the input, so a click inside it is dropped rather
            // than queued. With the last spawn at 10.0 s, a click at 10.2 is ignored and one at
            // 10.35 passes.
            if (Time.realtimeSinceStartup - m_CreateSprincleTime < 0.3f)
                return;

            if (Input.GetMouseButtonDown(0))
            {
                GuideManager.Instance.RemoveGuideTouch(-1);

                Collider2D[] results = null;
                bool OpenCreate = false;

                // Only results[0] is examined, so the click is rejected when another collider in
                // the mask comes first at that point.
                results = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition),FoodLayerMask);
                if (results != null && results.Length > 0)
                {
                    if (results[0].gameObject == food || results[0].gameObject == area)
                    {
                        OpenCreate = true;
                    }
                }
                if (!OpenCreate)
                    return;

                if (!m_touchGuide)
                {
                    
                }

                m_CreateSprincleTime = Time.realtimeSinceStartup;

                // With m_SelectSprincle 3 the path is "4MarshmallowWands/9/sprincle/3.png"; all
                // seven pieces share it.
                string url = "4MarshmallowWands/9/sprincle/" + m_SelectSprincle + ".png";
                for (int i = 0; i < 7; i++)
                {
                    GameObject go = Instantiate(Resources.Load("Prefab/Deco")) as GameObject;
                    go.transform.SetParent(deco.transform);
                    go.transform.localScale = Vector3.one;
                    go.GetComponent<DecoTool>().isAutoFall = true;

                    Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // Each offset is drawn from -0.8 to 0.8 on x and y. childCount already
                    // includes the new piece, so with 20 existing children its z is -21/10000 =
                    // -0.0021, and every later piece gets a lower z.
                    go.transform.position = new Vector3(pos.x + UnityEngine.Random.Range(-0.8f, 0.8f), pos.y+ UnityEngine.Random.Range(-0.8f, 0.8f), -deco.transform.childCount / 10000f);
                    go.GetComponent<DynamicAsset>().url = url;
                }
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_sprinkles,1,0);

                // Sprinkles, candy and fruits all report the same decorations50g key the first
                // time any of them is placed.
                if (m_isFirstCreateSprincle)
                {
                    m_isFirstCreateSprincle = false;
                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.decorations50g);
                    }
                }
            }
        }

        /// <summary>
        /// Cached in Start by the chain of Find calls; only used there to set image paths.
        /// </summary>
        private GameObject go1;
        private GameObject go2;
        private GameObject go3;
        private GameObject go4;
        private GameObject go5;

        /// <summary>
        /// Candy only accepts a click on food itself and places a single full-scale piece at the
        /// click point.
        /// </summary>
        private void CreateCandy()
        {
            if (!m_isCreateCandy)
                return;

            if (Time.realtimeSinceStartup -m_CreateCandyTime < 0.3f)
                return;

            if (Input.GetMouseButtonDown(0))
            {
                GuideManager.Instance.RemoveGuideTouch(-1);

                Collider2D[] results = null;
                bool OpenCreate = false;

                results = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition),FoodLayerMask);

                if (results != null && results.Length > 0)
                {
                    if (results[0].gameObject == food)
                    {
                        OpenCreate = true;
                    }
                }

                if (!OpenCreate)
                    return;

                if (!m_touchGuide)
                {
               
                }
                m_CreateCandyTime = Time.realtimeSinceStartup;

                GameObject go = null;

                go = Instantiate(Resources.Load("Prefab/Deco")) as GameObject;
                go.transform.SetParent(deco.transform);
                go.transform.localScale = Vector3.one;

                Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Same depth rule as sprinkles: the z falls by 1/10000 for each child under deco.
                go.transform.position = new Vector3(pos.x, pos.y, -deco.transform.childCount / 10000f);

                string url = "decorations/candy/" + m_SelectCandy + ".png";

                go.GetComponent<DynamicAsset>().url = url;
                
                AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound(), 1, 0);

                if (m_isFirstCreateCandy)
                {
                    m_isFirstCreateCandy = false;
                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.decorations50g);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the candy pattern, with a stick image path and no guide removal; stickCount and
        /// m_SelectStick hold the same index.
        /// </summary>
        private void CreateStick()
        {
            if (!m_isCreateStick)
                return;

            if (Time.realtimeSinceStartup - m_CreateStickTime < 0.3f)
                return;

            if (Input.GetMouseButtonDown(0))
            {
                // 当鼠标左键按下一次时执行一次。
                Collider2D[] results = null;
                bool OpenCreate = false;

                results = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);
                if (results != null && results.Length > 0)
                {
                    if (results[0].gameObject == food)
                    {
                        OpenCreate = true;
                    }
                }

                if (!OpenCreate)
                    return;

                if (!m_touchGuide)
                {
               
                }

                m_CreateStickTime = Time.realtimeSinceStartup;

                GameObject go = null;

                go = Instantiate(Resources.Load("Prefab/Deco")) as GameObject;
                go.transform.SetParent(deco.transform);
                go.transform.localScale = Vector3.one;

                Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                go.transform.position = new Vector3(pos.x, pos.y, -deco.transform.childCount / 10000f);

                string url = "2cottoncandy/dec/stick/stick" + m_SelectStick + ".png";

                go.GetComponent<DynamicAsset>().url = url;

                AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound(), 1, 0);

                if (m_isFirstCreateStick)
                {
                    m_isFirstCreateStick = false;
                    if (menuLayer)
                    {
                    }
                }
            }
        }


        /// <summary>
        /// Follows the candy pattern but scales each fruit piece to 0.6.
        /// </summary>
        private void CreateFruits()
        {
            if (!m_isCreateFruits)
                return;

            if (Time.realtimeSinceStartup -m_CreateFruitsTime < 0.3f)
                return;

            if (Input.GetMouseButtonDown(0))
            {
                //guide
                GuideManager.Instance.RemoveGuideTouch(-1);

                // 当鼠标左键按下一次时执行一次。
                Collider2D[] results = null;
                bool OpenCreate = false;

                results = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);
                if (results != null && results.Length > 0)
                {
                    if (results[0].gameObject == food)
                    {
                        OpenCreate = true;
                    }
                }

                if (!OpenCreate)
                    return;

                if (!m_touchGuide)
                {
               
                }

                m_CreateFruitsTime = Time.realtimeSinceStartup;

                GameObject go = null;

                go = Instantiate(Resources.Load("Prefab/Deco")) as GameObject;
                go.transform.SetParent(deco.transform);
                // Local scale is set after SetParent, so the 0.6 is relative to deco.
                go.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);

                Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                go.transform.position = new Vector3(pos.x, pos.y, -deco.transform.childCount / 10000f);

                string url = "decorations/fruits/" + m_SelectFruits + ".png";

                go.GetComponent<DynamicAsset>().url = url;

                AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound(), 1, 0);

                if (m_isFirstCreateFruits)
                {
                    m_isFirstCreateFruits = false;
                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.decorations50g);
                    }
                }
            }
        }

        /// <summary>
        /// Returns when isOn equals the stored state, so repeated calls with the same value do
        /// nothing. Otherwise it locks the toggles, shows or hides the candy scroll, and re-arms
        /// candy creation if an item was picked earlier.
        /// </summary>
        public void SwitchCandy(Toggle tog)
        {
            if (tog.isOn == m_isOnCandy)
                return;

            m_isOnCandy = tog.isOn;
            CloseToggle();

            if (tog.isOn)
            {
                candyScroll.GetComponent<ScrollRectExtends>().Init();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in, 1, 0);
            }
            else
            {
                candyScroll.GetComponent<ScrollRectExtends>().DisappearFunc(false);
             
            }

            if (m_prevCandy != null)
                m_isCreateCandy = true;
        }

        /// <summary>
        /// Same flow as SwitchCandy for the sprinkle scroll; its stored state starts true.
        /// </summary>
        public void SwitchSprincle(Toggle tog)
        {
            if (tog.isOn == m_isOnSprincle)
                return;

            m_isOnSprincle = tog.isOn;
            CloseToggle();

            if (tog.isOn)
            {
                sprincleScroll.GetComponent<ScrollRectExtends>().Init();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in, 1, 0);
            }
            else
            {
                sprincleScroll.GetComponent<ScrollRectExtends>().DisappearFunc(false);
            }

            if (m_prevSprincle != null)
                m_isCreateSprincle = true;
        }

        /// <summary>
        /// Same flow as SwitchCandy for the stick scroll.
        /// </summary>
        public void SwitchStick(Toggle tog)
        {
            if (tog.isOn == m_isOnStick)
                return;

            m_isOnStick = tog.isOn;
            CloseToggle();

            if (tog.isOn)
            {
                stickScroll.GetComponent<ScrollRectExtends>().Init();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in, 1, 0);
            }
            else
            {
                stickScroll.GetComponent<ScrollRectExtends>().DisappearFunc(false);
            }

            if (m_prevStick != null)
                m_isCreateStick = true;
        }

        /// <summary>
        /// Same flow as SwitchCandy for the fruits scroll.
        /// </summary>
        public void SwitchFruits(Toggle tog)
        {
            if (tog.isOn == m_isOnFruits)
                return;

            m_isOnFruits = tog.isOn;
            CloseToggle();

            if (tog.isOn)
            {
                fruitsScroll.GetComponent<ScrollRectExtends>().Init();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in, 1, 0);
            }
            else
            {
                fruitsScroll.GetComponent<ScrollRectExtends>().DisappearFunc(false);
                
            }

            if (m_prevFruits != null)
                m_isCreateFruits = true;
        }

        /// <summary>
        /// A disabled Toggle component ignores clicks. With an empty list, creation still stops but
        /// no wait begins.
        /// </summary>
        private void CloseToggle()
        {
            StopCreate();

            if (toggleList.Count > 0)
            {
                for (int i = 0; i < toggleList.Count; i++)
                {
                    toggleList[i].enabled = false;
                }
                // The timer is not reset here: it returns to 0 only when WaitToggle finishes, so a
                // second CloseToggle during a lock continues the running count instead of
                // extending it.
                m_isOnToggleWait = true;
            }
        }

        private void OpenToggle()
        {
            if (toggleList.Count > 0)
            {
                for (int i = 0; i < toggleList.Count; i++)
                {
                    toggleList[i].enabled = true;
                }
            }
        }

        /// <summary>
        /// With a deltaTime of 0.5 the timer goes 0, 0.5, 1.0, 1.5; the frame after it reaches 1.5
        /// (at least 1.2) resets it and enables the toggles, so the lock lasts slightly longer than
        /// m_ToggleTotalTime.
        /// </summary>
        private void WaitToggle()
        {
            if (!m_isOnToggleWait)
                return;

            if (m_ToggleTimer >= m_ToggleTotalTime)
            {
                m_isOnToggleWait = false;
                m_ToggleTimer = 0;
                OpenToggle();
            }
            else
            {
                m_ToggleTimer += Time.deltaTime;
            }
        }

        /// <summary>
        /// The button's name must parse as an int, or int.Parse throws. Order: reject the same
        /// item, consult RewardManager, play sounds, move the highlight, arm candy creation, then
        /// call StepEnd on the first selection of any kind.
        /// </summary>
        public void SelectCandy(GameObject go)
        {
            if (m_prevCandy != null && m_prevCandy.name==go.name)
                return;

            Debug.Log("======OnClickCallback");
            RewardManager rm = candyScroll.GetComponent<RewardManager>();
            if (rm != null)
            {
                // If Requeset returns true, the selection stops here: the highlight, index and
                // create flag stay unchanged.
                bool hit = rm.Requeset(go);
                Debug.Log("======request===" + hit);
                if (hit)
                    return;
            }

            if (m_isSelectCandy)
                return;

            GuideManager.Instance.ShowGuideTouch(food.transform.position, true);

            m_isSelectCandy = true;

            m_SelectCandy = int.Parse(go.name);

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button,1,0);

            if (ClickCount >= 1)
            {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3(), 1, 0);
            }
            else
            {
                ++ClickCount;
            }

            // The child named "right" marks the chosen button; it is hidden on the old one before
            // it is shown on the new one.
            if (m_prevCandy != null)
                m_prevCandy.transform.Find("right").gameObject.SetActive(false);
            go.transform.Find("right").gameObject.SetActive(true);
            m_prevCandy = go;

            m_isCreateCandy = true;

            if (!m_touchGuide)
            {
                m_touchGuide = true;
            }

            // The flag is shared with the other Select methods, so StepEnd runs only once for the
            // whole step.
            if (!m_isNextReady)
            {
                m_isNextReady = true;

                StepEnd();

                if (menuLayer)
                {
                }
            }

            m_isSelectCandy = false;
        }

        /// <summary>
        /// Same flow as SelectCandy for fruits.
        /// </summary>
        public void SelectFruits(GameObject go)
        {
            if (m_prevFruits != null && m_prevFruits.name==go.name)
                return;

            Debug.Log("======OnClickCallback");
            RewardManager rm = fruitsScroll.GetComponent<RewardManager>();
            if (rm != null)
            {
                bool hit = rm.Requeset(go);
                Debug.Log("======request===" + hit);
                if (hit)
                    return;
            }

            if (m_isSelectFruits)
                return;

            GuideManager.Instance.ShowGuideTouch(food.transform.position, true);

            m_isSelectFruits = true;

            m_SelectFruits = int.Parse(go.name);

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button,1,0);

            if (ClickCount >= 1)
            {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3(), 1, 0);
            }
            else
            {
                ++ClickCount;
            }

            if (m_prevFruits != null)
                m_prevFruits.transform.Find("right").gameObject.SetActive(false);
            go.transform.Find("right").gameObject.SetActive(true);
            m_prevFruits = go;

            m_isCreateFruits = true;

            if (!m_touchGuide)
            {
                m_touchGuide = true;
            }

            if (!m_isNextReady)
            {
                m_isNextReady = true;

                StepEnd();
            }
            m_isSelectFruits = false;
        }

        /// <summary>
        /// Same flow as SelectCandy for sprinkles.
        /// </summary>
        public void SelectSprincle(GameObject go)
        {
            if (m_prevSprincle != null && m_prevSprincle.name==go.name)
                return;

            Debug.Log("======OnClickCallback");
            RewardManager rm = sprincleScroll.GetComponent<RewardManager>();
            if (rm != null)
            {
                bool hit = rm.Requeset(go);
                Debug.Log("======request===" + hit);
                if (hit)
                    return;
            }

            if (m_isSelectSprincle)
                return;

            GuideManager.Instance.ShowGuideTouch(food.transform.position, true);

            m_isSelectSprincle = true;

            m_SelectSprincle = int.Parse(go.name);

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button,1,0);


            if (ClickCount >= 1)
            {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3(), 1, 0);
            }
            else
            {
                ++ClickCount;
            }

            if (m_prevSprincle != null)
                m_prevSprincle.transform.Find("right").gameObject.SetActive(false);
            go.transform.Find("right").gameObject.SetActive(true);
            m_prevSprincle = go;

            m_isCreateSprincle = true;

            if (!m_touchGuide)
            {
                m_touchGuide = true;
            }

            if (!m_isNextReady)
            {
                m_isNextReady = true;

                StepEnd();
            }

            m_isSelectSprincle = false;
        }

        /// <summary>
        /// Besides the usual selection flow, it reports cottoncandystick, plays the particle and
        /// bling sound, sets the stick image and passes the index to Step4. menuLayer is used here
        /// without a null check.
        /// </summary>
        public void SelectStick(GameObject go)
        {
            if (m_prevStick!=null && m_prevStick.name ==go.name)
            {
                return;
            }

            Debug.Log("======OnClickCallback");
            RewardManager rm = stickScroll.GetComponent<RewardManager>();
            if (rm != null)
            {
                bool hit = rm.Requeset(go);
                Debug.Log("======request===" + hit);
                if (hit)
                    return;
            }

            if (m_isSelectStick)
                return;

            // This runs before the index is parsed, so a button whose name isn't numeric still
            // reports completion and then throws.
            menuLayer.MakeFinish(MenuLayer.cottoncandystick);

            m_isSelectStick = true;

            m_SelectStick = int.Parse(go.name);

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button,1,0);
            m_particle.Play();
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling, 1, 0);//糖棍斧子设定好后的闪光


            if (ClickCount >= 1)
            {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3(), 1, 0);
            }
            else
            {
                ++ClickCount;
            }

            // Parses the same name again, so stickCount always equals m_SelectStick after this
            // line.
            stickCount = int.Parse(go.name);

            if (m_prevStick != null)
                m_prevStick.transform.Find("right").gameObject.SetActive(false);
            go.transform.Find("right").gameObject.SetActive(true);
            m_prevStick = go;

            //添加棍子到3,5 Step4中增加糖棍

            stick.GetComponent<DynamicAsset>().url = "2cottoncandy/dec/stick/stick" + stickCount + ".png";

            // Step4 is looked up by name as a sibling under the same parent; it must exist and
            // carry a Step4 component, or this line throws.
            transform.parent.Find("Step4").GetComponent<Step4>().stickCountIndex = stickCount;

            
            m_isCreateStick = true;

            if (!m_touchGuide)
            {
                m_touchGuide = true;
            }

            if (!m_isNextReady)
            {
                m_isNextReady = true;

                StepEnd();
            }

            m_isSelectStick = false;
        }

        /// <summary>
        /// Called by CloseToggle, so every toggle change and the next button disarm all four kinds.
        /// </summary>
        private void StopCreate()
        {
            m_isCreateCandy = false;
            m_isCreateFruits = false;
            m_isCreateSprincle = false;
            m_isCreateStick = false;
        }

        /// <summary>
        /// Hides the reset button and toggle bar, stops all creation through CloseToggle, and sends
        /// each scroll that is still active away with DisappearFunc(true) before leaving the step.
        /// </summary>
        void nextButtonClick()
        {
            hideResetButton();
            if (toggleGroup)
            {
                toggleGroup.SetActive(false);
                CloseToggle();

                if (sprincleScroll.activeSelf)
                {
                    sprincleScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
                }

                if (candyScroll.activeSelf)
                {
                    candyScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
                }

                if (fruitsScroll.activeSelf)
                {
                    fruitsScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
                }

                if (stickScroll.activeSelf)
                {
                    stickScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
                }
            }
            StartCoroutine(GotoStep());
        }

        /// <summary>
        /// Stops all audio and waits 0.1 s before switching to step 4.
        /// </summary>
        IEnumerator GotoStep()
        {
            AudioManager.Instance.StopAll();
            yield return new WaitForSeconds(0.1f);
            goStep(4);
        }
    }
}
