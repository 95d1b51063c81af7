/*
 * Runs the oven stage as a chain of hover, button and timer events that share the flag fields. The
 * sandwich slides in and drops into the oven when it hovers the oven base. Cover closes the lid
 * and starts a 10-second bake, which Update advances through BakeProgress. The first bake brings
 * in the clamp, which flips the sandwich and reopens Cover for a second bake. The second bake
 * brings in the clamp and plate, the clamp carries the sandwich to the plate, and PutToPlate ends
 * the step before the next button goes to step 9.
 */
using UnityEngine;
using DG.Tweening;

namespace module.Lv1
{
    public class Step8 : StepBase
    {
        public GameObject bg;
        public GameObject Bread;
        public GameObject Oven_down;
        public GameObject Oven_up;
        public GameObject Oven_up1;
        public GameObject Clamp;
        public GameObject Gas;
        public GameObject Plate;
        public GameObject Oven;
        public GameObject particle;
        /// <summary>
        /// Where the sandwich rests in the oven, recorded when the drop lands; the flip returns the
        /// sandwich here.
        /// </summary>
        private Vector3 m_OvenBreadPos = Vector3.zero;
        public int selectMold = 0;
        public GameObject maker;
        public GameObject makerbefore;
        public GameObject makefinish;
        public GameObject cover;
        public GameObject switchOn;
        public GameObject switchOff;
        public GameObject indicatelight;
        public GameObject finishlight;
        public GameObject progressSlider;

        public GameObject smoke1;
        public GameObject smoke2;

        private GameObject m_sliderStar1;
        private GameObject m_sliderStar2;
        private GameObject m_sliderRight;

        private bool m_isBakeReady;
        private bool m_isSwitch;
        /// <summary>
        /// m_isRotate is set when the flip finishes; m_isCover marks a closed lid and is cleared by
        /// the flip so Cover can start the second bake.
        /// </summary>
        private bool m_isRotate;
        private bool m_isCover;
        /// <summary>
        /// Set at the end of the first and the second bake; once both are set BakeProgress does
        /// nothing.
        /// </summary>
        private bool m_isBakeFinishStep1;
        private bool m_isBakeFinishStep2;
        private bool m_isOnBake;

        private bool m_isBakeStep0;
        private bool m_isBakeStep1;
        private bool m_isBakeStep2;
        private bool m_isBakeStep3;
        public int SelectMakerNum;

        private float m_BakeProcess;
        private float m_BakeTimer;
        /// <summary>
        /// Seconds per bake; m_BakeTimer counts up toward this total and is reset after the first
        /// bake.
        /// </summary>
        private float m_BakeTotalTime = 10.0f;
        private float m_blinkTimer;
        private float m_blinkInterval = 0.1f;
        private bool m_isBreadReady;
        /// <summary>
        /// Set as soon as the plate hand-off starts, so later clamp hovers neither carry nor place
        /// the sandwich again.
        /// </summary>
        private bool m_isPutBreadToPlate;

        private Vector3 m_BreadEndPos = Vector3.zero;
        /// <summary>
        /// True while the clamp carries the sandwich after the second bake; ClampOnEndDragAction
        /// clears it, so the sandwich must reach the plate while the clamp is still held.
        /// </summary>
        private bool m_isDragBread;

        private void OnBreadHover(GameObject go)
        {
            // Only the sandwich triggers the oven drop; other objects hovering the oven base are
            // ignored.
            if (go.name == "Bread")
            {
                MoveBread();
            }
        }

        private void MoveBread()
        {
            if (m_isBreadReady)
            {
                return;
            }

            // Set before the component check, so the drop runs at most once and m_isBreadReady
            // stays true for both Cover calls.
            m_isBreadReady = true;

            if (Bread && Bread.GetComponent<MySpriteDrag>())
            {
                Bread.GetComponent<MySpriteDrag>().releaseAutoBack = false;
                Bread.transform.DOKill();

                Bread.GetComponent<MySpriteDrag>().SetDefaultRotation();
                Bread.GetComponent<MySpriteDrag>().SetDefaultScale();

                // 设置是否可以拖拽
                Bread.GetComponent<MySpriteDrag>().enabled = false;

                // The landing point is 0.5 units below the oven lid's position.
                m_BreadEndPos = new Vector3(Oven_up.transform.position.x, Oven_up.transform.position.y - 0.5f, 0);

                Sequence sequence = DOTween.Sequence();

                sequence.Append(Bread.transform.DOJump(m_BreadEndPos, 1, 1, 0.5f));

                sequence.AppendCallback(() =>
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bread_fall);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_great);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_talented, 1, 1);
                    Vector3 pos = new Vector3(Oven_up.transform.position.x, Oven_up.transform.position.y + 1, 0);

                    SpriteRenderer[] renderers = Bread.GetComponentsInChildren<SpriteRenderer>();
                    foreach (SpriteRenderer spr in renderers)
                    {
                        spr.sortingLayerName = itemsortingLayerName;
                    }

                    // Clears the move-in callback set in Start, which showed the guide from the
                    // sandwich to the oven.
                    _moveinEndAction = null;
                    GuideManager.Instance.ShowGuideTouch(pos, true, 0.3f);
                    // Read after the jump has landed; the flip later moves the sandwich back to
                    // this point.
                    m_OvenBreadPos = Bread.transform.position;
                });
            }
        }

        void Start()
        {

            if (bg)
            {
                bg.GetComponent<DynamicAsset>().url = "bg/bg1.png";
            }
            // Both child images start as the mold image; Cover swaps child 2 to the bake image and
            // the flip swaps it back.
            Bread.transform.Find("1").GetComponent<DynamicAsset>().url = "Lv1_Step8/" + selectMold + ".png";
            Bread.transform.Find("2").GetComponent<DynamicAsset>().url = "Lv1_Step8/" + selectMold + ".png";

            if (Bread && Bread.GetComponent<MySpriteDrag>())
            {
                Bread.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                Bread.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                Bread.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
            }

            if (Clamp && Clamp.GetComponent<MySpriteDrag>())
            {
                Clamp.GetComponent<MySpriteDrag>().OnBeginDragAction += ClampOnBeginDragAction;
                Clamp.GetComponent<MySpriteDrag>().OnEndDragAction += ClampOnEndDragAction;
                Clamp.GetComponent<MySpriteDrag>().OnTweenBackAction += ClampOnTweenBackAction;
            }

            if (Bread)
            {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
                // The guide from the sandwich to the oven is shown only once the move-in ends.
                _moveinEndAction = () =>
                {
                    GuideManager.Instance.ShowGuideMove(Bread.transform.position, Oven.transform.position, true, 0f);
                };
                Movein(Bread);
            }

            // Three hover routes drive the stage: the sandwich over the oven base, the clamp over
            // the sandwich, and the clamp over the plate. Each handler checks the name of the
            // object that arrived.
            Oven_down.GetComponent<PourLogic>().OnHoverEvent += OnBreadHover;
            Bread.GetComponent<PourLogic>().OnHoverEvent += RotateBread;
            Plate.GetComponent<PourLogic>().OnHoverEvent += PutToPlate;

            _nextButtonClick += nextButtonClick;
        }

        void Update()
        {
            // Polls the bake every frame; BakeProgress does nothing unless a bake is running.
            BakeProgress();
        }

        private void ClampOnBeginDragAction(MySpriteDrag spriteDrag)
        {
            OnBeginDragActionFood(spriteDrag);

            // Both sandwich images go to the front sorting layer for the length of a clamp drag;
            // ending the drag or tweening back restores the item layer.
            Bread.transform.Find("1").GetComponent<SpriteRenderer>().sortingLayerName = frontsortingLayerName;
            Bread.transform.Find("2").GetComponent<SpriteRenderer>().sortingLayerName = frontsortingLayerName;
        }

        private void ClampOnEndDragAction(MySpriteDrag spriteDrag)
        {
            OnEndDragActionFood(spriteDrag);

            // Releasing the clamp ends the carry, so a later hover over the plate is ignored until
            // the clamp picks the sandwich up again.
            m_isDragBread = false;

            Bread.transform.Find("1").GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
            Bread.transform.Find("2").GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
        }

        private void ClampOnTweenBackAction(MySpriteDrag spriteDrag)
        {
            OnTweenBackActionFood(spriteDrag);

            Bread.transform.Find("1").GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
            Bread.transform.Find("2").GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
        }

        public void RotateBread(GameObject go)
        {
            if (go.name == "clamp")
            {
                // Flips only while m_isBakeFinishStep2 and m_isRotate are both false; any other
                // clamp hover takes the carry branch below.
                if (!m_isBakeFinishStep2 && !m_isRotate)
                {
                    _moveinEndAction = null;
                    go.GetComponent<MySpriteDrag>().BackPosition();

                    // The flip has two one-second halves. The sandwich rises 2 units while turning
                    // 90 degrees about X to stand edge-on, and child 2 swaps back to the mold
                    // image at that point. It then returns to m_OvenBreadPos while turning flat
                    // again.
                    Quaternion edgeOn = Quaternion.AngleAxis(90, new Vector3(1, 0, 0));
                    Quaternion flat = Quaternion.AngleAxis(0, new Vector3(1, 0, 0));
                    Sequence sequence = DOTween.Sequence();
                    sequence.Append(Bread.transform.DOMoveY(Bread.transform.position.y + 2, 1));
                    sequence.Join(Bread.transform.DORotateQuaternion(edgeOn, 1));
                    sequence.AppendCallback(() =>
                    {
                        Bread.transform.Find("2").GetComponent<DynamicAsset>().url = "Lv1_Step8/" + selectMold + ".png";
                    });
                    sequence.Append(Bread.transform.DOMove(m_OvenBreadPos, 1));
                    sequence.Join(Bread.transform.DORotateQuaternion(flat, 1));
                    sequence.AppendCallback(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_beautiful);
                        Vector3 pos = new Vector3(Oven_up.transform.position.x, Oven_up.transform.position.y + 1, 0);
                        GuideManager.Instance.ShowGuideTouch(pos, true, 0.5f);
                        m_isRotate = true;
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bread_fall);
                        // m_isRotate is set only when the flip ends, after which the clamp leaves.
                        Moveout(Clamp);
                    });

                    // Cleared at once rather than when the flip ends, so Cover can close the lid
                    // for the second bake. m_isBreadReady is still true from the first drop, so
                    // Cover's other check passes too.
                    m_isCover = false;
                }
                else
                {
                    if (!m_isPutBreadToPlate)
                    {
                        // Each clamp hover here marks the carry and snaps the sandwich 0.5 units
                        // left of and below the clamp, so it follows the clamp for as long as
                        // hovers keep arriving.
                        m_isDragBread = true;

                        Vector3 clampPos = Clamp.transform.position;
                        Bread.transform.position = new Vector3(clampPos.x - 0.5f, clampPos.y - 0.5f, 0);
                    }
                }
            }
        }

        public void PutToPlate(GameObject _go)
        {
            Debug.Log("Test________" + _go.name);
            // Requires the clamp to be carrying the sandwich; a bare clamp over the plate does
            // nothing, and once the sandwich is put on the plate further hovers do nothing.
            if (_go.name == "clamp" && m_isDragBread && !m_isPutBreadToPlate)
            {
                m_isPutBreadToPlate = true;
                Moveout(Clamp);

                if (Bread && Bread.GetComponent<MySpriteDrag>())
                {
                    Bread.GetComponent<MySpriteDrag>().releaseAutoBack = false;
                    Bread.transform.DOKill();

                    Bread.GetComponent<MySpriteDrag>().SetDefaultRotation();
                    Bread.GetComponent<MySpriteDrag>().SetDefaultScale();

                    // 设置是否可以拖拽
                    Bread.GetComponent<MySpriteDrag>().enabled = false;
                }

                // The sandwich lands 0.5 units above the plate, jumping once over 1.5 seconds.
                Vector3 endPos = new Vector3(Plate.transform.position.x, Plate.transform.position.y + 0.5f, 0);

                Sequence _DownSequence = DOTween.Sequence();

                _DownSequence.Append(Bread.transform.DOJump(endPos, 1, 1, 1.5f));
                SpriteRenderer[] renderer = Bread.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer spr in renderer)
                {
                    spr.sortingLayerName = itemsortingLayerName;
                }

                // Parenting to the plate makes the plate's later downward move carry the sandwich
                // with it.
                Bread.transform.parent = Plate.transform;
                // After 0.5 s the clamp slides 7.68 units left of its local position over 0.5 s.
                // When it finishes, the oven leaves, and after another 0.5 s the plate drops 2
                // units over 1 s before the sparkle and StepEnd.
                Clamp.transform.DOLocalMoveX(-7.68f, 0.5f).SetDelay(0.5f).SetRelative().OnComplete(() =>
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bread_fall);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_well_done);
                    Moveout(Oven);

                    Plate.transform.DOLocalMoveY(-2f, 1).SetDelay(0.5f).SetRelative().OnComplete(() =>
                    {
                        particle.GetComponent<ParticleSystem>().Play();
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling);
                        StepEnd();
                    });
                });
            }
        }

        public void Cover()
        {
            // Closes the lid once per bake and only after the sandwich has been dropped into the
            // oven.
            if(m_isCover)
            {
                return;
            }
            if(!m_isBreadReady)
            {
                return;
            }
            m_isCover = true;

            // Removes the touch guide shown after the drop or after the flip.
            GuideManager.Instance.RemoveGuideTouch(-1);

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_open_close_door);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_ah_ha);
            AudioManager.Instance.PlayMusic(SoundConfig.Sound_freezer_running, 1f, true, false);

            Sequence _sequence = DOTween.Sequence();
            // After 0.1 s the sandwich is hidden and the lid swaps from Oven_up to Oven_up1.
            // Setting m_isOnBake here starts the bake timer on the next frame, without TurnOn.
            _sequence.AppendInterval(0.1f);
            _sequence.AppendCallback(() =>
            {
                Bread.SetActive(false);
                Oven_up.SetActive(false);
                Oven_up1.SetActive(true);

                m_isOnBake = true;
                // Child 2 gets the bake image while the sandwich is hidden, so the sandwich shows
                // it when the lid reopens.
                Bread.transform.Find("2").GetComponent<DynamicAsset>().url = "Lv1_Step8/bake" + selectMold + ".png";
                if (smoke1)
                {
                    smoke1.GetComponent<ParticleSystem>().Play();
                }
            });
        }

        public void TurnOn()
        {
            // The switch works only until the first bake ends; after that both buttons do nothing.
            if (m_isBakeFinishStep1)
            {
                return;
            }
            if (m_isSwitch)
            {
                return;
            }
            // Bakes only with the sandwich in and the lid closed; Cover closes it only once the
            // sandwich is in.
            if (!m_isCover)
            {
                return;
            }
            if (progressSlider && (!progressSlider.activeSelf))
            {
                progressSlider.SetActive(true);
            }
            // Sets m_isOnBake again; if Cover has already started the bake, this changes nothing.
            m_isSwitch = true;
            switchOn.SetActive(true);
            switchOff.SetActive(false);
            m_isOnBake = true;
            AudioManager.Instance.PlayMusic(SoundConfig.Sound_freezer_running, 1f, true, false);
            if (smoke1)
            {
                smoke1.GetComponent<ParticleSystem>().Play();
            }
        }

        public void TurnOff()
        {
            if (m_isBakeFinishStep1)
            {
                return;
            }
            if (!m_isSwitch)
            {
                return;
            }
            m_isSwitch = false;
            switchOff.SetActive(true);
            switchOn.SetActive(false);
            // m_BakeTimer is not reset, so TurnOn resumes the bake from where it stopped.
            indicatelight.SetActive(true);
            m_isOnBake = false;
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);
            if (smoke1)
            {
                smoke1.GetComponent<ParticleSystem>().Stop();
            }
        }

        private void BakeProgress()
        {
            // Stops all work once both bakes have finished.
            if (m_isBakeFinishStep1 && m_isBakeFinishStep2)
            {
                return;
            }

            if (m_isOnBake)
            {
                // Progress is the timer divided by the 10-second total, capped at 1: after 4 s it
                // is 0.4, and from 10 s on it stays 1. The timer is advanced after this check, so
                // completion shows on the frame after it passes 10 s.
                m_BakeProcess = (m_BakeTimer / m_BakeTotalTime) >= 1 ? 1 : (m_BakeTimer / m_BakeTotalTime);

                if (progressSlider != null && progressSlider.GetComponent<UnityEngine.UI.Slider>())
                {
                    progressSlider.GetComponent<UnityEngine.UI.Slider>().normalizedValue = m_BakeProcess;
                }

                // Completion runs once per bake because m_isOnBake is cleared below. The lid
                // reopens, the sandwich shows again, and the gas fades in over 2 s and out over 2
                // s.
                if (m_BakeProcess >= 1)
                {
                    Oven_up.SetActive(true);
                    Oven_up1.SetActive(false);
                    Bread.SetActive(true);

                    Sequence sequence = DOTween.Sequence();
                    sequence.Append(Gas.GetComponent<SpriteRenderer>().DOFade(1, 2));
                    sequence.Append(Gas.GetComponent<SpriteRenderer>().DOFade(0, 2));

                    if (smoke1)
                    {
                        smoke1.GetComponent<ParticleSystem>().Stop();
                    }
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_open_close_door);
                    indicatelight.SetActive(false);
                    // The first completion resets the timer and progress for the second bake. The
                    // second sets m_isBakeFinishStep2, which stops BakeProgress from the next
                    // frame on.
                    if (!m_isBakeFinishStep1)
                    {
                        m_isBakeFinishStep1 = true;
                        m_isOnBake = false;
                        m_BakeProcess = 0.0f;
                        m_blinkTimer = 0.0f;

                        m_BakeTimer = 0;
                    }
                    else
                    {
                        m_isBakeFinishStep2 = true;
                        m_isOnBake = false;
                    }

                    // After the first bake only the clamp comes in, guided to the sandwich for the
                    // flip. After the second, the clamp is reset to local (0, 5, 0) and comes in
                    // with the plate.
                    if (!m_isBakeFinishStep2)
                    {
                        Clamp.SetActive(true);
                        _moveinEndAction = () =>
                        {
                            GuideManager.Instance.ShowGuideMove(Clamp.transform.position, Bread.transform.position, true, 0.5f);
                        };
                        Movein(Clamp);
                    }
                    else
                    {
                        Plate.SetActive(true);
                        Clamp.transform.localPosition = new Vector3(0, 5f, 0);
                        Movein(Clamp);
                        Movein(Plate);
                        _moveinEndAction = () =>
                        {
                            GuideManager.Instance.ShowGuideMove(Clamp.transform.position, Bread.transform.position, true, 0);
                        };
                    }
                }
                else
                {
                    // Toggles the indicator light every 0.1 s of baking. The blink timer is
                    // checked before it is advanced, so each toggle lands on the first frame where
                    // at least 0.1 s has built up.
                    if (m_blinkTimer >= m_blinkInterval)
                    {
                        m_blinkTimer = 0.0f;
                        if (indicatelight)
                        {
                            if (!indicatelight.activeSelf)
                            {
                                indicatelight.SetActive(true);
                            }
                            else
                            {
                                indicatelight.SetActive(false);
                            }
                        }
                    }
                    m_blinkTimer += Time.deltaTime;
                    m_BakeTimer += Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// After a 1-second pause, swaps the maker objects for the finished one, plays the door
        /// sound and smoke2, and ends the step through the base class.
        /// </summary>
        private void OnBakeFinish()
        {
            Sequence sequence = DOTween.Sequence();

            sequence.AppendInterval(1.0f);

            sequence.AppendCallback(() =>
            {
                maker.SetActive(false);
                cover.SetActive(false);
                makefinish.SetActive(true);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_open_close_door);
                if (smoke2)
                {
                    smoke2.GetComponent<ParticleSystem>().Play();
                }
                base.StepEnd();
            });
        }

        private void nextButtonClick()
        {
            goStep(9);
        }
    }
}
