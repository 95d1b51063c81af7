/*
 * Runs a cheese-grating step in which the grater and cheese slide in and the player drags the
 * cheese onto the grater. The grater's hover event calls RaspCheese. Its first call only arms a
 * trigger; later calls start the rubbing sound and set a mixing flag that lets Update turn elapsed
 * time into a 0–1 progress value. Releasing the cheese or moving it off the grater clears that
 * flag, which pauses the timer without resetting it. Each RaspCheese call drops crumbs into the
 * bowl at progress 0.25, 0.5, 0.75 and 1, swapping the bowl's cheese image, and at 1 the step
 * finishes.
 */
using UnityEngine;
using DG.Tweening;

namespace module.Lv1
{
    /// <summary>
    /// 25册 第三年级 创意体验-Lv1-第四步
    /// 描述：碾碎奶酪
    /// </summary>
    public class Step3 : StepBase
    {
        public GameObject bg;
        public GameObject cheese;
        public GameObject grater;
        public GameObject bowl;
        /// <summary>
        /// The crumbs are hidden in Start, and each falls into the bowl at its own progress stage:
        /// crumb1 at 0.25, crumb2 at 0.5, crumb3 at 0.75 and crumb4 at 1.
        /// </summary>
        public GameObject crumb1;
        public GameObject crumb2;
        public GameObject crumb3;
        public GameObject crumb4;
        /// <summary>
        /// The particle system on Star plays once, when the last crumb lands.
        /// </summary>
        public GameObject Star;

        /// <summary>
        /// This is the bowl's "Bowl_cheese" child, whose image ChangeCheeseScale swaps as crumbs
        /// land.
        /// </summary>
        private GameObject m_Bowl_cheese;
        private Vector3 pos1 = Vector3.zero;
        private Vector3 pos2 = Vector3.zero;

        private bool m_isRaspCheese;
        private bool m_isRaspCheeseFinish;

        /// <summary>
        /// This is set when crumb4 drops. It stops GraterProgress and makes RaspCheese return at
        /// once.
        /// </summary>
        private bool m_isGraterFinish;
        /// <summary>
        /// This is true while the cheese is rubbing on the grater. Only RaspCheese sets it;
        /// releasing the cheese and hovering out both clear it.
        /// </summary>
        private bool m_isOnGraterMix;
        /// <summary>
        /// The first RaspCheese call sets this, so rubbing effects begin only from the second call.
        /// </summary>
        private bool m_isGraterTrigger;

        /// <summary>
        /// These stage flags keep each crumb from falling twice. m_isGraterStep1 guards crumb1 but
        /// is also set by every higher stage.
        /// </summary>
        private bool m_isGraterStep0;
        private bool m_isGraterStep1;
        private bool m_isGraterStep2;
        private bool m_isGraterStep3;
        /// <summary>
        /// Progress runs from 0 to 1. Only GraterProgress writes it, and RaspCheese reads it to
        /// pick the crumb stage.
        /// </summary>
        private float m_GraterProcess;
        /// <summary>
        /// This counts seconds of rubbing. It is never reset, so progress carries over between
        /// separate hovers.
        /// </summary>
        private float m_GraterTimer;
        /// <summary>
        /// This is the number of seconds of rubbing needed to reach full progress.
        /// </summary>
        private float m_GraterTotalTime = 10;
        private int m_raspCheeseCount;


		void Start()
        {
           

            if (bg)
            {
                bg.GetComponent<DynamicAsset>().url = "bg/bg2.png";
            }

            // The bowl must have a child named "Bowl_cheese": Find returns null otherwise, and
            // reading gameObject on null throws.
            m_Bowl_cheese = bowl.transform.Find("Bowl_cheese").gameObject;

            if (grater)
            {
                // The grater reports every object hovering over it, and OnGraterHover reacts only
                // to the one named "Cheese".
                grater.GetComponent<PourLogic>().OnHoverEvent += OnGraterHover;
                pos1 = grater.transform.Find("pos1").position;
                pos2 = grater.transform.Find("pos2").position;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);

                Movein(grater, 0.8f, 10);
            }

            // Each crumb stays hidden until its progress stage makes it fall.
            if (crumb1) crumb1.SetActive(false);
            if (crumb2) crumb2.SetActive(false);
            if (crumb3) crumb3.SetActive(false);
            if (crumb4) crumb4.SetActive(false);

            if (cheese && cheese.GetComponent<MySpriteDrag>())
            {
                cheese.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                cheese.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                cheese.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;


                // Leaving the grater is reported by the cheese's own MixLogic, not by the grater,
                // and it pauses the grating.
                cheese.GetComponent<MixLogic>().OnHoverOutEvent += OnGraterHoverOut;

                // The guide hint points from the cheese to the grater, showing the drag to make.
                _moveinEndAction = () => {
                    GuideManager.Instance.ShowGuideMove(cheese.transform.position, grater.transform.position);
                };


                Movein(cheese, 0.8f, 10);
            }

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_then_lets_grate_50_grams_cheese);
            _nextButtonClick += nextButtonClick;
        }


		void Update()
        {
            // Progress advances here every frame. Crumbs drop only when RaspCheese next runs from
            // a hover.
            GraterProgress();
            
        }

        /// <summary>
        /// Letting go of the cheese pauses grating and stops the rubbing loop, after the base
        /// handler has run.
        /// </summary>
        protected override void OnEndDragActionFood(MySpriteDrag spriteDrag)
        {
            base.OnEndDragActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "Cheese":
                    m_isOnGraterMix = false;
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_rubbing);
                    break;
            }
        }



        private void OnGraterHover(GameObject go)
        {
            switch (go.name)
            {
                case "Cheese":
                    RaspCheese();
                    break;
                default:
                    break;
            }
        }

        private void OnGraterHoverOut(GameObject go)
        {
            switch (go.name)
            {
                case "Cheese":
                    GraterHoverOut();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Frame time is added only while the cheese is on the grater and the step is unfinished.
        /// </summary>
        void GraterProgress()
        {
            if (m_isGraterFinish)
                return;

            if (m_isOnGraterMix)
            {
                // Progress is the grating time over m_GraterTotalTime, capped at 1; with 10
                // seconds, 2.5 s of rubbing gives 0.25 and 10 s or more gives 1. It is read before
                // the timer grows, so it trails the timer by one frame.
                m_GraterProcess = m_GraterTimer / m_GraterTotalTime >= 1 ? 1 : m_GraterTimer / m_GraterTotalTime;
                Debug.Log("m_GraterProcess==============" + m_GraterProcess);
                m_GraterTimer += Time.deltaTime;
            }
        }

        /// <summary>
        /// This is the same pause as releasing the cheese: the timer keeps its value, so a later
        /// hover resumes from it.
        /// </summary>
        void GraterHoverOut()
        {
            m_isOnGraterMix = false;
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_rubbing);
        }


        /// <summary>
        /// This is the second half of the bowl pulse. scaleFrom takes the last scaleTo and scaleTo
        /// becomes 1, so the bowl eases back to full size. Invoke calls it by name, so renaming it
        /// breaks the delay.
        /// </summary>
        void ShowEffect()
        {

            bowl.GetComponent<ScaleEffect>().scaleFrom = bowl.GetComponent<ScaleEffect>().scaleTo;
            bowl.GetComponent<ScaleEffect>().scaleTo = 1f;
            bowl.GetComponent<ScaleEffect>().Show();

        }

        /// <summary>
        /// 奶酪之后变成粉状
        /// </summary>
        private void RaspCheese()
        {
            // Once the last crumb has fallen, further hovers do nothing.
            if (m_isGraterFinish)
                return;

            Sequence sequence = DOTween.Sequence();

            // The first call only arms the trigger, and m_isOnGraterMix stays false, so the timer
            // starts no earlier than the second call.
            if (!m_isGraterTrigger)
            {
                m_isGraterTrigger = true;
            }
            else
            {
                // The rubbing loop restarts on each later call. Drag end, hover out or completion
                // stops it.
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_rubbing, 1, true, false);

                // Stages are tested from the highest down, and every stage sets m_isGraterStep1.
                // If the first check happens at 0.5 or more, crumb2 falls and crumb1 is skipped
                // for good.
                if (m_GraterProcess >= 1)
                {
                    // When the final crumb lands, the bowl shows image 3, the stars play, the bowl
                    // pulses, the menu marks the 50 g cheese item done, and StepEnd runs.
                    crumb4.SetActive(true);
                    // Each crumb falls from where it is to the bowl's height in 1 s with an
                    // accelerating ease. Its sprites fade out over 3 s, so it vanishes after
                    // landing.
                    crumb4.transform.DOMoveY(bowl.transform.position.y, 1).SetEase(Ease.InQuart).OnComplete(() =>
                    {

                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit);

                        ChangeCheeseScale(3);
                        Star.GetComponent<ParticleSystem>().Play();
                        bowl.GetComponent<ScaleEffect>().Show();
                        // The bowl pulses now and eases back 0.5 s later through ShowEffect.
                        Invoke("ShowEffect",0.5f);

                        if (menuLayer)
                        {
                            menuLayer.MakeFinish(MenuLayer.cheese50g);
                        }
                        AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_rubbing);

                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding);
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_well_done);
                        StepEnd();

                    });

                    Sequence sequence2 = DOTween.Sequence();
                    SpriteRenderer[] sprs = crumb4.GetComponentsInChildren<SpriteRenderer>();
                    foreach (var sr in sprs)
                    {
                        sr.DOFade(0, 3);
                    }



                    m_isGraterStep1 = true;
                    // Setting the finish flag stops GraterProgress and makes later hovers return
                    // early, so crumb4 falls and StepEnd runs only once.
                    m_isGraterFinish = true;

                    return;
                }
                // There is no else between stages, so one call can drop several crumbs: if
                // progress first reads 0.8 here, crumb3 and crumb2 both fall in that same call.
                if (m_GraterProcess >= 0.75f && !m_isGraterStep3)
                {
                    crumb3.SetActive(true);
                    crumb3.transform.DOMoveY(bowl.transform.position.y, 1).SetEase(Ease.InQuart).OnComplete(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit);
                        ChangeCheeseScale(2);
                    });

                    Sequence sequence2 = DOTween.Sequence();
                    SpriteRenderer[] sprs = crumb3.GetComponentsInChildren<SpriteRenderer>();
                    foreach (var sr in sprs)
                    {
                        sr.DOFade(0, 3);
                    }

                    m_isGraterStep1 = true;
                    m_isGraterStep3 = true;
                }
                if (m_GraterProcess >= 0.5f && !m_isGraterStep2)
                {
                    crumb2.SetActive(true);
                    crumb2.transform.DOMoveY(bowl.transform.position.y, 1).SetEase(Ease.InQuart).OnComplete(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit);
                        ChangeCheeseScale(1);
                    });

                    Sequence sequence2 = DOTween.Sequence();
                    SpriteRenderer[] sprs = crumb2.GetComponentsInChildren<SpriteRenderer>();
                    foreach (var sr in sprs)
                    {
                        sr.DOFade(0, 3);
                    }

                    m_isGraterStep1 = true;
                    m_isGraterStep2 = true;
                }
                // crumb1 falls only if no higher stage has run yet, since each higher stage also
                // sets m_isGraterStep1.
                if (m_GraterProcess >= 0.25f && !m_isGraterStep1)
                {
                    crumb1.SetActive(true);
                    crumb1.transform.DOMoveY(bowl.transform.position.y, 1).SetEase(Ease.InQuart).OnComplete(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit);
                        ChangeCheeseScale(0);
                    });

                    Sequence sequence2 = DOTween.Sequence();
                    SpriteRenderer[] sprs = crumb1.GetComponentsInChildren<SpriteRenderer>();
                    foreach (var sr in sprs)
                    {
                        sr.DOFade(0, 3);
                    }

                    m_isGraterStep1 = true;
                }
                if (m_GraterProcess >= 0 && !m_isGraterStep0)
                {
                    m_isGraterStep0 = true;
                }

                // Mixing starts or resumes after the stage checks, so GraterProgress adds time
                // from the next frame.
                m_isOnGraterMix = true;

            }


        }

        /// <summary>
        /// 奶酪改变大小
        /// </summary>
        private void ChangeCheeseScale(int process)
        {
            // The bowl image is picked by stage, so stage 2 loads "Lv1_Step3/2.png". Stages 0 to 3
            // come from crumb1 to crumb4.
            m_Bowl_cheese.GetComponent<DynamicAsset>().url = "Lv1_Step3/" + process + ".png";
          
        }

        /// <summary>
        /// The grater moves out and the cheese can no longer be dragged. The cheese slides to x =
        /// 10 in 0.8 s, is destroyed, and only then does the base StepEnd run. If cheese is null,
        /// this method never reaches the base StepEnd.
        /// </summary>
        protected override void StepEnd()
        {
            if (grater)
            {
                Moveout(grater, 0.8f, false, 10);
            }

            if (cheese != null)
            {
                cheese.GetComponent<MySpriteDrag>().enabled = false;
                cheese.transform.DOMoveX(10f, 0.8f).SetEase(Ease.InOutBack).OnComplete (()=>{
                   
                    Destroy(cheese);
                    base.StepEnd();
                });
 
            }
            
        }

        /// <summary>
        /// 下一步
        /// </summary>
        private void nextButtonClick()
        {
            // The next button leads to step 4.
            goStep(4);
        }


    }
}
