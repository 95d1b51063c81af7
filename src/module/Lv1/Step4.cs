/*
 * Shares grated cheese among three bowls by pouring from a dragged tool held in the blender field.
 * Hovering that tool over a bowl fires the bowl's PourLogic event and the matching PourCheese
 * method, which acts at most once per bowl. Each PourCheese locks the tool, installs onPouring and
 * onPourEnd callbacks on its MyPourTool and hands over to DoPourIngredient: the tool's child
 * sprites empty while that bowl's cheese fades in. A shared counter falls from 3. After the first
 * two pours the tool returns and the source cheese dims; after the third, both tools move out and
 * StepEnd runs.
 */
using UnityEngine;
using DG.Tweening;

namespace module.Lv1
{
    /// <summary>
    /// 25册 第三年级 创意体验-Lv1-第五步
    /// 描述：均分磨碎的奶酪
    /// </summary>
    public class Step4 : StepBase
    {
        public GameObject bg;
        public GameObject bowl1;
        public GameObject bowl2;
        public GameObject bowl3;

        public GameObject cheese;
        /// <summary>
        /// This is the tool the player drags between bowls. Its child sprites fade as it pours.
        /// </summary>
        public GameObject blender;

        /// <summary>
        /// These are each bowl's "cheese" child, faded to full opacity when that bowl is poured.
        /// </summary>
        private GameObject m_bowl_cheese1;
        private GameObject m_bowl_cheese2;
        private GameObject m_bowl_cheese3;
        /// <summary>
        /// This is the "Bowl_cheese" child of the source cheese object. It is dimmed and given a
        /// new image after each pour except the last.
        /// </summary>
        GameObject m_Bowl_Cheese;
        /// <summary>
        /// These per-bowl guards make a repeat hover on a poured bowl do nothing.
        /// </summary>
        private bool m_isPourCheese1;
        private bool m_isPourCheese2;
        private bool m_isPourCheese3;
        /// <summary>
        /// This counts pours left and is shared by all three bowls, so whichever bowl is filled
        /// third ends the step.
        /// </summary>
        private int m_PourCount = 3;
        private bool m_isPourSugarFinish;

		void Start()
        {
           
            if (bg)
            {
                bg.GetComponent<DynamicAsset>().url = "bg/bg2.png";
            }

            // Each bowl needs a "cheese" child and the cheese object a "Bowl_cheese" child;
            // otherwise Find returns null and these lines throw.
            m_bowl_cheese1 = bowl1.transform.Find("cheese").gameObject;
            m_bowl_cheese2 = bowl2.transform.Find("cheese").gameObject;
            m_bowl_cheese3 = bowl3.transform.Find("cheese").gameObject;
            m_Bowl_Cheese = cheese.transform.Find("Bowl_cheese").gameObject;

            if (blender && blender.GetComponent<MySpriteDrag>())
            {
                blender.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                blender.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                blender.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;

                Movein(blender, 0.8f, 10);
            }

            if (cheese)
            {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);

                // The guide hint points from the cheese to the first bowl.
                _moveinEndAction = () => {
                    GuideManager.Instance.ShowGuideMove(cheese.transform.position, bowl1.transform.position);
                };
                Movein(cheese, 0.8f, 10);
            }

            // The bowls can be filled in any order, since each has its own handler and guard.
            bowl1.GetComponent<PourLogic>().OnHoverEvent += PourCheese1;
            bowl2.GetComponent<PourLogic>().OnHoverEvent += PourCheese2;
            bowl3.GetComponent<PourLogic>().OnHoverEvent += PourCheese3;


            // This registers the handler that moves to step 5.
            _nextButtonClick += nextButtonClick;
        }


		void Update()
        {
           
        }

        /// <summary>
        /// Invoke calls this by name 0.5 s after the pour ends, so the name must match the string.
        /// Each bowl plays its own voice line after the pulse.
        /// </summary>
        void ShowEffect1()
        {
            ShowEffect(bowl1);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_nice);
        }

        void ShowEffect2()
        {
            ShowEffect(bowl2);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_good);
        }

        void ShowEffect3()
        {
            ShowEffect(bowl3);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_yummy);
        }

        /// <summary>
        /// This is the second half of the pulse. scaleFrom takes the last scaleTo and scaleTo
        /// becomes 1, so the bowl returns to full size.
        /// </summary>
        void ShowEffect(GameObject _bowl)
        {
         
            _bowl.GetComponent<ScaleEffect>().scaleFrom = _bowl.GetComponent<ScaleEffect>().scaleTo;
            _bowl.GetComponent<ScaleEffect>().scaleTo = 1f;
            _bowl.GetComponent<ScaleEffect>().Show();
        }

        /// <summary>
        /// 倒奶酪
        /// </summary>
        private void PourCheese1(GameObject _go)
        {
            // The guard is set before any other work, so repeat hover events during the pour
            // return at once.
            if (m_isPourCheese1)
                return;

            m_isPourCheese1 = true;

            // The pour target goes on the hovering object's MyPourTool, while the callbacks below
            // go on the blender's.
            _go.GetComponent<MyPourTool>().target = bowl1;


            // releaseAutoBack stays off for the pour and is turned back on only before
            // BackPosition. Sorting order 200, with 201 for the children, raises the tool while it
            // moves into place.
            blender.GetComponent<MySpriteDrag>().releaseAutoBack = false;
            blender.GetComponent<SpriteRenderer>().sortingOrder = 200;
            SpriteRenderer[] srArr = blender.GetComponentsInChildren<SpriteRenderer>();
            foreach (var sr in srArr)
            {
                if (sr.gameObject != blender) sr.sortingOrder = 201;
            }

            // While pouring, the tool moves to the item sorting layer at order 40, with its
            // children at 41, so the children still draw above it.
            blender.GetComponent<MyPourTool>().onPouring = delegate ()
            {
                blender.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                blender.GetComponent<SpriteRenderer>().sortingOrder = 40;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_pour_cereal);

                // srArr is the captured local, so this refreshed array is also what onPourEnd
                // later loops over.
                srArr = blender.GetComponentsInChildren<SpriteRenderer>();
                foreach (var sr in srArr)
                {
                    if (sr.gameObject != blender)
                    { 
                        sr.sortingOrder = 41;

                        // For each child sprite, the sprite fades out over 3 s while this bowl's
                        // cheese fades in over the same 3 s.
                        Sequence sequence = DOTween.Sequence();
                        sequence.Append(sr.DOFade(0, 3));
                        m_bowl_cheese1.GetComponent<SpriteRenderer>().DOFade(1, 3);

                    }
                }
            };

            // This runs when the pour finishes: particles, sound and the bowl pulse, after which
            // the shared count decides whether the step ends.
            blender.GetComponent<MyPourTool>().onPourEnd = delegate ()
            {
                bowl1.GetComponentInChildren<ParticleSystem>().Play();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_loading3);

                bowl1.GetComponent<ScaleEffect>().Show();
                Invoke("ShowEffect1",0.5f);

                // For example, the first pour takes the count from 3 to 2 and the second to 1. The
                // third reaches 0, which moves the blender and cheese out and calls StepEnd.
                m_PourCount--;
                if (m_PourCount <= 0)
                {
                    Moveout(blender, 0.8f, true, 10);

                    Moveout(cheese, 0.8f, true, 10);
                    StepEnd();
                }
                else
                {
                    // The tool goes back to its start position, ready for the next bowl.
                    blender.GetComponent<MySpriteDrag>().releaseAutoBack = true;
                    blender.GetComponent<MySpriteDrag>().BackPosition();

                    foreach (var sr in srArr)
                    {
                        // Each child sprite blinks out in 0.5 s and back in 0.2 s. The source
                        // cheese then fades to (m_PourCount − 1)/2: alpha 0.5 after the first pour
                        // (count 2) and 0 after the second (count 1).
                        if (sr.gameObject != blender)
                        {
                            Sequence sequence = DOTween.Sequence();
                            sequence.Append(sr.DOFade(0f, 0.5f));
                            sequence.Append(sr.DOFade(1f, 0.2f));
                            sequence.Append(m_Bowl_Cheese.GetComponent<SpriteRenderer>().DOFade((m_PourCount - 1) / 2f, 0.2f));
                            // The callback reads m_PourCount when it runs, about 0.9 s later. A
                            // count of 2 loads "Lv1_Step3/1.png"; a count of 1 clears the url.
                            sequence.AppendCallback(() =>
                            {
                                if (m_PourCount > 1)
                                {
                                    m_Bowl_Cheese.GetComponent<DynamicAsset>().url = "Lv1_Step3/1.png";
                                }
                                else
                                {
                                    m_Bowl_Cheese.GetComponent<DynamicAsset>().url = null;
                                }
                                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_spoon);
                            });

                        }
                    }

                }

            };

            // DOKill stops tweens still running on the tool's transform so they cannot override
            // the reset rotation and scale. Dragging is disabled before the pour begins.
            blender.transform.DOKill();
            blender.GetComponent<MySpriteDrag>().SetDefaultRotation();
            blender.GetComponent<MySpriteDrag>().SetDefaultScale();
            blender.GetComponent<MySpriteDrag>().enabled = false;
            // The pour is handed to MyPourTool only after both callbacks above are in place.
            blender.GetComponent<MyPourTool>().DoPourIngredient();
        }


        /// <summary>
        /// This matches PourCheese1 but targets bowl 2.
        /// </summary>
        private void PourCheese2(GameObject _go)
        {
            if (m_isPourCheese2)
                return;

            m_isPourCheese2 = true;

            // As with bowl 1, the target goes on the hovering object while the callbacks go on the
            // blender.
            _go.GetComponent<MyPourTool>().target = bowl2;


            blender.GetComponent<MySpriteDrag>().releaseAutoBack = false;
            blender.GetComponent<SpriteRenderer>().sortingOrder = 200;
            SpriteRenderer[] srArr = blender.GetComponentsInChildren<SpriteRenderer>();
            foreach (var sr in srArr)
            {
                if (sr.gameObject != blender) sr.sortingOrder = 201;
            }

            blender.GetComponent<MyPourTool>().onPouring = delegate ()
            {
                blender.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                blender.GetComponent<SpriteRenderer>().sortingOrder = 40;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_pour_cereal);

                srArr = blender.GetComponentsInChildren<SpriteRenderer>();
                foreach (var sr in srArr)
                {
                    if (sr.gameObject != blender) 
                    {
                        sr.sortingOrder = 41;

                        Sequence sequence = DOTween.Sequence();
                        sequence.Append(sr.DOFade(0, 3));
                        // Here bowl 2's own cheese child fades in as the tool empties.
                        m_bowl_cheese2.GetComponent<SpriteRenderer>().DOFade(1, 3);
                    }
                }
            };

            blender.GetComponent<MyPourTool>().onPourEnd = delegate ()
            {
                bowl2.GetComponentInChildren<ParticleSystem>().Play();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_loading3);

                bowl2.GetComponent<ScaleEffect>().Show();
                // Bowl 2 gets its delayed pulse and its own voice line through ShowEffect2.
                Invoke("ShowEffect2", 0.5f);

                // The count is shared with the other bowls, so this pour ends the step only if it
                // is the third one made.
                m_PourCount--;
                if (m_PourCount <= 0)
                {
                    Moveout(blender, 0.8f, true, 10);

                    Moveout(cheese, 0.8f, true, 10);
                    StepEnd();
                }
                else
                {
                    blender.GetComponent<MySpriteDrag>().releaseAutoBack = true;
                    blender.GetComponent<MySpriteDrag>().BackPosition();

                    foreach (var sr in srArr)
                    {
                        if (sr.gameObject != blender)
                        {
                            Sequence sequence = DOTween.Sequence();
                            sequence.Append(sr.DOFade(0, 0.5f));
                            sequence.Append(sr.DOFade(1, 0.2f));
                            // The source cheese dims to 0.5 or 0 depending on how many pours
                            // remain, exactly as after bowl 1.
                            sequence.Append(m_Bowl_Cheese.GetComponent<SpriteRenderer>().DOFade((m_PourCount - 1) / 2f, 0.2f));
                         
                            sequence.AppendCallback(() =>
                            {
                                if (m_PourCount > 1)
                                {
                                    m_Bowl_Cheese.GetComponent<DynamicAsset>().url = "Lv1_Step3/1.png";
                                }
                                else
                                {
                                    m_Bowl_Cheese.GetComponent<DynamicAsset>().url = null;;
                                }
                                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_spoon);
                            });
              
                        }
                    }

                }

            };

            // As for the other bowls, running tweens are killed and dragging is locked before the
            // pour starts.
            blender.transform.DOKill();
            blender.GetComponent<MySpriteDrag>().SetDefaultRotation();
            blender.GetComponent<MySpriteDrag>().SetDefaultScale();
            blender.GetComponent<MySpriteDrag>().enabled = false;
            blender.GetComponent<MyPourTool>().DoPourIngredient();


        }

        /// <summary>
        /// Bowl 3 follows the same flow, with its own guard, target, cheese child, and ShowEffect3
        /// with its voice line.
        /// </summary>
        private void PourCheese3(GameObject _go)
        {
            if (m_isPourCheese3)
                return;

            m_isPourCheese3 = true;

            _go.GetComponent<MyPourTool>().target = bowl3;


            blender.GetComponent<MySpriteDrag>().releaseAutoBack = false;
            blender.GetComponent<SpriteRenderer>().sortingOrder = 200;
            SpriteRenderer[] srArr = blender.GetComponentsInChildren<SpriteRenderer>();
            foreach (var sr in srArr)
            {
                if (sr.gameObject != blender) sr.sortingOrder = 201;
            }

            blender.GetComponent<MyPourTool>().onPouring = delegate ()
            {
                blender.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                blender.GetComponent<SpriteRenderer>().sortingOrder = 40;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_pour_cereal);

                srArr = blender.GetComponentsInChildren<SpriteRenderer>();
                foreach (var sr in srArr)
                {
                    if (sr.gameObject != blender)
                    {
                        sr.sortingOrder = 41;

                        Sequence sequence = DOTween.Sequence();
                        sequence.Append(sr.DOFade(0, 3));
                        // Here bowl 3's cheese child fades in over 3 s as the tool's sprites fade
                        // out.
                        m_bowl_cheese3.GetComponent<SpriteRenderer>().DOFade(1, 3);
                    }
                }
            };

            blender.GetComponent<MyPourTool>().onPourEnd = delegate ()
            {
                bowl3.GetComponentInChildren<ParticleSystem>().Play();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_loading3);

                bowl3.GetComponent<ScaleEffect>().Show();
                Invoke("ShowEffect3", 0.5f);

                // Reaching zero here moves both tools out and calls StepEnd, whichever order the
                // bowls were filled in.
                m_PourCount--;
                if (m_PourCount <= 0)
                {
                    Moveout(blender, 0.8f, true, 10);

                    Moveout(cheese, 0.8f, true, 10);
                    StepEnd();
                }
                else
                {
                    blender.GetComponent<MySpriteDrag>().releaseAutoBack = true;
                    blender.GetComponent<MySpriteDrag>().BackPosition();

                    foreach (var sr in srArr)
                    {
                        if (sr.gameObject != blender)
                        {
                            Sequence sequence = DOTween.Sequence();
                            sequence.Append(sr.DOFade(0, 0.5f));
                            sequence.Append(sr.DOFade(1, 0.2f));
                            // The source cheese alpha is (m_PourCount − 1)/2, read just after the
                            // decrement.
                            sequence.Append(m_Bowl_Cheese.GetComponent<SpriteRenderer>().DOFade((m_PourCount - 1)/2f, 0.2f));
                            sequence.AppendCallback(() =>
                            {
                                if (m_PourCount > 1)
                                {
                                    m_Bowl_Cheese.GetComponent<DynamicAsset>().url = "Lv1_Step3/1.png";
                                }
                                else
                                {
                                    m_Bowl_Cheese.GetComponent<DynamicAsset>().url = null; ;
                                }
                                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_spoon);
                            });
              
                        }
                    }

                }

            };

            // Tweens are killed and the tool reset before the pour, the same as for bowls 1 and 2.
            blender.transform.DOKill();
            blender.GetComponent<MySpriteDrag>().SetDefaultRotation();
            blender.GetComponent<MySpriteDrag>().SetDefaultScale();
            blender.GetComponent<MySpriteDrag>().enabled = false;
            blender.GetComponent<MyPourTool>().DoPourIngredient();

        }


        /// <summary>
        /// 下一步
        /// </summary>
        private void nextButtonClick()
        {

            // The next button leads to step 5.
            goStep(5);
        }





    }
}
