/*
 * Runs the sprinkle-decorating step for a drink. Start rebuilds the cup from the choices carried
 * in from earlier steps: cup sprite, juice layers and four translucent ice pieces. SelectSprincle
 * runs when a sprinkle button is picked; it records the choice and turns on tap-to-sprinkle. From
 * then on, Update calls CreateSprincle every frame, and each tap on the cup or the area spawns
 * three falling sprinkles under deco. A reset message clears those sprinkles, and the next button
 * slides the selection bar out and moves to step 11.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace module.Lv5
{
    public class Step10 : StepBase
    {
        public GameObject Col;

        public GameObject bg;
        public GameObject sprincleScroll;
        public GameObject Cup;

        public GameObject deco;

        public GameObject area;

        /// <summary>
        /// Picks the ice sprite set; Start loads "ice{selectShape}_1" through "_4".
        /// </summary>
        public int selectShape = 1;

        public int selectCup = 1;

        public List<JuiceInfo> JuiceInfoList;

        /// <summary>
        /// Button of the current sprinkle; its "ok" child is hidden when another is picked, and
        /// picking a button with the same name again is ignored.
        /// </summary>
        private GameObject m_prevSprincle = null;
        /// <summary>
        /// Makes the first accepted selection report the finish, show the reset button and call
        /// StepEnd only once.
        /// </summary>
        private bool m_isNextReady = false;

        /// <summary>
        /// True until the first successful sprinkle tap after Start or a reset, so the fruits1kg
        /// finish is reported once per round.
        /// </summary>
        private bool m_isFirstCreateSprincle = true;

        /// <summary>
        /// Guards SelectSprincle against re-entry while a selection is being applied.
        /// </summary>
        private bool m_isSelectSprincle = false;
        private bool m_isCreateSprincle = false;

        /// <summary>
        /// Stays -1 until a button is picked, then holds the number parsed from the button's name,
        /// which forms the sprinkle sprite path.
        /// </summary>
        private int m_SelectSprincle = -1;

        /// <summary>
        /// Set by the first selection, so the next sprinkle tap removes the touch guide shown by
        /// SelectSprincle.
        /// </summary>
        private bool m_touchGuide = false;

        /// <summary>
        /// Counts accepted selections so that every second one plays a praise voice.
        /// </summary>
        private int ClickCount = 0;

        /// <summary>
        /// Real time of the last sprinkle burst; CreateSprincle ignores taps within 0.3 s of it.
        /// </summary>
        private float m_CreateSprincleTime = 0;
        public int SelectMakerNum = 3;
        /// <summary>
        /// -1 sets every bit, so by default the tap test sees all layers.
        /// </summary>
        public LayerMask FoodLayerMask = -1;
        void Start()
        {
            if (bg)
            {
                bg.GetComponent<DynamicAsset>().url = "Lv5/bg/bg4.png";
            }

            // The cup sprite follows the cup chosen earlier, e.g. selectCup 2 loads
            // "Lv5/Lv5_Step1/cup2.png".
            Cup.transform.Find("cup").GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step1/cup" + selectCup + ".png";

            if (JuiceInfoList != null)
            {
                // Each juice layer goes under the cup's "mask" child at its saved position and
                // sorting order.
                for (int i = 0; i < JuiceInfoList.Count; i++)
                {
                    GameObject juice = Instantiate(Resources.Load("Prefab/juice")) as GameObject;
                    juice.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step2/CupJuice/" + JuiceInfoList[i].JuiceId + ".png";
                    juice.transform.parent = Cup.transform.Find("mask").transform;
                    juice.transform.localPosition = JuiceInfoList[i].Postion;
                    juice.GetComponent<SpriteRenderer>().sortingOrder = JuiceInfoList[i].SortingOrder;
                    // The last layer swaps to the non-"CupJuice" sprite and is centred on the mask
                    // instead of using its saved position.
                    if (i == JuiceInfoList.Count - 1)
                    {
                        juice.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step2/" + JuiceInfoList[i].JuiceId + ".png";
                        juice.transform.localPosition = Vector3.zero;
                    }
                }
            }
            for (int i = 0; i < 4; i++)
            {
                GameObject ice = Instantiate(Resources.Load("Prefab/ice")) as GameObject;
                ice.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step6/ice" + selectShape + "_" + (i + 1) + ".png";
                ice.transform.localPosition = new Vector3(0, 0, 10);
                switch (i)
                {
                    case 0:
                        // Int Random.Range excludes its maximum, so x here is -0.3 to 1.1 and y
                        // -0.20 to 0.19; pieces 0 and 2 lean right, 1 and 3 lean left.
                        ice.transform.localPosition = new Vector3(UnityEngine.Random.Range(-3, 12) / 10f, UnityEngine.Random.Range(-20, 20) / 100f, 10);
                        break;
                    case 1:
                        ice.transform.localPosition = new Vector3(UnityEngine.Random.Range(-12, 3) / 10f, UnityEngine.Random.Range(-20, 20) / 100f, 10);
                        break;
                    case 2:
                        ice.transform.localPosition = new Vector3(UnityEngine.Random.Range(-2, 11) / 10f, UnityEngine.Random.Range(-20, 20) / 100f, 10);
                        break;
                    case 3:
                        ice.transform.localPosition = new Vector3(UnityEngine.Random.Range(-11, 2) / 10f, UnityEngine.Random.Range(-20, 20) / 100f, 10);
                        break;
                }
                // Turning off the "Triggle" child and making the body static keeps these ice
                // pieces still and decorative.
                ice.transform.Find("Triggle").gameObject.SetActive(false);
                ice.transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
                // With worldPositionStays false, the random position set above becomes an offset
                // inside the cup.
                ice.transform.SetParent(Cup.transform, false);
                ice.GetComponent<SpriteRenderer>().sortingOrder = 50;
                // Keeps the sprite's colour and sets alpha to 0.7, so the ice looks translucent.
                ice.GetComponent<SpriteRenderer>().color = new Color(ice.GetComponent<SpriteRenderer>().color.r, ice.GetComponent<SpriteRenderer>().color.g, ice.GetComponent<SpriteRenderer>().color.b, 0.7f);
            }

            if (deco)
            {
                // Sprinkles are parented to deco, so it is placed on the cup before any are
                // spawned.
                deco.transform.position = Cup.transform.position;
            }

            sprincleScroll.GetComponent<ScrollRectExtends>().Init();
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in, 1, 0);

            _nextButtonClick += nextButtonClick;
        }

        void Update()
        {
            // Taps are polled every frame; CreateSprincle does nothing until a sprinkle has been
            // selected.
            CreateSprincle();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Added here and removed in OnDisable, so a reset only clears sprinkles while this
            // step is active.
            Messenger.AddListener("EVENT_CLICK_RESET_BTN", onResetButtonClick);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Messenger.RemoveListener("EVENT_CLICK_RESET_BTN", onResetButtonClick);
        }

        private void onResetButtonClick()
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed during this
            // loop and every child is visited.
            for (int i = 0; i < deco.transform.childCount; i++)
            {
                Destroy(deco.transform.GetChild(i).gameObject);
            }
            if (menuLayer)
            {
                menuLayer.ResetFinish(MenuLayer.fruits1kg);
            }

            // The next sprinkle tap reports the fruits1kg finish again.
            m_isFirstCreateSprincle = true;
        }

        private void CreateSprincle()
        {
            if (!m_isCreateSprincle) return;

            // Uses real time, so the 0.3 s cooldown holds even when the time scale changes.
            if (Time.realtimeSinceStartup - m_CreateSprincleTime < 0.3f) return;

            if (Input.GetMouseButtonDown(0))
            {

                Collider2D[] hits = null;
                bool isRaycastHit = false;
                // Collects every collider on FoodLayerMask under the tap, but only the first one
                // found is checked.
                hits = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);
                if((hits!=null)&&(hits.Length>0))
                {
                    
                    // Taps count only on the cup itself or on the area object; anything else
                    // produces no sprinkles.
                    if(hits[0].gameObject == Cup || hits[0].gameObject == area)
                    {
                        isRaycastHit = true;
                    }
                }
                if (!isRaycastHit) return;

                if (m_touchGuide)
                {
                    GuideManager.Instance.RemoveGuideTouch();
                }

                // The cooldown starts only on a tap that spawns sprinkles; missed taps do not
                // delay the next one.
                m_CreateSprincleTime = Time.realtimeSinceStartup;
                String url = "Lv5/Lv5_Step10/" + m_SelectSprincle + ".png";
                for (int i = 0; i < 3; i++)
                {
                    GameObject sprinkle = null;

                    sprinkle = Instantiate(Resources.Load("Prefab/Deco")) as GameObject;
                    sprinkle.transform.SetParent(deco.transform);
                    sprinkle.transform.localScale = Vector3.one;
                    sprinkle.GetComponent<DecoTool>().isAutoFall = true;

                    var tapPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                    // Each sprinkle lands within 0.8 units of the tap in x and y; z is minus the
                    // child count over 10000, e.g. the 10th child sits at -0.001, slightly closer
                    // to the camera than earlier ones.
                    sprinkle.transform.position = new Vector3(tapPos.x + UnityEngine.Random.Range(-0.8f, 0.8f),
                     tapPos.y + UnityEngine.Random.Range(-0.8f, 0.8f),
                     -deco.transform.childCount / 10000f);
                    sprinkle.GetComponent<DynamicAsset>().url = url;
                    sprinkle.GetComponent<SpriteRenderer>().sortingOrder = 50;
                    sprinkle.transform.localScale = new Vector3(1, 1, 1);
                }
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_sprinkles, 1, 0);

                if (m_isFirstCreateSprincle)
                {
                    m_isFirstCreateSprincle = false;
                    if (menuLayer)
                    {
                        menuLayer.MakeFinish(MenuLayer.fruits1kg);
                    }
                    
                }

            }
        }

        public void SelectSprincle(GameObject go)
        {           
            // Picking the button that is already selected changes nothing.
            if (m_prevSprincle != null && m_prevSprincle.name == go.name)
            {
                return;
            }

            Debug.Log("======OnClickCallback");
            RewardManager rw = sprincleScroll.GetComponent<RewardManager>();
            if (rw != null)
            {
                // When the RewardManager returns true for this button, the selection stops here.
                bool reqes = rw.Requeset(go);
                Debug.Log("======request===" + reqes);
                if (reqes)
                {
                    return;
                }
            }

            if (m_isSelectSprincle) return;

            m_isSelectSprincle = true;
            GuideManager.Instance.ShowGuideTouch(area.transform.position);
            // Button names must be integers; any other name throws here.
            m_SelectSprincle = int.Parse(go.name);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button, 1, 0);
            // ClickCount goes 0→1, then 1 plays the praise voice and goes back to 0.
            if (ClickCount >= 1)
            {
                ClickCount = 0;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3(), 1, 0);
            }
            else
            {
                ClickCount = ClickCount + 1;
            }
            if (m_prevSprincle != null)
            {
                m_prevSprincle.transform.Find("ok").gameObject.SetActive(false);
            }
            
            go.transform.Find("ok").gameObject.SetActive(true);
            
            m_prevSprincle = go;
            // Turns on CreateSprincle.
            m_isCreateSprincle = true;

            if (!m_touchGuide)
            {
                m_touchGuide = true;
            }

            // Only the first accepted selection finishes the step; later ones just change the
            // sprinkle type.
            if (!m_isNextReady)
            {
                if (menuLayer)
                {
                    menuLayer.MakeFinish(MenuLayer.decorations50g);
                }

                m_isNextReady = true;
                showResetButton();
                StepEnd();
            }

            m_isSelectSprincle = false;
        }

        private void StopCreate()
        {
            m_isCreateSprincle = false;
        }

        private void nextButtonClick()
        {
            hideResetButton();
            // The bar is slid out only if it is still showing, before moving to step 11.
            if (sprincleScroll.activeSelf)
            {
                sprincleScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
            }
            goStep(11);
        }
    }
}
