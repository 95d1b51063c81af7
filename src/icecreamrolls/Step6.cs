/*
 * Runs the decoration step, then the cup choice, then the hand-off to step 7. Start shows the
 * category panel, sets the five roll images from the shared data, and subscribes to the candy,
 * sprinkle and fruit drawers. decClick switches the open category: it enables only that drawer's
 * collider, restores the previous button icon, and slides the new scroll view. StepEnd is called
 * once all three drawers have been clicked. The first next press opens the cup list. A cup click
 * ends the step again, and the second next press moves the container under step 7. The reset
 * message clears all drawings and paint flags.
 */
namespace icecreamrolls
{
    using System.Collections.Generic;
    using UnityEngine;
    using DG.Tweening;

    public class Step6 : StepBase
    {
        public GameObject m_candyScrollView;

        public GameObject m_fruitScrollView;

        public GameObject m_sprinkleScrollView;

        public GameObject m_cupScrollView;

        public GameObject m_candies;
        public GameObject m_fruits;
        public GameObject m_sprinkles;
        /// <summary>
        /// Holds the scroll view that is open now. It stays null until the first category click,
        /// and nextButtonClick and showIcon use it without a null check.
        /// </summary>
        private GameObject m_goWhitchActive;
        /// <summary>
        /// Holds the category button that is pressed now. Its name tells showIcon which icon to
        /// restore.
        /// </summary>
        private GameObject m_goWitchDown;
        public GameObject m_selectDec;

        private GameObject m_pre;

        private bool m_paintCandy = false;
        private bool m_paintSprinkle = false;
        private bool m_paintFruit = false;



        public DrawSprinkle drawSprinkle;

        public DrawCandy drawCandy;

        public DrawItem drawFruit;

        public GameObject m_cupUp;


        public GameObject m_container;
       
        public GameObject m_step7;

        /// <summary>
        /// Counts category clicks for the scroll offset. It starts at 1 and is raised before each
        /// tween.
        /// </summary>
        private int m_count = 1;

        public IceScrollGameData m_iceData;

        public List<GameObject> m_rollList = new List<GameObject>();

        void Start()
        {
            m_selectDec.SetActive(true);
            Movein(m_selectDec, 0.8f, 10f, Vector3.zero);


            for (int i = 0; i < 5; i++)
            {
                m_rollList[i].GetComponent<DynamicAsset>().url = "cream/" + m_iceData.m_iceList[i] + ".png";
            }

            drawSprinkle.OnClick += sprinkleClick;

            drawCandy.OnClick += candyClick;

            drawFruit.OnClick += fruitClick;

            _nextButtonClick += nextButtonClick;

            count = 0;

            showResetButton();
        }

        /// <summary>
        /// Counts next-button presses. 1 means the cup list is showing, and 2 triggers the move to
        /// step 7.
        /// </summary>
        int count = 0;

        /// <summary>
        /// Stays 0 until the first cup click ends the cup phase. It makes that completion run only
        /// once.
        /// </summary>
        int m_Index = 0;

        protected override void OnEnable()
        {
            base.OnEnable();
            // The listener is added on enable and removed on disable, so a hidden step does not
            // react to resets.
            Messenger.AddListener("EVENT_CLICK_RESET_BTN", onResetBtnClick);

        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Messenger.RemoveListener("EVENT_CLICK_RESET_BTN", onResetBtnClick);
        }

        void onResetBtnClick()
        {
            // All three flags go back to false, so every drawer must be used again before StepEnd
            // fires.
            m_paintCandy = false;
            m_paintFruit = false;
            m_paintSprinkle = false;


            drawSprinkle.ClearAll();

            drawCandy.ClearAll();

            drawFruit.ClearAll();

            hideNextButton();

        }
        public void nextButtonClick()
        {

            // m_Index is still 0 at the first press.
            if (m_Index == 0)//第2步，需要隐藏重置按钮
            {
                hideResetButton();
            }

            // The code assumes a category was opened before this press, because m_goWhitchActive
            // and m_goWitchDown are used without a check.
            m_goWhitchActive.SetActive(false);
            showIcon(m_goWitchDown.name);
            m_selectDec.SetActive(false);

            m_cupScrollView.SetActive(true);

            if (menuLayer != null)
            {
                menuLayer.MakeFinish(MenuLayer.decorations50g);
            }
            count++;
            if (count == 2)
            {
                m_cupScrollView.SetActive(false);
                m_step7.SetActive(true);
                // The decorated container is reparented under step 7's "container" child, so the
                // finished cup is carried into the next step.
                m_container.transform.parent = m_step7.transform.Find("container").transform;
                goStep(7);
            }
        }

        private bool m_isPaint = false;

        public void OnCupClick(BaseObject bo)
        {
            m_cupUp.GetComponent<DynamicAsset>().url = "decorations/cup/cup" + bo.tag + ".png";
            m_iceData.m_cupUp = bo.tag;

            // This runs only after the first next press (count 1) and only the first time, so
            // changing the cup again later does not repeat StepEnd.
            if (count == 1 && m_Index == 0)
            {
                m_Index++;
                _nextButtonClick += nextButtonClick;
                StepEnd();
            }
        }

        void candyClick()
        {
            m_paintCandy = true;

            // Each of the three click handlers checks all flags, so the handler for the last
            // drawer used is the one that calls StepEnd.
            if (m_paintCandy && m_paintSprinkle && m_paintFruit)
            {
                StepEnd();
            }

        }
        void sprinkleClick()
        {
            m_paintSprinkle  = true;

            if (m_paintCandy && m_paintSprinkle && m_paintFruit)
            {
                StepEnd();
            }

        }
        void fruitClick()
        {
            m_paintFruit = true;

            if (m_paintCandy && m_paintSprinkle && m_paintFruit)
            {
                StepEnd();
            }

        }

        /// <summary>
        /// Moves the "right" check mark from the previously chosen item to this one.
        /// </summary>
        public void showDeco(GameObject go)//显示对号
        {
            if (m_pre != null)
            {
                m_pre.transform.Find("right").gameObject.SetActive(false);
            }
            go.transform.Find("right").gameObject.SetActive(true);
            m_pre = go;
            m_isPaint = true;
            
        }

        public void decClick(GameObject go)
        {
            // The drawer colliders are switched before the icons and views, so only the chosen
            // category's drawer takes touches.
            OnDecorationCategoryButtonClick(go);
            m_count++;
            switch (go.name)
            {
                case "dec_candy":
                    if (m_goWhitchActive)
                    {
                        showIcon(m_goWitchDown.name);
                    }
                    go.GetComponent<DynamicAsset>().url = "dec/dec_icon_candy_d.png";
                    m_candyScrollView.SetActive(true);
                    // The offset is (-130 * m_count) % 314, and C# keeps the sign of the left
                    // side. With m_count at 2 this gives -260. At 3 it gives -390 % 314 = -76, and
                    // at 4 it gives -206. So the content moves somewhere in the range -314 to 0.
                    m_candyScrollView.transform.Find("viewport/content").transform.DOLocalMoveX(-130f*m_count%314,0.8f).OnComplete(delegate {

						m_candyScrollView.transform.Find("viewport/content").transform.DOKill();
                                });
                    m_goWhitchActive = m_candyScrollView.gameObject;
                    m_goWitchDown = go;
                    break;
                case "dec_fruit":
                    if (m_goWhitchActive)
                    {
                        showIcon(m_goWitchDown.name);
                    }
                    go.GetComponent<DynamicAsset>().url = "dec/dec_icon_fruit_d.png";
                    m_fruitScrollView.SetActive(true);

					m_fruitScrollView.transform.Find("viewport/content").transform.DOLocalMoveX(-130f*m_count%314,0.8f).OnComplete(delegate {
						                            
						m_fruitScrollView.transform.Find("viewport/content").transform.DOKill();
                    });
                    m_goWhitchActive = m_fruitScrollView.gameObject;
                    m_goWitchDown = go;
                    break;
                case "dec_sprinkle":
                    if (m_goWhitchActive)
                    {
                        showIcon(m_goWitchDown.name);
                    }
                    go.GetComponent<DynamicAsset>().url = "dec/dec_icon_sprinkle_d.png";

                    m_sprinkleScrollView.SetActive(true);
					
					m_sprinkleScrollView.transform.Find("viewport/content").transform.DOLocalMoveX(-130f*m_count%314,0.8f).OnComplete(delegate {
						                                            
						m_sprinkleScrollView.transform.Find("viewport/content").transform.DOKill();
                    });
                    m_goWhitchActive = m_sprinkleScrollView.gameObject;
                    m_goWitchDown = go;
                    break;
                // An unknown name still disables all drawer colliders and raises m_count, but it
                // opens no view.
                default:
                    break;
            }
        }

        /// <summary>
        /// Hides the open scroll view and resets the named category's icon to its "_u" image. It
        /// uses the fixed category fields, not the pressed object.
        /// </summary>
        void showIcon(string name)
        {
            switch (name)
            {
                case "dec_candy":
                    m_goWhitchActive.SetActive(false);
                    m_candies.GetComponent<DynamicAsset>().url = "dec/dec_icon_candy_u.png";
                    break;
                case "dec_fruit":
                    m_goWhitchActive.SetActive(false);
                    m_fruits.GetComponent<DynamicAsset>().url = "dec/dec_icon_fruit_u.png";
                    break;
                case "dec_sprinkle":
                    m_goWhitchActive.SetActive(false);
                    m_sprinkles.GetComponent<DynamicAsset>().url = "dec/dec_icon_sprinkle_u.png";
                    break;
                default:
                    break;
            }
        }

        public void OnDecorationCategoryButtonClick(GameObject go)
        {
            // All three colliders are turned off first. An unmatched name therefore leaves every
            // drawer unable to take input.
            drawSprinkle.GetComponent<Collider2D>().enabled = false;
            drawCandy.GetComponent<Collider2D>().enabled = false;
            drawFruit.GetComponent<Collider2D>().enabled = false;

            if (go.name == "dec_candy")
            {
                drawCandy.GetComponent<Collider2D>().enabled = true;
            }
            else if (go.name == "dec_sprinkle")
            {
                drawSprinkle.GetComponent<Collider2D>().enabled = true;

            }
            else if (go.name == "dec_fruit")
            {
                drawFruit.GetComponent<Collider2D>().enabled = true;
            }
        }

        /// <summary>
        /// The item's BaseObject tag chooses which candy the drawer paints next. The fruit and
        /// sprinkle handlers below do the same for their drawers.
        /// </summary>
        public void OnCandyClick(GameObject go)
        {
            drawCandy.candyIndex = go.transform.GetComponent<BaseObject>().tag;

        }
        public void OnDecorationFruitClick(GameObject go)
        {
            drawFruit.displayIndex = go.transform.GetComponent<BaseObject>().tag;
        }

        public void OnSprinkleIconClick(GameObject go)
        {
            drawSprinkle.displayIndex = go.transform.GetComponent<BaseObject>().tag;
        }
    }

}//END NAMESPACE
