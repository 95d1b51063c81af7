/*
 * Runs the chocolate stage of the marshmallow recipe. The player picks a chocolate from a scroll
 * list, drags the bar onto the pot, taps it four times to break it, then holds the spoon over the
 * pot until a twelve-second progress bar fills. Start wires the spoon drag-end and pot hover
 * callbacks, and OnPotlHover routes the dragged object by name into MoveChocolate or the mixing
 * path. Update drives BlenderProgress every frame, and boolean flags keep the phases in order:
 * pick, jump, crack, mix, finish. On finishing, the chosen chocolate number is written into the
 * Step9 and Step10 siblings and StepEnd is called.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// 界面八
/// </summary>
namespace marshmallow
{
    public class Step8 : StepBase
    {
        public GameObject chocolateScrollView;
        public GameObject spoon;
        public GameObject dish;
        public GameObject pot;
        public GameObject chocolate;

        public GameObject progressSlider;

        /// <summary>
        /// Last chosen chocolate; picking a GameObject with the same name again is ignored.
        /// </summary>
        private GameObject m_preChocolate;

        //记录选中的巧克力
        public int m_selectChocholateNum = 0;

        // 是否可以掰巧克力
        private bool m_isChocolateReady = false;
        //是否掰开巧克力
        private bool m_isCrackChocolate = false;
        //是否掰开巧克力结束
        private bool m_isCrackChocolateFinish = false;

        /// <summary>
        /// Point the bar jumps to before cracking, set in Start as the pot position raised by 2.3
        /// and shifted by -1 on z.
        /// </summary>
        Vector3 m_crackButterPos = Vector3.zero;

        /// <summary>
        /// It also stays set after the fourth crack, so later taps do nothing.
        /// </summary>
        private bool m_isCrack = false; //防止快速点击

        //所使用的巧克力的破碎次数
        private int chocolateCount = 0;

        /// <summary>
        /// True while the spoon is held over the pot; only then does BlenderProgress advance the
        /// timer.
        /// </summary>
        bool m_isOnBlender1Mix = false;
        bool m_isBlender1Finish = false;
        /// <summary>
        /// Fraction of mixing done, from 0 to 1: the timer divided by the total time, clamped at 1.
        /// </summary>
        float m_Blender1Process = 0.0f;
        /// <summary>
        /// Accumulated seconds of mixing. It is not reset when the spoon leaves the pot, so mixing
        /// resumes where it stopped.
        /// </summary>
        float m_Blender1Timer = 0.0f;
        float m_Blender1TotalTime = 12.0f;
        /// <summary>
        /// Star markers under the slider, found by name in Start and hidden until their progress
        /// band is reached.
        /// </summary>
        GameObject m_sliderStar1;
        GameObject m_sliderStar2;
        GameObject m_sliderStar3;

        /// <summary>
        /// Spawned drop-effect containers, removed in Update once all their children are gone.
        /// </summary>
        private List<Transform> dropChocolateContainers = new List<Transform>();
        /// <summary>
        /// Set on the first spoon hover, which only resets and shows the slider.
        /// </summary>
        private bool m_isBlenderTrigger = false;

        /// <summary>
        /// Latest mix layer added to the pot during mixing; its x scale is made positive at finish.
        /// </summary>
        private GameObject m_mixFood;

        public Transform light2;
        public Transform swither;
        private float fickerTimer;
        private float fickerTime = 0.3f;

        /// <summary>
        /// Chocolate, dish and spoon stay hidden until a chocolate is picked. The slider must have
        /// children named Star1, Star2 and Star3 for the lookups below.
        /// </summary>
        private void Start()
        {
            _nextButtonClick += nextButtonClick;
            CookFood();
            chocolate.SetActive(false);
            dish.SetActive(false);
            spoon.SetActive(false);


            if (chocolateScrollView)
            {
                chocolateScrollView.GetComponent<ScrollRectExtends>().Init();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Slide_the_sight);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_then_choose_favorite_chocolate);
            }

            if (spoon && spoon.GetComponent<MySpriteDrag>())
            {
                spoon.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
            }
            if (pot)
            {
                pot.GetComponent<PourLogic>().OnHoverEvent += OnPotlHover;
                m_crackButterPos = pot.transform.position + new Vector3(0, 2.3f, -1);
            }

            if (progressSlider != null && progressSlider.GetComponent<Slider>())
            {
                m_sliderStar1 = progressSlider.transform.Find("Star1").gameObject;
                m_sliderStar2 = progressSlider.transform.Find("Star2").gameObject;
                m_sliderStar3 = progressSlider.transform.Find("Star3").gameObject;
                m_sliderStar1.SetActive(false);
                m_sliderStar2.SetActive(false);
                m_sliderStar3.SetActive(false);

                progressSlider.GetComponent<Slider>().normalizedValue = 0;
            }
        }

        /// <summary>
        /// Destroys at most one emptied drop container per frame. The container is picked inside
        /// the loop and removed after it, because removing from a list while iterating it with
        /// foreach throws.
        /// </summary>
        private void Update()
        {
            Transform emptyContainer = null;
            foreach (var item in dropChocolateContainers)
            {
                if (item.childCount == 0)
                {
                    emptyContainer = item;
                    break;
                }
            }
            if (emptyContainer != null)
            {
                dropChocolateContainers.Remove(emptyContainer);
                GameObject.Destroy(emptyContainer.gameObject);
            }

            BlenderProgress();
        }

        /// <summary>
        /// 点击选择的巧克力
        /// </summary>
        public void SelectChocolate(GameObject go)
        {
            // Re-tapping the current choice does nothing. The comparison is by object name, which
            // also serves as the chocolate number.
            if (m_preChocolate != null)
            {
                if (m_preChocolate.name == go.name)
                {
                    return;
                }
            }

            // If the scroll view has a RewardManager and its Requeset call returns true, the pick
            // stops here and nothing is selected.
            RewardManager r = chocolateScrollView.GetComponent<RewardManager>();
            if (r != null)
            {
                bool isReqeusted = r.Requeset(go, 0);
                Debug.Log("======request===" + isReqeusted);
                if(isReqeusted)
                {
                    return;
                }
            }

            AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound());
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_2());

            m_preChocolate = go;
            // The tapped object's name must be an integer string, or int.Parse throws. For
            // example, a name of 3 makes the bar load chocolate3_chunk1.png as the whole bar.
            m_selectChocholateNum = int.Parse(go.name);
            chocolateScrollView.GetComponent<ScrollRectExtends>().DisappearFunc();
            chocolate.GetComponent<DynamicAsset>().url = "4MarshmallowWands/8/cut/chocolate" + m_selectChocholateNum + "_chunk1.png";
            chocolate.SetActive(true);
            dish.SetActive(true);
            //预先显示全部巧克力块 ==》 掰开巧克力 ==》 将每次掰开的巧克力块放入到搅拌机中

            Movein(chocolate);
            Movein(dish);
        }

        /// <summary>
        /// 食材拖拽结束
        /// </summary>
        protected override void OnEndDragActionFood(MySpriteDrag spriteDrag)
        {
            base.OnEndDragActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "spoon":
                    m_isOnBlender1Mix = false;
                    spoon.GetComponent<DynamicAsset>().url = "4MarshmallowWands/8/spoon1.png";
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 鼠标拖动食材移上去事件
        /// </summary>
        private void OnPotlHover(GameObject go)
        {
            // Dispatch is by the dragged object's name, so the objects must keep the names
            // chocolate and spoon.
            switch (go.name)
            {
                case "chocolate":
                    MoveChocolate();
                    // The dish leaves as the bar jumps to the pot; this runs on every chocolate
                    // hover, while MoveChocolate itself acts once.
                    Moveout(dish, 0.8f, false, -10f);
                    break;
                case "spoon":
                    // Marking the spoon as over the pot is what lets BlenderProgress advance;
                    // OnEndDragActionFood clears the mark when the drag ends.
                    m_isOnBlender1Mix = true;
                    spoon.GetComponent<DynamicAsset>().url = "4MarshmallowWands/8/spoon0.png";
                    Blender1Mix();
                    GuideManager.Instance.RemoveGuide("finger_move", -1);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 巧克力移动到搅拌机上
        /// </summary>
        private void MoveChocolate()
        {
            // Acts only on the first chocolate hover.
            if (m_isChocolateReady) return;
            m_isChocolateReady = true;
            if (chocolate && chocolate.GetComponent<MySpriteDrag>())
            {
                // Dragging is switched off and running tweens are killed so the jump tween has
                // sole control of the transform. Cracking is enabled only once the 0.5 s jump
                // lands.
                chocolate.GetComponent<MySpriteDrag>().releaseAutoBack = false;
                chocolate.transform.DOKill(false);
                chocolate.GetComponent<MySpriteDrag>().SetDefaultRotation();
                chocolate.GetComponent<MySpriteDrag>().SetDefaultScale();
                chocolate.GetComponent<MySpriteDrag>().enabled = false;
                Sequence s1 = DOTween.Sequence();
                s1.Append(chocolate.transform.DOJump(m_crackButterPos, 1, 1, 0.5f));
                s1.AppendCallback(() =>
                {
                    m_isCrackChocolate = true;
                    GuideManager.Instance.ShowGuideTouch(chocolate.transform.position);
                });
            }
        }

        /// <summary>
        /// 掰巧克力
        /// </summary>
        public void CrackChocolate()
        {
            // Both guards must pass. m_isCrackChocolate opens after the jump lands, and m_isCrack
            // blocks taps until the previous crack's one-second sequence ends.
            if (!m_isCrackChocolate) return;
            if (m_isCrack) return;
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_sweet);
            // The touch hint stays for the first tap and is cleared from the second tap on.
            if (chocolateCount >= 1)
            {
                GuideManager.Instance.RemoveGuideTouch();
            }

            dropChocolate();

            m_isCrackChocolate = true;
            m_isCrack = true;
            chocolateCount++;
            Debug.Log("chocolateCount         " + chocolateCount);
            Sequence s1 = DOTween.Sequence();
            // After the increment, tap n shows bar image chunk(n+1) and adds mix layer n. For
            // example, the first tap shows chunk2 and adds mix _1, and the fourth shows chunk5 and
            // adds _4.
            string chunkPath = "4MarshmallowWands/8/cut/chocolate" + m_selectChocholateNum + "_chunk" + (chocolateCount + 1) + ".png";
            string mixPath = "4MarshmallowWands/8/mix/chocolate" + m_selectChocholateNum + "_" + chocolateCount + ".png";
            s1.AppendCallback(() =>
            {
                chocolate.GetComponent<DynamicAsset>().url = chunkPath;
                pot.GetComponent<Container>().AddFood(mixPath, null, true, false, 0.5f);
                if (chocolateCount == 4)
                {
                    Transform potTransform = transform.parent.Find("Step8").Find("Pot");
                }
            });
            // The one-second wait keeps the crack locked while the new layer settles.
            s1.AppendInterval(1);
            s1.AppendCallback(() =>
            {
                // At four cracks, the pot keeps all but its last layer, the bar is destroyed, the
                // dish leaves and the spoon slides in. Before four, m_isCrack is released for the
                // next tap.
                if (chocolateCount >= 4)
                {
                    pot.GetComponent<Container>().PourFoodExceptLastLayer();
                    chocolate.SetActive(false);
                    Destroy(chocolate);
                    if (dish)
                    {
                        Moveout(dish, 0.8f, true, -10f);
                    }

                    m_isCrackChocolateFinish = true;
                    if (m_isCrackChocolateFinish)
                    {
                        spoon.SetActive(true);
                        Movein(spoon);
                        // Set as the move-in end callback, so the spoon-to-pot hint appears once
                        // the spoon arrives.
                        _moveinEndAction = () =>
                        {
                            GuideManager.Instance.ShowGuideMove(spoon.transform.position, pot.transform.position);
                        };
                    }
                }
                else
                {
                    m_isCrack = false;
                }
            });
        }

        //掉落巧克力块
        private void dropChocolate()
        {
            // Each crack spawns a fresh container of falling pieces from the Resources prefab,
            // placed under this step's parent at this step's local position.
            string chunkPath = "4MarshmallowWands/8/cut/chocolate" + m_selectChocholateNum + "_chunk.png";
            Transform containerPrefab = Resources.Load<Transform>("Prefab/DropChocolateContainer");
            Transform container = Instantiate(containerPrefab);
            container.parent = transform.parent;
            container.localPosition = transform.localPosition;
            dropChocolateContainers.Add(container);
            for (int i = 0; i < container.childCount; i++)
            {
                Transform tSpriteTran = container.GetChild(i);
                // Each piece is drawn on the front sorting layer and gets the chunk image loaded
                // by coroutine from StreamingAssets, so it shows once loading finishes.
                tSpriteTran.GetComponent<SpriteRenderer>().sortingLayerName = frontsortingLayerName;
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, chunkPath, tSpriteTran.gameObject));
            }
        }
        #region 烹饪相关函数

        /// <summary>
        /// 打开搅拌机开关
        /// </summary>
        private void CookFood()
        {
            // Turns the switch to 80 degrees in 0.4 s and pulses the light's alpha toward 1 for 50
            // yoyo loops of 0.5 s, about 25 s of flicker.
            swither.DORotateQuaternion(Quaternion.Euler(0, 0, 80), 0.4f).OnComplete(() =>
            {
                swither.DOKill(false);
            });
            light2.GetComponent<SpriteRenderer>().DOFade(1, 0.5f).SetLoops(50, LoopType.Yoyo);
        }

        /// <summary>
        /// Runs every frame, but advances only while unfinished, while the spoon is over the pot
        /// and when progressSlider has a Slider. The else-if chain tests the highest band first,
        /// and each band has a once-only flag, so at most one mix stage fires per frame. A band
        /// jumped over in a single long frame is not run.
        /// </summary>
        private void BlenderProgress()
        {
            if (m_isBlender1Finish == false)
            {
                if (m_isOnBlender1Mix)
                {
                    m_Blender1Timer += Time.deltaTime;
                    // With the 12 s total, 4.2 s of mixing gives 0.35, 9.6 s gives 0.8, and 15 s
                    // is clamped to 1.
                    m_Blender1Process = m_Blender1Timer / m_Blender1TotalTime >= 1 ? 1.0f : (m_Blender1Timer / m_Blender1TotalTime);
                    if (progressSlider != null && progressSlider.GetComponent<Slider>())
                    {
                        progressSlider.GetComponent<Slider>().normalizedValue = m_Blender1Process;
                        // On finishing, this plays the voice line, stops the mix loop, marks the
                        // menu item, ends the step, and sends the spoon and slider away.
                        if (m_Blender1Process >= 1)
                        {
                            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_it_smells_so_good);
                            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);

                            m_isBlender1Finish = true;
                            if (m_mixFood != null)
                            {
                                // A mirrored mix layer with negative x scale is flipped back so
                                // the final image faces normally.
                                if (m_mixFood.transform.localScale.x < 0)
                                {
                                    m_mixFood.transform.localScale = new Vector3(-m_mixFood.transform.localScale.x, m_mixFood.transform.localScale.y, m_mixFood.transform.localScale.z);
                                }
                            }
                            if (menuLayer)
                            {
                                menuLayer.MakeFinish(MenuLayer.chocolate50g);
                            }
                            StepEnd();
                            Moveout(spoon, 0.8f, false, 10);
                            if (progressSlider)
                            {
                                progressSlider.SetActive(false);
                                Destroy(progressSlider);
                            }

                            // Passes the chosen chocolate number to the Step9 and Step10 siblings,
                            // found by those exact names under the same parent. Step9 reads it in
                            // Start to rebuild the final mix in its pot.
                            transform.parent.Find("Step9").GetComponent<Step9>().m_selectChocholateNum = m_selectChocholateNum;
                            transform.parent.Find("Step10").GetComponent<Step10>().chocolateIndex = m_selectChocholateNum;
                        }
                        else if (m_Blender1Process >= 0.8f && m_Blender1Process < 1.0f && m_isBlenderStep3 == false)
                        {
                            // Band 0.8 to 1 shows the third star with a particle burst and adds
                            // mix image _7, the same image Step9 shows.
                            if(m_sliderStar3 != null)
                            {
                                GameObject gs = GameObject.Instantiate(Resources.Load("Prefab/Start") as GameObject);
                                gs.transform.SetParent(m_sliderStar3.transform);
                                gs.GetComponent<Particle2DSystem>().sortingLayerName = "Pop";
                                gs.GetComponent<Particle2DSystem>().sortingOrder = 100;
                                gs.GetComponent<Particle2DSystem>().Play();
                                gs.GetComponent<Particle2DSystem>().transform.localPosition = new Vector3(0, 0, 0);
                                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
                                m_sliderStar3.SetActive(true);
                            }

                            string url = "4MarshmallowWands/8/mix/chocolate" + m_selectChocholateNum + "_7.png";

                            Vector2 tTargetOffset = new Vector2(0f, 0f);
                            tTargetOffset = tTargetOffset + new Vector2(0.05f, -0.4f);

                            // Each stage calls PourFood on the pot and then adds the next mix
                            // image at offset (0.05, -0.4), keeping a reference in m_mixFood.
                            pot.GetComponent<Container>().PourFood(true, 0.5f, 0, true);
                            m_mixFood = pot.GetComponent<Container>().AddFood(url, null, true, false, 0.1f, tTargetOffset, new Vector3(1, 1, 1));
                            m_mixFood.transform.localPosition = new Vector3(0, 0, 0);
                            m_isBlenderStep3 = true;
                        }
                        else if (m_Blender1Process >= 0.6f && m_Blender1Process < 0.8f && m_isBlenderStep2 == false)
                        {
                            // Band 0.6 to 0.8 shows the second star and adds mix image _6.
                            if (m_sliderStar2 != null)
                            {
                                GameObject gs = GameObject.Instantiate(Resources.Load("Prefab/Start") as GameObject);
                                gs.transform.SetParent(m_sliderStar2.transform);
                                gs.GetComponent<Particle2DSystem>().sortingLayerName = "Pop";
                                gs.GetComponent<Particle2DSystem>().sortingOrder = 100;
                                gs.GetComponent<Particle2DSystem>().Play();
                                gs.GetComponent<Particle2DSystem>().transform.localPosition = new Vector3(0, 0, 0);
                                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
                                m_sliderStar2.SetActive(true);
                            }

                            string url = "4MarshmallowWands/8/mix/chocolate" + m_selectChocholateNum + "_6.png";

                            Vector2 tTargetOffset = new Vector2(0f, 0f);
                            tTargetOffset = tTargetOffset + new Vector2(0.05f, -0.4f);

                            pot.GetComponent<Container>().PourFood(true, 0.5f, 0, true);
                            m_mixFood = pot.GetComponent<Container>().AddFood(url, null, true, false, 0.1f, tTargetOffset, new Vector3(1, 1, 1));
                            m_mixFood.transform.localPosition = new Vector3(0, 0, 0);
                            m_isBlenderStep2 = true;
                        }
                        else if (m_Blender1Process >= 0.35f && m_Blender1Process < 0.6f && m_isBlenderStep1 == false)
                        {
                            // Band 0.35 to 0.6 shows the first star and adds mix image _5.
                            if (m_sliderStar1 != null)
                            {
                                m_sliderStar1.SetActive(true);
                                GameObject gs = GameObject.Instantiate(Resources.Load("Prefab/Start") as GameObject);
                                gs.transform.SetParent(m_sliderStar1.transform);
                                gs.GetComponent<Particle2DSystem>().sortingLayerName = "Pop";
                                gs.GetComponent<Particle2DSystem>().sortingOrder = 100;
                                gs.GetComponent<Particle2DSystem>().Play();
                                gs.GetComponent<Particle2DSystem>().transform.localPosition = new Vector3(0, 0, 0);
                                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
                            }

                            string url = "4MarshmallowWands/8/mix/chocolate" + m_selectChocholateNum + "_5.png";

                            Vector2 tTargetOffset = new Vector2(0f, 0f);
                            tTargetOffset = tTargetOffset + new Vector2(0.05f, -0.4f);

                            pot.GetComponent<Container>().PourFood(true, 0.5f, 0, true);
                            m_mixFood = pot.GetComponent<Container>().AddFood(url, null, true, false, 0.1f, tTargetOffset, new Vector3(1, 1, 1));
                            m_mixFood.transform.localPosition = new Vector3(0, 0, 0);
                            m_isBlenderStep1 = true;
                        }
                        else if (m_Blender1Process >= 0 && m_Blender1Process < 0.35f && m_isBlenderStep0 == false)
                        {
                            // Band 0 to 0.35 has no star. Mix image _4 is added as soon as mixing
                            // starts, without the explicit scale the later stages pass.
                            string url = "4MarshmallowWands/8/mix/chocolate" + m_selectChocholateNum + "_4.png";

                            Vector2 tTargetOffset = new Vector2(0f, 0f);
                            tTargetOffset = tTargetOffset + new Vector2(0.05f, -0.4f);

                            pot.GetComponent<Container>().PourFood(true, 0.5f, 0, true);
                            m_mixFood = pot.GetComponent<Container>().AddFood(url, null, true, false, 0.1f, tTargetOffset);
                            m_mixFood.transform.localPosition = new Vector3(0, 0, 0);
                            m_isBlenderStep0 = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Once-only flags for the four mix stages, checked in BlenderProgress.
        /// </summary>
        bool m_isBlenderStep0 = false;
        bool m_isBlenderStep1 = false;
        bool m_isBlenderStep2 = false;
        bool m_isBlenderStep3 = false;

        // 是否开始搅拌
        private void Blender1Mix()
        {
            // Has no effect after the mix has finished.
            if (m_isBlender1Finish) return;
            // The first spoon hover only resets and shows the slider. From the next hover on, the
            // mix sound loop plays while the spoon is over the pot.
            if (m_isBlenderTrigger == false)
            {
                m_isBlenderTrigger = true;
                if (progressSlider != null && progressSlider.GetComponent<Slider>())
                {
                    progressSlider.GetComponent<Slider>().value = 0;
                    progressSlider.SetActive(true);
                }
            }
            else
            {
                if (m_isOnBlender1Mix)
                {
                    AudioManager.Instance.PlayMusic(SoundConfig.Sound_liquid_mix);
                }
            }
        }

        // 调完成，进入界面9
        private void nextButtonClick()
        {
              // Bound to the next button in Start.
              goStep(9);
        }

        #endregion
    }
}
