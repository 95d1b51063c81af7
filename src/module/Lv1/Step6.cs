/*
 * Runs the coloring step for three bowls of grated cheese. Picking a numbered mold from a
 * scrolling list turns it into a capped color bottle that jumps beside the bowls. Tapping the
 * bottle removes its cap and enables dragging. When the bottle hovers over a bowl, MyPourTool
 * pours it and the bowl's cheese cross-fades to the chosen color. The last color for each bowl is
 * stored locally and copied into the sibling Step66 component, which the next button switches to
 * through goStep(66).
 */
using UnityEngine;
using TextAsset = UnityEngine.TextAsset;
using DG.Tweening;
using UnityEngine.UI;

namespace module.Lv1
{    
    /// <summary>
    /// 着色。
    /// </summary>
    public class Step6 : StepBase
    {
        public int selectMold = 1;
        public GameObject bg;
        public CanvasScaler referenceCanvas;
        public GameObject Bowl;
        public GameObject ColorBottle;
        public GameObject Drop;
        public GameObject ColorScroll;
        private GameObject m_prevMold;
        private GameObject m_currentvMold;
        private bool m_isSelectMold = false;
        private bool m_isNextReady = false;
        private int m_selectColor;
        private bool m_isOnDrag = false;

        //模具相关
        private GameObject m_Bowl1;
        private GameObject m_Bowl2;
        private GameObject m_Bowl3;
        private GameObject m_BowlCheese1;
        private GameObject m_BowlCheese2;
        private GameObject m_BowlCheese3;
        private GameObject m_BowlCheeseFinish1;
        private GameObject m_BowlCheeseFinish2;
        private GameObject m_BowlCheeseFinish3;
        public int BowlColor1;
        public int BowlColor2;
        public int BowlColor3;
        private bool m_isPourCheeseFinish = false;
        private int m_PourCheeseCount = 3;
        private Vector3 m_BottleTopPos = new Vector3(0, 0.85f, 0);
        /// <summary>
        /// Also holds back drag and tweens: SelectMold ignores clicks while this is true, and the
        /// jump sequence's final callback clears it.
        /// </summary>
        private bool m_isBottleJump = false;  //防止跳过程中使用模板
        /// <summary>
        /// Set only by nextButtonClick. Sequence callbacks that are still pending check it so that
        /// drop and cheer sounds stop once the step is left.
        /// </summary>
        private bool isStopSoundEffect = false;

        /// <summary>
        /// Wires up the scene. Every Find below reads .gameObject straight off its result, so the
        /// Bowl1..3 children and their "cheese" and "cheese_finish" children must exist under
        /// exactly these names.
        /// </summary>
        private void Start()
        {
            if (bg)
            {
                bg.GetComponent<DynamicAsset>().url = "bg/bg1.png";
            }
            m_Bowl1 = Bowl.transform.Find("Bowl1").gameObject;
            m_Bowl2 = Bowl.transform.Find("Bowl2").gameObject;
            m_Bowl3 = Bowl.transform.Find("Bowl3").gameObject;

            m_BowlCheese1 = m_Bowl1.transform.Find("cheese").gameObject;
            m_BowlCheese2 = m_Bowl2.transform.Find("cheese").gameObject;
            m_BowlCheese3 = m_Bowl3.transform.Find("cheese").gameObject;

            m_BowlCheeseFinish1 = m_Bowl1.transform.Find("cheese_finish").gameObject;
            m_BowlCheeseFinish2 = m_Bowl2.transform.Find("cheese_finish").gameObject;
            m_BowlCheeseFinish3 = m_Bowl3.transform.Find("cheese_finish").gameObject;
            if (ColorScroll)
            {
                ColorScroll.GetComponent<ScrollRectExtends>().Init();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_slide_sight);
            }
            //默认模板数据
            m_BowlCheese1.GetComponent<DynamicAsset>().url = "Lv1_Step4/chheese" + m_selectColor + ".png";
            m_BowlCheese2.GetComponent<DynamicAsset>().url = "Lv1_Step4/chheese" + m_selectColor + ".png";
            m_BowlCheese3.GetComponent<DynamicAsset>().url = "Lv1_Step4/chheese" + m_selectColor + ".png";

            m_BowlCheeseFinish1.GetComponent<DynamicAsset>().url = "Lv1_Step4/chheese" + m_selectColor + ".png";
            m_BowlCheeseFinish2.GetComponent<DynamicAsset>().url = "Lv1_Step4/chheese" + m_selectColor + ".png";
            m_BowlCheeseFinish3.GetComponent<DynamicAsset>().url = "Lv1_Step4/chheese" + m_selectColor + ".png";

            // The end-drag handler is subscribed here but not overridden in this class, so the
            // base StepBase version handles it.
            if (ColorBottle && ColorBottle.GetComponent<MySpriteDrag>())
            {
                ColorBottle.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                ColorBottle.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                ColorBottle.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
            }
            
            // Each bowl's PourLogic hover event is bound to its own handler. That handler decides
            // which bowl the pour targets and which BowlColor field it writes.
            m_Bowl1.GetComponent<PourLogic>().OnHoverEvent += OnPourColor1;
            m_Bowl2.GetComponent<PourLogic>().OnHoverEvent += OnPourColor2;
            m_Bowl3.GetComponent<PourLogic>().OnHoverEvent += OnPourColor3;
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_dye_the_grated_cheese);

            _nextButtonClick += nextButtonClick;
        }

        /// <summary>
        /// Turns off the color list's scroll view while the bottle is dragged, so the drag gesture
        /// does not also scroll the molds. The flag set here makes SelectMold ignore clicks during
        /// the drag.
        /// </summary>
        protected override void OnBeginDragActionFood(MySpriteDrag spriteDrag)
        {
            base.OnBeginDragActionFood(spriteDrag);
            m_isOnDrag = true;
            ColorScroll.GetComponent<ScrollRectExtends>().enabled = false;
        }

        /// <summary>
        /// Undoes OnBeginDragActionFood once the bottle has tweened back to its rest position. This
        /// re-enables mold selection and list scrolling.
        /// </summary>
        protected override void OnTweenBackActionFood(MySpriteDrag spriteDrag)
        {
            base.OnTweenBackActionFood(spriteDrag);
            m_isOnDrag = false;
            ColorScroll.GetComponent<ScrollRectExtends>().enabled = true;
        }
 

        private void Update()
        {
            CheckMenuLayer();
        }

        /// <summary>
        /// 防止在拖动的时候让模具跑到颜料瓶里
        /// </summary>
        private void ChangePos()
        {
            if (ColorBottle.activeSelf && !m_isOnDrag)
            {
                ColorBottle.transform.position = m_currentvMold.transform.position;
            }
        }

        /// <summary>
        /// Polled every frame from Update. While the menu layer is shown, the bottle's drag is told
        /// to check UGUI, and it is switched back off when the menu hides.
        /// </summary>
        private void CheckMenuLayer()
        {
            if (menuLayer.gameObject.activeSelf)
            {
                ColorBottle.GetComponent<MySpriteDrag>().dragCheckUGUI = true;
            }
            else
            {
                ColorBottle.GetComponent<MySpriteDrag>().dragCheckUGUI = false;
            }
        }

        //选择模型
        public void SelectMold(GameObject go)
        {
            // Clicks are dropped for the mold that is already selected, while the bottle is being
            // dragged, and while the bottle is mid-jump.
            if ((m_prevMold != null && m_prevMold.name == go.name))
            {
                return;
            }
            if (m_isOnDrag)
            {
                return;
            }
            if (m_isBottleJump)
            {
                return;
            }
            Debug.Log("======OnClickCallback");
            RewardManager rewardManager = ColorScroll.GetComponent<RewardManager>();
            if (rewardManager != null)
            {
                // If the reward manager reports true, it has taken over this click. The method
                // returns before any selection state changes.
                bool requestResult = rewardManager.Requeset(go,0,true);
                Debug.Log("======request==="+ requestResult);
                if (requestResult)
                {
                    return;
                }
            }

            // m_isSelectMold is raised and lowered within this one synchronous call, so it only
            // blocks a call made again during the selection.
            if (m_isSelectMold)
            {
                return;
            }
            AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound());
            m_isSelectMold = true;
            m_selectColor = int.Parse(go.name);
            if (m_selectColor > 0 && m_selectColor <= 8)
            {
                // The selected mold is hidden and the bottle appears in its place, capped and not
                // draggable. The player must tap it (TouchBottle) before it can be dragged to a
                // bowl.
                m_isBottleJump = true;
                m_currentvMold = go;
                ColorBottle.GetComponent<MySpriteDrag>().enabled = false; //关闭拖动    
                ColorBottle.transform.Find("top").gameObject.SetActive(true);
                // TouchBottle slides the cap away to local x 2.5, so its local position is reset
                // here to m_BottleTopPos each time a new mold is chosen.
                ColorBottle.transform.Find("top").localPosition = m_BottleTopPos;
                go.SetActive(false);
                ColorBottle.SetActive(true);
                ColorBottle.transform.position = go.transform.position;             
                ColorBottle.GetComponent<SpriteRenderer>().sortingLayerName = frontsortingLayerName;

                ColorBottle.GetComponent<DynamicAsset>().url = "Lv1_Step4/coloring" + m_selectColor + ".png";
                // The bottle is renamed to the color number, which keeps its name in the same
                // numeric form as the molds.
                ColorBottle.name = m_selectColor.ToString();
                Sequence sequence = DOTween.Sequence();
                // Jumps the bottle to a point 3 units right of bowl 2 and 1 unit above bowl 1,
                // using jump power 1, one hop and a duration of 1 second. The callback then shows
                // a touch hint at the landing spot and allows selection again.
                sequence.Append(ColorBottle.transform.DOJump(new Vector3(m_Bowl2.transform.position.x + 3, m_Bowl1.transform.position.y + 1, 0), 1, 1, 1));
                sequence.AppendCallback(()=> {
                    GuideManager.Instance.ShowGuideTouch(ColorBottle.transform.position);
                    m_isBottleJump = false;
                }); 
            }
       
            //防止重复点击
            if (m_prevMold != null)
            {
                // The previously chosen mold was hidden when it became the bottle. Here it is
                // shown again in the list and its "ok" mark is cleared before the new mold takes
                // the mark.
                m_prevMold.SetActive(true);
                m_prevMold.transform.Find("ok").gameObject.SetActive(false);
            }
            m_prevMold = go;
            m_prevMold.transform.Find("ok").gameObject.SetActive(true);
            // m_isNextReady flips only once. The first valid selection marks the menu's coloring
            // item finished and calls StepEnd, and later selections skip this block.
            if (m_isNextReady == false)
            {
                m_isNextReady = true;
                if (menuLayer)
                {
                    menuLayer.MakeFinish(MenuLayer.coloring30);
                }
                StepEnd();               
            }
            m_isSelectMold = false;
        }

        //触摸颜料瓶
        public void TouchBottle()
        {
            Debug.Log("点击到了！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！");
            if (!ColorBottle.transform.Find("top").gameObject.activeSelf)
            {
                return;
            }
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bottle_open);
            GuideManager.Instance.RemoveAllGuides();
            Sequence sequence = DOTween.Sequence();
            sequence.Append(ColorBottle.transform.Find("top").DOLocalMoveX(2.5f, 1.0f));
            sequence.AppendCallback(()=> {
                ColorBottle.transform.Find("top").gameObject.SetActive(false);
                ColorBottle.GetComponent<MySpriteDrag>().enabled = true;
            });
        }

        /// <summary>
        /// Pours the bottle into bowl 1. The bottle is drawn at order 200 while it approaches, and
        /// auto-return on release is turned off so it stays at the bowl for the pour.
        /// </summary>
        private void OnPourColor1(GameObject _go)
        {
            ColorBottle.GetComponent<MySpriteDrag>().releaseAutoBack = false;
            ColorBottle.GetComponent<SpriteRenderer>().sortingOrder = 200;
            ColorBottle.GetComponent<MyPourTool>().target = m_Bowl1;
            ColorBottle.GetComponent<MyPourTool>().onPouring = () =>
            {
                // Once pouring begins, the bottle drops to order 40 on the item layer, and the
                // drop sprite starts from a fixed local offset under the bottle.
                ColorBottle.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                ColorBottle.GetComponent<SpriteRenderer>().sortingOrder = 40;
                Drop.SetActive(true);
                Drop.transform.localPosition = new Vector3(-0.3f, 1f, 0);
                Vector3 dropStartPos = Drop.transform.position;
                Drop.GetComponent<DynamicAsset>().url = "Lv1_Step4/drop" + m_selectColor + ".png";
                // Sets up the cross-fade. The base cheese layer takes the finish layer's current
                // tint at full alpha, and the finish layer is made transparent and switched to the
                // new color image. The new color then fades in over the old one.
                Color finishColor = m_BowlCheeseFinish1.GetComponent<SpriteRenderer>().color;
                m_BowlCheese1.GetComponent<SpriteRenderer>().color = new Color(finishColor.r, finishColor.g, finishColor.b, 1);
                m_BowlCheeseFinish1.GetComponent<SpriteRenderer>().color = new Color(finishColor.r, finishColor.g, finishColor.b, 0);
                m_BowlCheeseFinish1.GetComponent<DynamicAsset>().url = "Lv1_Step4/chheese" + m_selectColor + ".png";
                Sequence sequence = DOTween.Sequence();
                // fallCount is declared outside the loop, so all three OnComplete closures share
                // one counter. That is how the third fall can tell it is the last.
                int fallCount = 0;
                for (int i = 0; i < 3; i++)
                {
                    // Each of the three rounds appends a 1.5-second ease-in fall of the drop to
                    // the bowl's height. The fall is followed by a water-drop sound, so the whole
                    // pour lasts 4.5 seconds.
                    sequence.Append(Drop.transform.DOMoveY(m_Bowl1.transform.position.y, 1.5f).SetEase(Ease.InQuad).OnComplete(() => {
                        // The first two falls reset the drop to its start so it falls again; only
                        // the third hides it and plays the closing cheer, so fallCount must stay
                        // below the loop count by one.
                        if (fallCount < 2)
                        {
                            Drop.transform.position = dropStartPos;
                            fallCount++;
                        }                   
                        else
                        {
                            Drop.SetActive(false);
                            if (!isStopSoundEffect)
                            {
                                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_2());
                            }

                        }                      
                    }));
                    // Join runs both fades alongside the fall. For i = 0, 1, 2 the new color
                    // reaches alpha 0.33, 0.66 and 0.99 while the old layer goes to 0.66, 0.33 and
                    // 0, so the color shifts one third per drop.
                    sequence.Join(m_BowlCheeseFinish1.GetComponent<SpriteRenderer>().DOFade(0.33f * (i+1), 1.5f));
                    sequence.Join(m_BowlCheese1.GetComponent<SpriteRenderer>().DOFade(0.33f * (2-i), 1.5f));
                    sequence.AppendCallback(() => {
                        if (!isStopSoundEffect)
                        {
                            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_water_drop);
                        }
                    });
                }
            };
            // After the pour, the base layer also loads the new color image. The next pour into
            // this bowl then starts from this color. The color is recorded both here and on the
            // sibling Step66, and the bottle is sent back with auto-return enabled again.
            ColorBottle.GetComponent<MyPourTool>().onPourEnd = () =>
            {
                m_BowlCheese1.GetComponent<DynamicAsset>().url = "Lv1_Step4/chheese" + m_selectColor + ".png";
                BowlColor1 = m_selectColor;
                transform.parent.Find("Step66").GetComponent<Step66>().BowlColor1 = m_selectColor;
                ColorBottle.GetComponent<MySpriteDrag>().releaseAutoBack = true;
                ColorBottle.GetComponent<MySpriteDrag>().BackPosition();
            };
            // Kills any running tween on the bottle, such as a return or the jump. Rotation and
            // scale are reset and dragging is disabled, so the player cannot grab the bottle while
            // MyPourTool runs the pour and its callbacks.
            ColorBottle.transform.DOKill();
            ColorBottle.GetComponent<MySpriteDrag>().SetDefaultRotation();
            ColorBottle.GetComponent<MySpriteDrag>().SetDefaultScale();
            ColorBottle.GetComponent<MySpriteDrag>().enabled = false;
            ColorBottle.GetComponent<MyPourTool>().DoPourIngredient();
        }

        /// <summary>
        /// Same pour flow as OnPourColor1, aimed at bowl 2. It fades bowl 2's cheese layers and
        /// writes BowlColor2 here and on Step66.
        /// </summary>
        private void OnPourColor2(GameObject _go)
        {
            ColorBottle.GetComponent<MySpriteDrag>().releaseAutoBack = false;
            ColorBottle.GetComponent<SpriteRenderer>().sortingOrder = 200;
            ColorBottle.GetComponent<MyPourTool>().target = m_Bowl2;
            ColorBottle.GetComponent<MyPourTool>().onPouring = () =>
            {             
                ColorBottle.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                ColorBottle.GetComponent<SpriteRenderer>().sortingOrder = 40;
                Drop.SetActive(true);
                Drop.transform.localPosition = new Vector3(-0.3f, 1f, 0);
                Vector3 dropStartPos = Drop.transform.position;
                Drop.GetComponent<DynamicAsset>().url = "Lv1_Step4/drop" + m_selectColor + ".png";
                Color finishColor = m_BowlCheeseFinish2.GetComponent<SpriteRenderer>().color;
                m_BowlCheese2.GetComponent<SpriteRenderer>().color = new Color(finishColor.r, finishColor.g, finishColor.b, 1);
                m_BowlCheeseFinish2.GetComponent<SpriteRenderer>().color = new Color(finishColor.r, finishColor.g, finishColor.b, 0);
                m_BowlCheeseFinish2.GetComponent<DynamicAsset>().url = "Lv1_Step4/chheese" + m_selectColor + ".png";
                Sequence sequence = DOTween.Sequence();
                // Shared across the three fall callbacks: the first two falls reset the drop to
                // its start, and the third hides it and plays the cheer.
                int fallCount = 0;
                for (int i = 0; i < 3; i++)
                {
                    sequence.Append(Drop.transform.DOMoveY(m_Bowl2.transform.position.y, 1.5f).SetEase(Ease.InQuad).OnComplete(() => {
                        if (fallCount < 2)
                        {
                            Drop.transform.position = dropStartPos;
                            fallCount++;
                        }
                        else
                        {
                            Drop.SetActive(false);
                            if (!isStopSoundEffect)
                            {
                                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_2());
                            }
                        }                                         
                    }));
                    // Cross-fade in thirds: new color 0.33 → 0.66 → 0.99, old color 0.66 → 0.33 →
                    // 0, each running alongside a 1.5-second fall.
                    sequence.Join(m_BowlCheeseFinish2.GetComponent<SpriteRenderer>().DOFade(0.33f * (i+1), 1.5f));
                    sequence.Join(m_BowlCheese2.GetComponent<SpriteRenderer>().DOFade(0.33f * (2-i), 1.5f));
                    sequence.AppendCallback(() => {
                        if (!isStopSoundEffect)
                        {
                            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_water_drop);
                        }
                    });
                }
            };
            // The base layer adopts the new color image so that bowl 2's next pour starts from it.
            // Auto-return is restored and the bottle goes back.
            ColorBottle.GetComponent<MyPourTool>().onPourEnd = () =>
            {
                m_BowlCheese2.GetComponent<DynamicAsset>().url = "Lv1_Step4/chheese" + m_selectColor + ".png";
                BowlColor2 = m_selectColor;
                transform.parent.Find("Step66").GetComponent<Step66>().BowlColor2 = m_selectColor;
                ColorBottle.GetComponent<MySpriteDrag>().releaseAutoBack = true;
                ColorBottle.GetComponent<MySpriteDrag>().BackPosition();
            };
            ColorBottle.transform.DOKill();
            ColorBottle.GetComponent<MySpriteDrag>().SetDefaultRotation();
            ColorBottle.GetComponent<MySpriteDrag>().SetDefaultScale();
            ColorBottle.GetComponent<MySpriteDrag>().enabled = false;
            ColorBottle.GetComponent<MyPourTool>().DoPourIngredient();
        }

        /// <summary>
        /// Same pour flow as OnPourColor1, aimed at bowl 3. The result goes into BowlColor3 and
        /// Step66.BowlColor3.
        /// </summary>
        private void OnPourColor3(GameObject _go)
        {
            ColorBottle.GetComponent<MySpriteDrag>().releaseAutoBack = false;
            ColorBottle.GetComponent<SpriteRenderer>().sortingOrder = 200;
            ColorBottle.GetComponent<MyPourTool>().target = m_Bowl3;
            ColorBottle.GetComponent<MyPourTool>().onPouring = () =>
            {
                ColorBottle.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                ColorBottle.GetComponent<SpriteRenderer>().sortingOrder = 40;
                Drop.SetActive(true);
                Drop.transform.localPosition = new Vector3(-0.3f, 1f, 0);
                Vector3 dropStartPos = Drop.transform.position;
                Drop.GetComponent<DynamicAsset>().url = "Lv1_Step4/drop" + m_selectColor + ".png";
                Color finishColor = m_BowlCheeseFinish3.GetComponent<SpriteRenderer>().color;
                m_BowlCheese3.GetComponent<SpriteRenderer>().color = new Color(finishColor.r, finishColor.g, finishColor.b, 1);
                m_BowlCheeseFinish3.GetComponent<SpriteRenderer>().color = new Color(finishColor.r, finishColor.g, finishColor.b, 0);
                m_BowlCheeseFinish3.GetComponent<DynamicAsset>().url = "Lv1_Step4/chheese" + m_selectColor + ".png";
                Sequence sequence = DOTween.Sequence();
                // One counter for all three fall callbacks, so only the third fall hides the drop
                // and plays the cheer.
                int fallCount = 0;
                for (int i = 0; i < 3; i++)
                {
                    sequence.Append(Drop.transform.DOMoveY(m_Bowl3.transform.position.y, 1.5f).SetEase(Ease.InQuad).OnComplete(() => {
                        if (fallCount < 2)
                        {
                            Drop.transform.position = dropStartPos;
                            fallCount++;
                        }
                        else
                        {
                            Drop.SetActive(false);
                            if (!isStopSoundEffect)
                            {
                                AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_2());
                            }
                        }                       
                    }));
                    // Each round moves the new color up by 0.33 alpha and the old one down by
                    // 0.33, in step with the drop's fall.
                    sequence.Join(m_BowlCheeseFinish3.GetComponent<SpriteRenderer>().DOFade(0.33f * (i+1), 1.5f));
                    sequence.Join(m_BowlCheese3.GetComponent<SpriteRenderer>().DOFade(0.33f * (2-i), 1.5f));
                    sequence.AppendCallback(() => {
                        if (!isStopSoundEffect)
                        {
                            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_water_drop);
                        }
                    });
                }
            };
            // Once the pour is done, the base layer takes the new color image, and the bottle
            // regains auto-return and is sent back to its rest position.
            ColorBottle.GetComponent<MyPourTool>().onPourEnd = () =>
            {
                m_BowlCheese3.GetComponent<DynamicAsset>().url = "Lv1_Step4/chheese" + m_selectColor + ".png";
                BowlColor3 = m_selectColor;
                transform.parent.Find("Step66").GetComponent<Step66>().BowlColor3 = m_selectColor;
                ColorBottle.GetComponent<MySpriteDrag>().releaseAutoBack = true;
                ColorBottle.GetComponent<MySpriteDrag>().BackPosition();
            };
            ColorBottle.transform.DOKill();
            ColorBottle.GetComponent<MySpriteDrag>().SetDefaultRotation();
            ColorBottle.GetComponent<MySpriteDrag>().SetDefaultScale();
            ColorBottle.GetComponent<MySpriteDrag>().enabled = false;
            ColorBottle.GetComponent<MyPourTool>().DoPourIngredient();
        }

        /// <summary>
        /// Registered on _nextButtonClick in Start. It hides the color list, stops the looping
        /// voice and drop sounds, clears hints and mutes pending sequence sounds before switching
        /// to step 66. Step 66 reads the bowl colors written during the pours.
        /// </summary>
        void nextButtonClick()
        {
            if (ColorScroll)
            {
                ColorScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
            }
            AudioManager.Instance.StopSoundEffect(SoundConfig.Sound_water_drop);
            AudioManager.Instance.StopSoundEffect(SoundConfig.Vo_dye_the_grated_cheese);
            GuideManager.Instance.RemoveAllGuides();
            // Must be set before goStep. Drop sequences that are still playing check this flag in
            // their callbacks and stay silent after the step changes.
            isStopSoundEffect = true;
            goStep(66);
        }
    }
}
