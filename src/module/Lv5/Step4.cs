/*
 * Runs the Lv5 step where a bowl of fruit and a coconut are each dragged onto a cup and poured in.
 * Start fills the bowl with randomly chosen fruit sprites, slides both tools in and hooks their
 * drag events. It also routes the cup's hover event into OnDragActionTriggerEvent. That handler
 * sets up per-ingredient pour callbacks on the hovered tool's MyPourTool and then starts the pour.
 * The two finish flags are shared, and StepEnd fires only once both the fruit pour and the coconut
 * pour have completed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using spt.scr;

namespace module.Lv5
{
    /// <summary>
    /// 放料
    /// </summary>
    public class Step4 : StepBase
    {
        public GameObject bg;
        public CanvasScaler referenceCanvas;
        public GameObject Coconut;
        public GameObject m_bowl;
        public GameObject m_bowlFruit;
        public GameObject m_cup;
        /// <summary>
        /// Fruit id chosen earlier; it builds the fruit sprite paths, and ids 3 and 6 get more
        /// fruit pieces and a fixed collider radius.
        /// </summary>
        public int selectFruit;//protype选择水果

        private int m_cupIndex;
        private int m_addCount;

        /// <summary>
        /// Set by the coconut's onPourEnd; read by the fruit's onPourFinish so whichever pour
        /// completes second calls StepEnd.
        /// </summary>
        private bool m_isPourCoconutFinish;
        private bool m_isPourFruitFinish;

        /// <summary>
        /// Leaves a fresh copy of this step as a sibling with the same name and unit scale, so
        /// another instance of the step exists after nextButtonClick destroys this one.
        /// </summary>
        private void Awake()
        {
			// The source is deactivated before cloning so the copy is created inactive; Unity does
			// not run Awake on an inactive object, so the copy does not clone itself again until
			// it is activated.
			this.gameObject.SetActive(false);
            GameObject newstep = GameObject.Instantiate(this.gameObject);
            this.gameObject.SetActive(true);
            newstep.transform.parent = this.transform.parent;
            newstep.transform.localScale = Vector3.one;
            newstep.name = this.name;
        }

        // Use this for initialization
        void Start()
        {
            if (bg)
            {
                bg.GetComponent<DynamicAsset>().url = "Lv5/bg/bg1.png";
            }
            ShowIngredients();
            // Both tools slide in over 0.8 s with the same arguments to the base Movein.
            Movein(Coconut,0.8f, 10,Vector3.zero);
            Movein(m_bowl,0.8f, 10,Vector3.zero);

            // Only the step's own nextButtonClick is added, which resets the flags and moves to
            // step 5.
            _nextButtonClick += nextButtonClick;
        }

        // Update is called once per frame
        void Update()
        {

        }

        //展示水果bowl
        private void ShowIngredients()
        {
            m_bowl.SetActive(true);
            Coconut.SetActive(true);	
			
            Container container = m_bowl.GetComponent<Container>();
            // Example: selectFruit 3 gives 20 pieces, while selectFruit 1 gives 12.
            int bowl_fruit_max = 12;
			if (selectFruit == 3 || selectFruit == 6) {
				bowl_fruit_max = 20;
			}
            for (int i = 0; i < bowl_fruit_max; ++i)
            {
				string prefabstr = "Prefab/" + "bowl_fruit";
                GameObject g_fruit = GameObject.Instantiate(Resources.Load (prefabstr)) as GameObject;

                // The integer overload excludes the upper bound, so pngIndex is 1 or 2; for
                // selectFruit 4 and pngIndex 2 the sprite is "Lv5/Lv5_Step3/4_2.png".
                int pngIndex = Random.Range(1, 3);
                g_fruit.GetComponent<DynamicAsset>().url = "Lv5/Lv5_Step3/" + selectFruit + "_" + pngIndex + ".png";
                if(pngIndex == 2)
                {
                    // The second sprite variant moves its trigger circle 0.36 units to the left so
                    // the collider lines up with that sprite.
                    g_fruit.transform.Find("Triggle").GetComponent<CircleCollider2D>().offset = new Vector2(-0.36f,0);
                }

                if ((selectFruit == 3 || selectFruit == 6)) {
                    g_fruit.transform.Find ("Triggle").GetComponent<CircleCollider2D> ().radius = 0.3f;
                }

                // The fruit is parented with worldPositionStays false, so the local position set
                // next is relative to the fruit group.
                g_fruit.transform.SetParent(m_bowlFruit.transform, false);
                g_fruit.transform.localPosition = new Vector3(0, 1.5f, 10);
                g_fruit.GetComponent<SpriteRenderer>().sortingOrder = 5;
            }
            if (m_bowlFruit==null)
            {
                // These checks only write a marker number to the log; execution continues to the
                // reparenting below either way.
                Debug.Log(1);
            }
            if(container==null)
            {
                Debug.Log(2);
            }
            if(container.foodRoot==null)
            {
                Debug.Log(3);
            }
            // Putting the fruit group under the bowl's food root makes the pieces move and tilt
            // with the bowl while it is dragged.
            m_bowlFruit.transform.SetParent(container.foodRoot.transform, false);

            //bowl物理松手回弹调用
            m_bowl.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
            m_bowl.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
            m_bowl.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;

            Coconut.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
            Coconut.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
            Coconut.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;

            // Every object hovered over the cup is sent to OnDragActionTriggerEvent, which reads
            // the object's tag to tell the bowl from the coconut.
            m_cup.GetComponent<PourLogic>().OnHoverEvent += OnDragActionTriggerEvent;
            MyPourTool tilt = m_bowl.GetComponent<MyPourTool>();
            // The bowl's pour tool tilts toward the cup.
            tilt.target = m_cup;


            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
        }

        enum IngredientTag
        {
            eCoconut=0,
            eFruit=1
        }
        //机器倾倒触发倒入食物事件
        public void OnDragActionTriggerEvent(GameObject go)
        {
            MyPourTool tilter = go.GetComponent<MyPourTool>();
            // The integer tag is compared with IngredientTag: 0 is the coconut and 1 is the fruit
            // bowl.
            int ingredientTag = go.gameObject.GetComponent<BaseObject>().tag;
            Debug.Log("============add Ingredient "+ingredientTag);
            // isPouring is static on MyPourTool, so a pour still running on any tool sends the
            // newly hovered tool back to its place.
            if (MyPourTool.isPouring)//倾倒奶瓶时候不能倾倒水果
            {
                go.GetComponent<MySpriteDrag>().BackPosition();
                return;
            }
            Container machineCon = go.GetComponent<Container>();
            if (machineCon != null)
                machineCon.SetSortLayer(itemsortingLayerName);

            if(ingredientTag == (int)IngredientTag.eFruit)
            {
                // Fruit branch: the bowl stops returning on release and stops reacting to drags,
                // so it stays over the cup while it tilts.
                m_bowl.GetComponent<MySpriteDrag>().releaseAutoBack = false;
                m_bowl.GetComponent<MySpriteDrag>().enabled = false;
                tilter.onPouring = delegate
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_fall_down);
                    m_bowl.GetComponent<Container>().SetSortLayer(itemsortingLayerName);
					// The fruit drops to sorting order 2 from the 5 set at creation, which draws
					// it lower while it lands in the cup.
					foreach (Transform item in m_bowlFruit.transform)
					{
						item.GetComponent<SpriteRenderer>().sortingOrder = 2;
					}
                    // The fruit is reparented with worldPositionStays true, so it stays where it
                    // is on screen but now belongs to the cup and no longer follows the bowl.
                    m_bowlFruit.transform.SetParent(m_cup.transform, true);
                };
                tilter.onPourFinish = delegate
                {
                    // Turning off the fruit group's polygon collider stops the fruit in the cup
                    // from taking part in further collisions.
                    m_bowlFruit.GetComponent<PolygonCollider2D>().enabled = false;
					m_isPourFruitFinish = true;
					if(m_isPourCoconutFinish){
						StepEnd ();
					}
                };
            }
            else if(ingredientTag == (int)IngredientTag.eCoconut)
            {
				Coconut.GetComponent<MySpriteDrag>().releaseAutoBack = false;
                // Coconut branch: these locals are captured by the onPouring and onPourFinish
                // closures, which share c_drop and endPos across the two callbacks.
                GameObject c_drop = null;
                Vector3 startPos = new Vector3();
                Vector3 endPos = new Vector3();
                Vector3 dropOffset = new Vector3();
                // Order 200 draws the coconut above the other items while it is carried to the
                // cup.
                Coconut.GetComponent<SpriteRenderer>().sortingOrder = 200;
                if (Coconut.GetComponent<MyPourTool> ())
                {
					
                       Coconut.GetComponent<MyPourTool>().onPouring = delegate
                       {
						   Coconut.GetComponent<SpriteRenderer> ().sortingLayerName = frontsortingLayerName;
                           Coconut.GetComponent<SpriteRenderer>().sortingOrder = -1;

                        Sequence s = DOTween.Sequence();
                        s.AppendCallback(delegate
                        {
                            c_drop = GameObject.Instantiate(Resources.Load("Prefab/coconutdrop")) as GameObject;
                            c_drop.transform.SetParent(Coconut.transform);
                            // The pour stream starts with zero height and is grown by the scale
                            // tween below.
                            c_drop.transform.localScale = new Vector3(1, 0, 1);
                            c_drop.transform.position = Coconut.transform.Find("trigger").transform.position + new Vector3(-1.1f, -0.4f, 0);
							c_drop.GetComponent<SpriteRenderer>().sortingLayerName = frontsortingLayerName;
                            dropOffset = m_cup.transform.position - Coconut.transform.Find("trigger").transform.position;
                            startPos = c_drop.transform.position;
                            // The fall distance is divided by the canvas scale times 100; with a
                            // canvas localScale.y of 0.01 the divisor is 1, so endPos sits 1.15
                            // units below startPos.
                            endPos = startPos + new Vector3(0, -1.15f / (referenceCanvas.transform.localScale.y * 100), 0);
                            Debug.Log("startPos      "+ startPos+"     endPos      " + endPos);
                            AudioManager.Instance.PlayMusic(SoundConfig.Sound_pouring_juice);
                            List<GameObject> leftGos = Coconut.GetComponent<Container>().GetFood();
                            foreach (GameObject item in leftGos)
                            {
                                // The food shown inside the coconut sinks over 2.5 s, so the
                                // coconut appears to empty while it pours.
                                item.transform.DOLocalMoveY(-1.4f / (referenceCanvas.transform.localScale.y * 100), 2.5f);
                            }
                            c_drop.GetComponent<AnimationHelp>().PlayAnimation();
                            Sequence s1 = DOTween.Sequence();
                            s1.Append(c_drop.transform.DOMoveY(endPos.y, 1));
                            // The stream's height scales with the canvas: with a rect height of
                            // 1920, a reference height of 1280 and a scale of 0.01, y becomes 1.4
                            // × 1.5 / 1 = 2.1.
                            s1.Join(c_drop.transform.DOScale(new Vector3(1.2f, 1.4f * (referenceCanvas.GetComponent<RectTransform>().rect.height / referenceCanvas.referenceResolution.y) / (referenceCanvas.transform.localScale.y * 100), 1), 1));
                            s1.AppendCallback(delegate
                            {
                                // After the 1 s stream tween, the coconut fill sprite is added to
                                // the cup at offset (-0.3, -0.85).
                                m_cup.GetComponent<Container>().AddFood("Lv5/Lv5_Step4/coconut.png", null, true, false, 2.5f, new Vector2(-0.3f, -0.85f), Vector3.zero, -1);
                                // The same texture and a zero offset are also appended to the
                                // Blender container found under the child named "Step4" of this
                                // step's parent.
                                Transform targetcon = transform.parent.Find("Step4").Find("Blender");
                                targetcon.GetComponent<Container>().m_foodTextureArr.Add("Lv5/Lv5_Step4/coconut.png");
                                targetcon.GetComponent<Container>().m_foodTexturePos.Add(Vector2.zero);

                            });
                        });
                    };

                       // This callback uses c_drop and endPos, so it depends on onPouring's
                       // sequence callback having already created the stream.
                       Coconut.GetComponent<MyPourTool>().onPourFinish = delegate
                       {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_great, 1.0f, 0.0f);
                        // Detaching the stream from the coconut lets it finish falling in place
                        // while the coconut tilts back.
                        c_drop.transform.SetParent(Coconut.transform.parent);
                        c_drop.GetComponent<AnimationHelp>().StopAnimation(true);
                        AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pouring_juice);
                        Sequence s2 = DOTween.Sequence();
                        // Over 0.5 s the stream moves a further 1.2 scaled units down and shrinks
                        // to zero height, then menuLayer records the coconut as finished if a menu
                        // layer is present.
                        s2.Append(c_drop.transform.DOMove(endPos + new Vector3(0, -1.2f / (referenceCanvas.transform.localScale.y * 100), 0), 0.5f));
                        s2.Join(c_drop.transform.DOScale(new Vector3(1, 0, 1), 0.5f));
                        s2.AppendCallback(delegate
                        {
                            if (menuLayer)
                            {
                                menuLayer.MakeFinish(MenuLayer.coctonut500ml);
                            }
                        });
                    };
					// Sets the coconut flag and calls StepEnd only if the fruit pour has already
					// finished.
					Coconut.GetComponent<MyPourTool> ().onPourEnd = delegate {
						m_isPourCoconutFinish = true;
						if(m_isPourFruitFinish){
							StepEnd ();
						}
					};
				
					// DOKill stops any running tweens on the coconut, such as the slide-in, so
					// they don't fight the pour. Rotation and scale are then reset and dragging is
					// turned off.
					Coconut.transform.DOKill ();
					Coconut.GetComponent<MySpriteDrag>().SetDefaultRotation();
					Coconut.GetComponent<MySpriteDrag>().SetDefaultScale();
					Coconut.GetComponent<MySpriteDrag>().enabled = false;
                }
            }
            // Both branches start the pour through the hovered object's own pour tool; a tag
            // matching neither branch gets no new callbacks before this call.
            tilter.DoPourIngredient();
        }

        /// <summary>
        /// The flags are cleared before this instance is destroyed; the copy made in Awake is a
        /// separate object with its own state.
        /// </summary>
        private void nextButtonClick()
        {
            m_isPourCoconutFinish = false;
            m_isPourFruitFinish = false;
            goStep(5);

            GameObject.Destroy(this.gameObject);
        }       
    }
}
