/*
 * Runs a mixing step in which the player picks one of two blender buttons, then drags the chosen
 * agitator onto a bowl while a progress bar fills over 12 seconds of mixing. Hover events from the
 * bowl's PourLogic start or resume mixing, and each one swaps the bowl's food sprite to a stage
 * picked by the current progress. Update advances the timer and wobbles the sprite every frame.
 * Releasing the agitator pauses mixing, and a tween-back with progress strictly between 0 and 1
 * resets everything to the unmixed colour sprite. A hover call made once progress reaches 1 ends
 * the step.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace marshmallow
{
    /// <summary>
    /// Builds on StepBase, whose Movein, Moveout, StepEnd, goStep, itemsortingLayerName and the
    /// _nextButtonClick and _moveinEndAction hooks are used here; each drag handler overrides the
    /// base version and calls it first.
    /// </summary>
    public class Step4_un : StepBase
    {
        public GameObject bowl;
        public GameObject agitator;
        public GameObject progressSlider1;
        public GameObject mixture;
        public GameObject blender1;//初级搅拌机选择按钮
        public GameObject blender2;//高级搅拌机选择按钮

        /// <summary>
        /// Seconds of mixing needed to fill the bar; progress is m_Blender1Timer divided by this,
        /// so 6 s of mixing gives 0.5.
        /// </summary>
        private float m_Blender1TotalTime = 12f;
        /// <summary>
        /// Set when the bar completes or when the agitator hovers out while mixing; it freezes
        /// Blender1Progress and makes Blender1Mix return at once until ResetGame clears it.
        /// </summary>
        private bool m_isBlender1Finish = false;
        /// <summary>
        /// True from a bowl hover until the agitator is released or the game is reset; the timer
        /// only advances while it is set.
        /// </summary>
        private bool m_isOnBlender1Mix = false;
        /// <summary>
        /// Marks that the first bowl hover has already shown the slider, so later hovers go to the
        /// stage logic instead.
        /// </summary>
        private bool m_isBlender1Trigger = false;
        private float m_Blender1Process = 0;
        private float m_Blender1Timer = 0;        
                
        /// <summary>
        /// Every 0.2 s of mixing the bowl sprite is mirrored on x, which gives a shaking look; this
        /// timer counts toward that interval.
        /// </summary>
        private float m_mixPicTimer = 0;
        private float m_mixPicTotalTime = 0.2f;
        private float m_mixSmokeTimer = 0;
        private float m_mixSmokeTotalTime = 0.5f;

        private GameObject m_slider1Star1;
        private GameObject m_slider1Star2;
        private GameObject m_mixFood;

        private GameObject m_particle;

        /// <summary>
        /// Colour index picked earlier and built into sprite paths; Start reads 0 as unset.
        /// </summary>
        public int seletColor=0;

        Vector3 vecPos;

        public GameObject normal;
        public GameObject electric;
        public GameObject mix;

        /// <summary>
        /// Set only by the blender1 button; while it is true the mix sprite swaps between
        /// blender1.png at rest and blender1_0.png over the bowl.
        /// </summary>
        private bool m_selecetElectric = false;

        void Start()
        {
            //初级搅拌机飞入
            Movein(blender1, 0.8f, 10);
            //高级搅拌机飞入
            Movein(blender2, 0.8f, 10);

            vecPos = agitator.transform.position;

            // Zero is treated as "no colour chosen" and mapped to colour 1, so asset paths never
            // end in color0; Step5 then gets the same colour.
            if(seletColor==0){
                seletColor=1;
            }
            // Step5 reads seletMix in its own Start, so it only gets the colour if this line runs
            // first.
            transform.parent.Find("Step5").GetComponent<Step5>().seletMix = seletColor;

            // The agitator stays hidden until a blender button is chosen; hover-out comes from its
            // MixLogic, while hover onto the bowl comes from the bowl's PourLogic below.
            if (agitator && agitator.GetComponent<MySpriteDrag>())
            {
                agitator.SetActive(false);
                agitator.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
                agitator.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
                agitator.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;

                agitator.GetComponent<MixLogic>().OnHoverOutEvent += OnAgitatorHoverOut;

                normal.SetActive(false);
                electric.SetActive(false);
            }

            // The stars mark 50% and 75% progress in Blender1Mix; both start hidden with the bar
            // empty.
            if (progressSlider1 != null && progressSlider1.GetComponent<Slider>())
            {
                m_slider1Star1 = progressSlider1.transform.Find("Star1").gameObject;
                m_slider1Star2 = progressSlider1.transform.Find("Star2").gameObject;
                m_slider1Star1.SetActive(false);
                m_slider1Star2.SetActive(false);
                progressSlider1.GetComponent<Slider>().normalizedValue = 0f;
            } 
            
            if (bowl)
            {
                bowl.GetComponent<PourLogic>().OnHoverEvent += OnBowlHover;
                // The child named pang is the particle shown when the agitator leaves the bowl
                // mid-mix, and hidden on release or reset.
                m_particle = bowl.transform.Find("pang").gameObject;
                string name = "4MarshmallowWands/4/color"+seletColor+".png";
                Vector2 newPos = new Vector2() + new Vector2(0.05f, -0.4f); 
                // PourFood comes before every AddFood here, in Blender1Mix and in ResetGame, and
                // the sprite that AddFood returns is stored in m_mixFood each time.
                bowl.GetComponent<Container>().PourFood(true, 0.5f, 0);
                m_mixFood = bowl.GetComponent<Container>().AddFood(name, null, true, false, 0.1f, newPos);
                m_mixFood.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                m_mixFood.GetComponent<SpriteRenderer>().sortingOrder = 10;
                m_mixFood.transform.localPosition = new Vector3(0, 0, 0);
            }

            _nextButtonClick += nextButtonClick;

            // The callback points the guide from the agitator's position to the bowl's, read when
            // the callback runs.
            _moveinEndAction = () => {
                GuideManager.Instance.ShowGuideMove(agitator.transform.position,bowl.transform.position,true);
            };
        }

        void Update()
        {
            Blender1Progress();

            // The Delete key restarts mixing from the unmixed sprite, just as a mid-mix tween-back
            // does.
            if (Input.GetKeyDown(KeyCode.Delete))
            {
                ResetGame();
            }
        }

        /// <summary>
        /// Called with the pressed button; only the names blender1 and blender2 act, and any other
        /// name does nothing. Either choice shows the agitator with its sprite set and flies both
        /// buttons out.
        /// </summary>
        public void SelectBlender(GameObject go)
        {
            switch (go.name)
            {
                case "blender1":
                    m_selecetElectric = true;
                    //搅拌机移入
                    agitator.SetActive(true);
                    electric.SetActive(true);
                    electric.GetComponent<DynamicAsset>().url = "4MarshmallowWands/5/blender.png";
                    mix.GetComponent<DynamicAsset>().url = "4MarshmallowWands/5/blender1.png";
                    
                    Movein(agitator, 0.8f, 10);

                    //搅拌机选择按钮移出
                    Moveout(blender1, 0.8f, false, 10);
                    Moveout(blender2, 0.8f, false, 10);
                    break;
                case "blender2":
                    //搅拌机移入
                    agitator.SetActive(true);
                    normal.SetActive(true);
                    normal.GetComponent<DynamicAsset>().url = "4MarshmallowWands/5/blender2.png";

                    Movein(agitator, 0.8f, 10);

                    //搅拌机选择按钮移出
                    Moveout(blender1, 0.8f, false, 10);
                    Moveout(blender2, 0.8f, false, 10);
                    break;
            }
        }

        /// <summary>
        /// Releasing the agitator pauses mixing: progress stays where it was, because
        /// Blender1Progress only advances while m_isOnBlender1Mix is set.
        /// </summary>
        protected override void OnEndDragActionFood(MySpriteDrag spriteDrag)
        {
            base.OnEndDragActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "Agitator":
                    print("OnEndDragActionFood");
                    m_isOnBlender1Mix = false;
                    m_particle.SetActive(false);
                    break;
            }
        }

        protected override void OnBeginDragActionFood(MySpriteDrag spriteDrag)
        {
            base.OnBeginDragActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "Agitator":
                    // While it is dragged, the agitator, and the normal blender sprite if set, go
                    // to the item layer; the blender sprite gets order 10, matching the bowl food.
                    spriteDrag.gameObject.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                    if (normal){
                        normal.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                        normal.GetComponent<SpriteRenderer>().sortingOrder = 10;
                    }
                    break;
            }
        }

        protected override void OnTweenBackActionFood(MySpriteDrag spriteDrag)
        {
            base.OnTweenBackActionFood(spriteDrag);
            switch (spriteDrag.gameObject.name)
            {
                case "Agitator":
                    if (m_selecetElectric)
                    {
                        mix.GetComponent<DynamicAsset>().url = "4MarshmallowWands/5/blender1.png";
                    }

                    // A tween-back with partial progress, for example 0.4, restarts from zero; at
                    // exactly 0, or with the bar full, nothing is reset.
                    if (m_Blender1Process > 0 && m_Blender1Process < 1)
                    {
                        print("重置游戏");
                        ResetGame();
                    }
                    
                    break;
            }
        }

        /// <summary>
        /// Called every frame from Update. Progress is clamped at 1 and worked out before the timer
        /// advances, so it trails by one frame; for example, a timer of 9 s gives 9 / 12 = 0.75.
        /// Stage sprites change only in Blender1Mix, not here.
        /// </summary>
        void Blender1Progress()
        {
            if (m_isBlender1Finish)
            {
                return;
            }

            if (m_isOnBlender1Mix)
            {
                m_Blender1Process = (m_Blender1Timer / m_Blender1TotalTime) >= 1 ? 1 : (m_Blender1Timer / m_Blender1TotalTime);
                if (progressSlider1 != null && progressSlider1.GetComponent<Slider>())
                {
                    progressSlider1.GetComponent<Slider>().normalizedValue = m_Blender1Process;
                }

                if (m_mixPicTimer >= m_mixPicTotalTime)
                {
                    m_mixPicTimer = 0;

                    if (m_mixFood != null)
                        m_mixFood.transform.localScale = new Vector3(-m_mixFood.transform.localScale.x, m_mixFood.transform.localScale.y, m_mixFood.transform.localScale.z);
                }
                m_mixPicTimer += Time.deltaTime;

                m_Blender1Timer += Time.deltaTime;
            }
        }

        /// <summary>
        /// Only acts while mixing. When the agitator leaves the bowl, the finish flag is set, which
        /// stops both progress and stage changes, and the particle is shown. The step does not end
        /// here; ResetGame clears the flag.
        /// </summary>
        void OnAgitatorHoverOut(GameObject go)
        {
            if (!m_isOnBlender1Mix)
            {
                return;
            }
            switch (go.name)
            {
                case "Agitator":
                    if (m_selecetElectric)
                    {
                        mix.GetComponent<DynamicAsset>().url = "4MarshmallowWands/5/blender1.png";
                    }
                    print("碗中离开!!!!!!!!!!!!!!!!!");
                    m_isBlender1Finish = true;
                    m_particle.SetActive(true);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Each agitator hover event over the bowl resumes mixing and runs Blender1Mix once, so the
        /// stage sprite is only as current as the latest hover.
        /// </summary>
        void OnBowlHover(GameObject go)
        {
            switch (go.name)
            {
                case "Agitator":
                    if (m_selecetElectric)
                    {
                        mix.GetComponent<DynamicAsset>().url = "4MarshmallowWands/5/blender1_0.png";
                    }
                    m_isOnBlender1Mix = true;
                    Blender1Mix();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The first call only shows the empty bar. Later calls pick the bowl sprite by progress:
        /// above 0 and below 0.25 gives stage _1, below 0.5 gives _2, below 0.75 gives _3 with
        /// Star1, at least 0.75 gives _4 with Star2, and 1 ends the step. For colour 2 at progress
        /// 0.6, the path is mixture2_3.png.
        /// </summary>
        void Blender1Mix()
        {
            if (m_isBlender1Finish)
            {
                return;
            }
            Sequence sequence = DOTween.Sequence();
            if (!m_isBlender1Trigger)
            {
                m_isBlender1Trigger = true;
                //搅拌进度条
                if (progressSlider1 != null && progressSlider1.GetComponent<Slider>())
                {
                    progressSlider1.GetComponent<Slider>().value = 0;
                    progressSlider1.SetActive(true);
                }
            }
            else if (m_isOnBlender1Mix)
            {
                // Checked first so that the 0.75 branch, whose upper bound is open, never sees a
                // full bar.
                if (m_Blender1Process >= 1)
                {
                    m_isBlender1Finish = true;
                    if (m_mixFood != null)
                    {
                        // The wobble may have left the sprite mirrored, so a positive x scale is
                        // restored before the step ends.
                        if (m_mixFood.transform.localScale.x < 0)
                        {
                            m_mixFood.transform.localScale = new Vector3(-m_mixFood.transform.localScale.x, m_mixFood.transform.localScale.y, m_mixFood.transform.localScale.z);
                        }
                    }
                    StepEnd();
                    return;
                }
                if (m_Blender1Process >= 0.75f)
                {
                    if (m_slider1Star2 != null)
                    {
                        m_slider1Star2.SetActive(true);
                    }
                    string name = "4MarshmallowWands/5/mixture" + seletColor + "_4.png";
                    Vector2 newPos = new Vector2() + new Vector2(0.05f, -0.4f);
                    bowl.GetComponent<Container>().PourFood(true, 0.5f, 0);

                    m_mixFood = bowl.GetComponent<Container>().AddFood(name, null, true, false, 0.1f, newPos, new Vector3(1f, 1f, 1f));

                    m_mixFood.transform.localPosition = new Vector3(0, 0, 0);
                }
                if (m_Blender1Process >= 0.5f && m_Blender1Process < 0.75f)
                {
                    if (m_slider1Star1 != null)
                    {
                        m_slider1Star1.SetActive(true);
                    }
                    string name = "4MarshmallowWands/5/mixture" + seletColor + "_3.png";
                    Vector2 newPos = new Vector2() + new Vector2(0.05f, -0.4f);
                    bowl.GetComponent<Container>().PourFood(true, 0.5f, 0);
                    m_mixFood = bowl.GetComponent<Container>().AddFood(name, null, true, false, 0.1f, newPos, new Vector3(1f, 1f, 1f));
                    m_mixFood.transform.localPosition = new Vector3(0, 0, 0);
                }
                if (m_Blender1Process >= 0.25f && m_Blender1Process < 0.5f)
                {
                    string name = "4MarshmallowWands/5/mixture" + seletColor + "_2.png";
                    Vector2 newPos = new Vector2() + new Vector2(0.05f, -0.4f);
                    bowl.GetComponent<Container>().PourFood(true, 0.5f, 0);
                    m_mixFood = bowl.GetComponent<Container>().AddFood(name, null, true, false, 0.1f, newPos, new Vector3(1f, 1f, 1f));
                    m_mixFood.transform.localPosition = new Vector3(0, 0, 0);
                }
                // Progress of exactly 0 matches no range, so the bowl keeps its current sprite;
                // the separate mixture object is hidden only in this first stage.
                if (m_Blender1Process < 0.25f && m_Blender1Process > 0)
                {
                    mixture.SetActive(false);
                    string name = "4MarshmallowWands/5/mixture" + seletColor + "_1.png";
                    Vector2 newPos = new Vector2() + new Vector2(0.05f, -0.4f);
                    bowl.GetComponent<Container>().PourFood(true, 0.5f, 0);
                    m_mixFood = bowl.GetComponent<Container>().AddFood(name, null, true, false, 0.1f, newPos);
                    m_mixFood.transform.localPosition = new Vector3(0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Hides the bar, stops the agitator from being dragged and flies it out before handing
        /// over to StepBase.
        /// </summary>
        protected override void StepEnd()
        {
            if(progressSlider1){
                progressSlider1.SetActive(false);
            }           
            if (agitator != null)
            {
                agitator.GetComponent<MySpriteDrag>().enabled = false;
                Moveout(agitator, 0.8f, false, 10);
            }
            base.StepEnd();
        }

        /// <summary>
        /// Returns all mixing state to what Start set up, colour sprite included, and clears the
        /// trigger so the next bowl hover shows the bar again from zero.
        /// </summary>
        void ResetGame()
        {
            m_particle.SetActive(false);
            //搅拌进度条
            m_isBlender1Finish = false;
            m_isOnBlender1Mix = false;
            progressSlider1.SetActive(false);
            m_slider1Star1 = progressSlider1.transform.Find("Star1").gameObject;
            m_slider1Star2 = progressSlider1.transform.Find("Star2").gameObject;
            m_slider1Star1.SetActive(false);
            m_slider1Star2.SetActive(false);
            m_Blender1Timer = 0;
            m_Blender1Process = 0;
            progressSlider1.GetComponent<Slider>().normalizedValue = 0f;
            m_isBlender1Trigger = false;
            mixture.SetActive(true);

            string name = "4MarshmallowWands/4/color"+seletColor+".png";
            Vector2 newPos = new Vector2() + new Vector2(0.05f, -0.4f);
            bowl.GetComponent<Container>().PourFood(true, 0.5f, 0);
            m_mixFood = bowl.GetComponent<Container>().AddFood(name, null, true, false, 0.1f, newPos);
            m_mixFood.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
            m_mixFood.GetComponent<SpriteRenderer>().sortingOrder = 10;
            m_mixFood.transform.localPosition = new Vector3(0, 0, 0);
        }

        /// <summary>
        /// The next button hands over to step 5.
        /// </summary>
        void nextButtonClick()
        {
            goStep(5);
        }
    }
}
