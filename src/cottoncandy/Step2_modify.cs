/*
 * Runs a cotton-candy coloring step in which colored sugar jars are poured into a machine one at a
 * time and a stick collects each color as a layer. Hover events from the machine's PourLogic route
 * jar and stick names into PourSugar and StickLogic, and Update advances the pour progress bar and
 * flips the mixing sprites every frame. When a pour reaches 65%, nextStepClick appears.
 * NextStepClick then increments clickCount, loads that color's machine sprites through ChangeState
 * and arms one finish flag, which the next stick hover consumes. The fifth color's stick sequence
 * moves the props out and calls StepEnd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace cottoncandy
{
    /// <summary>
    /// Members used here but not declared in this class, such as _nextButtonClick, menuLayer,
    /// itemsortingLayerName, Movein, Moveout, goStep and StepEnd, come from StepBase or its
    /// ancestors.
    /// </summary>
    public class Step2_modify : StepBase
    {


        /// <summary>
        /// Mold number passed to StickLogic, which builds each layer's image path from it; for
        /// example 2 gives "2cottoncandy/3/2/1.png" for the first layer.
        /// </summary>
        public int selectMold;
        /// <summary>
        /// Added to target's world position to get the point each jar jumps to before tilting.
        /// </summary>
        public Vector3 targetOffset = Vector3.zero;
        /// <summary>
        /// Degrees added to the jar's local Z rotation to tip it; EndPour subtracts the same
        /// amount, so the two stay paired.
        /// </summary>
        public float rotateAngle = 90f;
        public float pourTime = 3f;
      

        public GameObject machine;
        /// <summary>
        /// Current jar, reassigned by PourSugar and read by EndPour and SwitcherChange.
        /// </summary>
        public GameObject sugar;
        public GameObject stick;
   
        /// <summary>
        /// Jars in cup order: PourSugar uses cup number minus one, so red is element 0, and the
        /// stick sequences raise elements 1 to 4 to bring the next jar into view, so the list needs
        /// five entries.
        /// </summary>
        public List<GameObject> sugarList = new List<GameObject>();

        /// <summary>
        /// World anchor that each jar jumps toward.
        /// </summary>
        public GameObject target;

        public GameObject triggle;

        /// <summary>
        /// Optional progress bar; every use checks it for null and for a Slider, and its child
        /// "Star1" is the marker shown once a pour reaches 65%.
        /// </summary>
        public GameObject progressSlider;
        GameObject m_sliderStar1;
        /// <summary>
        /// Seconds of pouring that fill the bar: progress is m_pourTime / 8, so the 65% threshold
        /// arrives after 5.2 seconds and the automatic end after 8.
        /// </summary>
        private float m_pourTotalTime = 8f;//浇注时间
        /// <summary>
        /// Interval in seconds between flips of the mixing sprites in MixFood.
        /// </summary>
        private float m_time = 0.4f;
        public GameObject cart;
        /// <summary>
        /// Prompt shown by PourProgress at 65% and hidden again by NextStepClick.
        /// </summary>
        public GameObject nextStepClick;

        /// <summary>
        /// Set only by SwitcherChange; it gates the red cup alone, and the other cups pour
        /// regardless.
        /// </summary>
        private bool m_isSwitcherOn;


        /// <summary>
        /// True from the end of the jar's tilt until the bar fills or NextStepClick runs; while it
        /// is set, PourProgress advances and PourSugar ignores new jars.
        /// </summary>
        private bool m_isPourSugar;
        private bool m_isPourSugarFinish;
        private bool m_canGotoNextSetp;

        GameObject cover;
        public GameObject switchObj;

        GameObject top;

        float m_pourTime;
        float m_pourProcess;

        //定义糖果点击个数
        private int clickCount;

        /// <summary>
        /// Pour particle of the current jar, created in PourSugar and stopped in EndPour, which
        /// dereferences it, so a pour must have started before EndPour runs.
        /// </summary>
        private GameObject m_particle;
        /// <summary>
        /// Latest rising-sugar effect created by NextStepClick; each click replaces the reference.
        /// </summary>
        private GameObject m_particle_01;

        /// <summary>
        /// One flag per color, set by NextStepClick from clickCount and cleared by StickLogic as
        /// soon as it starts that color's stick animation.
        /// </summary>
        bool isRedFinish;
        bool isPinkFinish;
        bool isYellowFinish;
        bool isBlueFinish;
        bool isPurpleFinish;


        /// <summary>
        /// Keeps the ding and star from repeating every frame once progress passes 65%;
        /// NextStepClick clears it for the next pour.
        /// </summary>
        bool m_isShowDing;

        /// <summary>
        /// Back and front sprites of the newest color stage, replaced on each ChangeState call;
        /// MixFood flips whichever pair is current.
        /// </summary>
        GameObject mixFood1;
        GameObject mixFood2;
        /// <summary>
        /// MixFood toggle: false means a flip is due this frame; it turns true after flipping and
        /// back to false when timer passes m_time.
        /// </summary>
        bool m_ColorChange;

        float timer;

        /// <summary>
        /// Wires the hover and next-button callbacks, empties the bar, points the touch guide at
        /// the switch and slides the cart, cover and machine in. The cover must be a direct child
        /// named "cover", or Find returns null and .gameObject throws.
        /// </summary>
        void Start()
        {
            cover = transform.Find("cover").gameObject;
            machine.GetComponent<PourLogic>().OnHoverEvent += OnMachineHover;
            _nextButtonClick += nextButtonClick;

            //init process
            if (progressSlider != null && progressSlider.GetComponent<Slider>())
            {
                // Star1 is looked up only here, and PourProgress and RestProcess use it, so they
                // rely on this branch having run.
                m_sliderStar1 = progressSlider.transform.Find("Star1").gameObject;
                progressSlider.GetComponent<Slider>().normalizedValue = 0f;
            }

            //引导Camera点击switch
            GuideManager.Instance.ShowGuideTouch(switchObj.transform.position);//show guide
            Movein(cart, 0.8f, 10f);
            Movein(cover, 0.8f, 10f);
            Movein(machine, 0.8f, 10f);
        }

        /// <summary>
        /// Effect played when each stick sequence sparkles.
        /// </summary>
        public GameObject m_Particle;

        /// <summary>
        /// PourProgress does nothing unless a pour is active, while MixFood advances its timer on
        /// every frame.
        /// </summary>
        private void Update()
        {
            PourProgress();
            
            MixFood();
        }



        /// <summary>
        /// Mirrors both mixing sprites horizontally about every m_time seconds. With m_time 0.4,
        /// one frame flips and sets the flag; timer then grows until it exceeds 0.4, resets to zero
        /// and clears the flag, so the next frame flips again. The flag is set even while the
        /// sprites are null, so the rhythm keeps running before ChangeState first assigns them.
        /// </summary>
        void MixFood()
        {
            if (!m_ColorChange)
            {
                if (mixFood1 != null && mixFood2!=null)
                { 
                    mixFood1.transform.localScale = new Vector3(-mixFood1.transform.localScale.x, mixFood1.transform.localScale.y, mixFood1.transform.localScale.z);
                    mixFood2.transform.localScale = new Vector3(-mixFood2.transform.localScale.x, mixFood2.transform.localScale.y, mixFood2.transform.localScale.z);
                }
                m_ColorChange = true;
            }
            timer += Time.deltaTime;
            if (timer > m_time)
            {
                timer = 0f;
                m_ColorChange = false;
            }
        }

        /// <summary>
        /// Coroutine form of a single flip: mirrors both sprites once, waits for the end of the
        /// frame and finishes.
        /// </summary>
        IEnumerator E_MixFood()
        {
            if (mixFood1 != null && mixFood2 != null)
            {
                mixFood1.transform.localScale = new Vector3(-mixFood1.transform.localScale.x, mixFood1.transform.localScale.y, mixFood1.transform.localScale.z);
                mixFood2.transform.localScale = new Vector3(-mixFood2.transform.localScale.x, mixFood2.transform.localScale.y, mixFood2.transform.localScale.z);
            }

            yield return new WaitForEndOfFrame();
        }


        /// <summary>
        /// 倒糖过程
        /// </summary>
        void PourProgress()
        {
            if (m_isPourSugar)
            {
                m_pourTime += Time.deltaTime;
                // Progress is clamped at 1: after 6 seconds it is 6 / 8 = 0.75, and after 9
                // seconds the ratio 1.125 becomes 1.
                m_pourProcess = m_pourTime / m_pourTotalTime >= 1 ? 1 : m_pourTime / m_pourTotalTime;
                if (progressSlider != null && progressSlider.GetComponent<Slider>())
                {
                    progressSlider.GetComponent<Slider>().normalizedValue = m_pourProcess;
                }
                // From 65% on, the button is re-enabled every frame, while the star and ding run
                // once because of m_isShowDing.
                if (m_pourProcess >= 0.65f)
                {
                    nextStepClick.SetActive(true);
                    if (!m_isShowDing)
                    {
                        m_sliderStar1.SetActive(true);
                        m_isShowDing = true;
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding);
                    }
                }

                if (m_pourProcess >= 1f)
                {
                    // Clearing m_isPourSugar before EndPour stops this branch from running again
                    // next frame, and RestProcess then zeroes the counters so the next jar starts
                    // from an empty bar.
                    m_isPourSugar = false;
                    EndPour();
                    RestProcess();
                }
            }
        }

        /// <summary>
        /// 恢复进度条
        /// </summary>
        void RestProcess()
        {
            if (progressSlider != null && progressSlider.GetComponent<Slider>())
            {
                // The counters are zeroed together with the bar, and then the bar and star are
                // hidden until PourSugar shows the bar again.
                m_pourTime = 0f;
                m_pourProcess = 0f;
                progressSlider.GetComponent<Slider>().value = 0f;
                m_sliderStar1.SetActive(false);
                progressSlider.SetActive(false);
            }
        }


        /// <summary>
        /// Dispatches on the hovered object's name and ignores any name outside the six listed.
        /// Only the red cup waits for the switch, and it also removes the move guide that
        /// SwitcherChange showed.
        /// </summary>
        void OnMachineHover(GameObject go)
        {
            switch (go.name)
            {
                case "cup_red":
                    if (m_isSwitcherOn)
                    { 
                        GuideManager.Instance.RemoveGuideMove();
                        PourSugar(1);
                    }
                    break;
                case "cup_pink":
                    PourSugar(2);
                    break;
                case "cup_yellow":
                    PourSugar(3);
                    break;
                case "cup_blue":
                    PourSugar(4);
                    break;
                case "cup_purple":
                    PourSugar(5);
                    break;
                case "stick":
                    // The stick always passes selectMold; the finish flags, not this call, decide
                    // which layer is collected.
                    StickLogic(selectMold);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds the colored layers on the stick. Layer objects are nested: child "1" of the stick
        /// holds "2", which holds "3", and so on to "5", and all five are resolved on every call
        /// even if no flag is set. For each armed flag, it loads the layer image for mold index,
        /// fades the layer in while stepping the machine sprites through stages 2 to 4, then lifts
        /// the stick, sparkles and sends it aside. The fifth color finishes the step instead.
        /// </summary>
        void StickLogic(int index)
        {
            GameObject toumingFoodRed = stick.transform.Find("1").gameObject;
            GameObject toumingFoodPink = toumingFoodRed.transform.Find("2").gameObject;
            GameObject toumingFoodYellow = toumingFoodPink.transform.Find("3").gameObject;
            GameObject toumingFoodBlue = toumingFoodYellow.transform.Find("4").gameObject;
            GameObject toumingFoodPurple = toumingFoodBlue.transform.Find("5").gameObject;
            // Red layer timeline: the fades reach 0.4 at 4 s, 0.75 at 6 s, 0.9 at 8 s and 1 at 9
            // s; a 1 s pause, a 0.4 s lift, a 2 s pause and a 0.4 s exit bring the stick offstage
            // at about 12.8 s.
            if (isRedFinish)
            { 
                toumingFoodRed.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + index + "/1.png";


                // Each OnComplete here is attached to the fade tween itself, so its body runs when
                // that fade ends inside the sequence, not when the whole sequence ends.
                Sequence mySeq1= DOTween.Sequence();
                mySeq1.Append(toumingFoodRed.GetComponent<SpriteRenderer>().DOFade(0.4f, 4).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    // Stages 2, 3 and 4 follow the first three fades, so the machine's sprite pair
                    // advances in step with the layer's opacity.
                    ChangeState(2);
                }));
                mySeq1.Append(toumingFoodRed.GetComponent<SpriteRenderer>().DOFade(0.75f, 2).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    ChangeState(3);
                }));
                mySeq1.Append(toumingFoodRed.GetComponent<SpriteRenderer>().DOFade(0.9f, 2).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    ChangeState(4);
                }));
                mySeq1.Append(toumingFoodRed.GetComponent<SpriteRenderer>().DOFade(1f, 1).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    // Dragging stays off from full opacity until the exit move completes, so only
                    // the sequence moves the stick in between.
                    stick.GetComponent<MySpriteDrag>().canDrag = false;
                    stick.GetComponent<MySpriteDrag>().SetDefaultRotation();

                }));

                mySeq1.AppendInterval(1);
                
                mySeq1.Append(stick.transform.DOLocalMove(new Vector3(0f, 2f, 0f), 0.4f));
              
                // Separate timer started in the same frame as mySeq1: its 10 s callback lands as
                // the 1 s pause ends and the lift begins, adding the sparkle, the sound and an
                // upright rotation alongside the lift.
                Sequence mySeqDelay1 = DOTween.Sequence();
                mySeqDelay1.AppendInterval(10f).OnComplete(() => {
                m_Particle.GetComponent<Particle2DSystem>().Play();
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling);
                stick.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.4f);
                });
                mySeq1.AppendInterval(2);
                // After the exit, the stick is turned to 90 degrees and made draggable again, and
                // the next jar (sugarList[1] for red) is raised into view.
                mySeq1.Append(stick.transform.DOLocalMove(new Vector3(10f, 0.6f, 0f), 0.4f).OnComplete(() => {
                stick.transform.eulerAngles = new Vector3(0, 0, 90);
                stick.GetComponent<MySpriteDrag>().canDrag = true;
                sugarList[1].transform.DOLocalMove(new Vector3(0f, 2f, 0f), 0.3f);
                AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);

                }));
                // Because the flag is cleared at once, another stick hover before the next
                // NextStepClick starts nothing.
                isRedFinish = false;
                    // Each color records its own MenuLayer constant, and the call is skipped when
                    // menuLayer is absent.
                    if (menuLayer)
                        menuLayer.MakeFinish(MenuLayer.pinksugar30g);
            }

            // Same timeline as red, using layer "2", image 2.png and raising sugarList[2] at the
            // end.
            if (isPinkFinish)
            {
                toumingFoodPink.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + index + "/2.png";
                
                Sequence mySeq2 = DOTween.Sequence();
                mySeq2.Append(toumingFoodPink.GetComponent<SpriteRenderer>().DOFade(0.4f, 4).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    ChangeState(2);
                }));
                mySeq2.Append(toumingFoodPink.GetComponent<SpriteRenderer>().DOFade(0.75f, 2).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    ChangeState(3);
                }));
                mySeq2.Append(toumingFoodPink.GetComponent<SpriteRenderer>().DOFade(0.9f, 2).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    ChangeState(4);
                }));
                mySeq2.Append(toumingFoodPink.GetComponent<SpriteRenderer>().DOFade(1f, 1).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    stick.GetComponent<MySpriteDrag>().canDrag = false;
                    stick.GetComponent<MySpriteDrag>().SetDefaultRotation();

                }));

                mySeq2.AppendInterval(1f);
                mySeq2.Append(stick.transform.DOLocalMove(new Vector3(0f, 2f, 0f), 0.4f));
                Sequence mySeqDelay2 = DOTween.Sequence();
                mySeqDelay2.AppendInterval(10f).OnComplete(() =>
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling);
                    m_Particle.GetComponent<Particle2DSystem>().Play();
                    stick.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.4f);
                });
                mySeq2.AppendInterval(2f);
                mySeq2.Append(stick.transform.DOLocalMove(new Vector3(10f, 0.6f, 0f), 0.4f).OnComplete(() => {
                stick.GetComponent<MySpriteDrag>().canDrag = true;
                stick.transform.eulerAngles = new Vector3(0, 0, 90);
                sugarList[2].transform.DOLocalMove(new Vector3(0f, 2f, 0f), 0.3f);
                AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);

                }));
                isPinkFinish = false;
                    if (menuLayer)
                        menuLayer.MakeFinish(MenuLayer.softpinksugar30g);
                }
            // Third color: layer "3", image 3.png, raising sugarList[3].
            if (isYellowFinish)
            {
                toumingFoodYellow.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + index + "/3.png";
                
                Sequence mySeq3 = DOTween.Sequence();
                mySeq3.Append(toumingFoodYellow.GetComponent<SpriteRenderer>().DOFade(0.4f, 4).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    ChangeState(2);
                }));
                mySeq3.Append(toumingFoodYellow.GetComponent<SpriteRenderer>().DOFade(0.75f, 2).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    ChangeState(3);
                }));
                mySeq3.Append(toumingFoodYellow.GetComponent<SpriteRenderer>().DOFade(0.9f, 2).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    ChangeState(4);
                }));
                mySeq3.Append(toumingFoodYellow.GetComponent<SpriteRenderer>().DOFade(1f, 1).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    stick.GetComponent<MySpriteDrag>().canDrag = false;
                    stick.GetComponent<MySpriteDrag>().SetDefaultRotation();

                }));

                mySeq3.AppendInterval(1f);
                mySeq3.Append(stick.transform.DOLocalMove(new Vector3(0f, 2f, 0f), 0.4f));
                Sequence mySeqDelay3 = DOTween.Sequence();
                mySeqDelay3.AppendInterval(10f).OnComplete(() =>
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling);
                    m_Particle.GetComponent<Particle2DSystem>().Play();
                    stick.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.4f);
                });
                mySeq3.AppendInterval(2f);
                mySeq3.Append(stick.transform.DOLocalMove(new Vector3(10f, 0.6f, 0f), 0.4f).OnComplete(() => {
                    stick.GetComponent<MySpriteDrag>().canDrag = true;
                    stick.transform.eulerAngles = new Vector3(0, 0, 90);
                    sugarList[3].transform.DOLocalMove(new Vector3(0f, 2f, 0f), 0.3f);
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);

                }));
                isYellowFinish = false;
                    if (menuLayer)
                        menuLayer.MakeFinish(MenuLayer.yellowsugar30g);
                }
            // Fourth color: layer "4", image 4.png, raising sugarList[4], the last jar.
            if (isBlueFinish)
            {
                toumingFoodBlue.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + index + "/4.png";
                Sequence mySeq4 = DOTween.Sequence();
                mySeq4.Append(toumingFoodBlue.GetComponent<SpriteRenderer>().DOFade(0.4f, 4).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    ChangeState(2);
                }));
                mySeq4.Append(toumingFoodBlue.GetComponent<SpriteRenderer>().DOFade(0.75f, 2).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    ChangeState(3);
                }));
                mySeq4.Append(toumingFoodBlue.GetComponent<SpriteRenderer>().DOFade(0.9f, 2).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    ChangeState(4);
                }));
                mySeq4.Append(toumingFoodBlue.GetComponent<SpriteRenderer>().DOFade(1f, 1).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    stick.GetComponent<MySpriteDrag>().canDrag = false;
                    stick.GetComponent<MySpriteDrag>().SetDefaultRotation();

                }));

                mySeq4.AppendInterval(1f);
                mySeq4.Append(stick.transform.DOLocalMove(new Vector3(0f, 2f, 0f), 0.4f));
                Sequence mySeqDelay4 = DOTween.Sequence();
                mySeqDelay4.AppendInterval(10f).OnComplete(() =>
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling);
                    m_Particle.GetComponent<Particle2DSystem>().Play();
                    stick.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.4f);
                });
                mySeq4.AppendInterval(2f);
                mySeq4.Append(stick.transform.DOLocalMove(new Vector3(10f, 0.6f, 0f), 0.4f).OnComplete(() => {
                    stick.GetComponent<MySpriteDrag>().canDrag = true;
                    stick.transform.eulerAngles = new Vector3(0, 0, 90);
                    sugarList[4].transform.DOLocalMove(new Vector3(0f, 2f, 0f), 0.3f);
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);

                }));
                isBlueFinish = false;
                    if (menuLayer)
                        menuLayer.MakeFinish(MenuLayer.greensugar30g);
                }

            // Final color: there is no lift or exit, and the step is wrapped up when this sequence
            // ends.
            if (isPurpleFinish)
            {
                toumingFoodPurple.GetComponent<DynamicAsset>().url = "2cottoncandy/3/" + index + "/5.png";

                Sequence mySeq5 = DOTween.Sequence();
                mySeq5.Append(toumingFoodPurple.GetComponent<SpriteRenderer>().DOFade(0.4f, 4).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    ChangeState(2);
                }));
                mySeq5.Append(toumingFoodPurple.GetComponent<SpriteRenderer>().DOFade(0.75f, 2).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    ChangeState(3);
                }));
                mySeq5.Append(toumingFoodPurple.GetComponent<SpriteRenderer>().DOFade(0.9f, 2).OnComplete(() => {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    ChangeState(4);
                }));
                mySeq5.Append(toumingFoodPurple.GetComponent<SpriteRenderer>().DOFade(1f, 1).OnComplete(() =>
                {

                    machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.1f);
                    stick.GetComponent<MySpriteDrag>().canDrag = false;
                    stick.GetComponent<MySpriteDrag>().SetDefaultRotation();

                }));
                // AppendInterval returns the sequence, so this OnComplete belongs to mySeq5 and
                // fires after the 9 s of fades plus 0.6 s, at about 9.6 s; it moves the machine
                // and cart out, resets the stick pose and calls StepEnd.
                mySeq5.AppendInterval(0.6f).OnComplete(() =>
                {
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bling);
                    m_Particle.GetComponent<Particle2DSystem>().Play();
                    Moveout(machine, 0.4f, false, -10f);
                    Moveout(cart, 0.4f, false, -10f);
                    stick.transform.localPosition = new Vector3(0, 0.25f, 0);
                    stick.transform.localEulerAngles = new Vector3(0, 0, 0);
                    StepEnd();
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_wow_the_colors);
                });
                isPurpleFinish = false;
                if (menuLayer)
                    menuLayer.MakeFinish(MenuLayer.purplesugar30g);
            }
        }


        /// <summary>
        /// 糖罐子倒动画
        /// </summary>
        /// <param name="index"></param>
        void PourSugar(int index)
        {
            // Only one jar pours at a time: a hover while m_isPourSugar is set returns here, and
            // the flag is set only after the tilt finishes.
            if (m_isPourSugar)
                return;
            // Cup numbers 1 to 5 map to list elements 0 to 4, and the chosen jar becomes the
            // shared sugar field that EndPour later tips back.
            sugar = sugarList[index - 1].gameObject;
            top = sugar.transform.Find("sugar_up").gameObject;
            // The lid is reparented to this object's parent, so the jar's own movement no longer
            // carries it while it animates away.
            top.transform.parent = transform.parent;
            top.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
            print("------------------------");

            Moveout(top, 0.6f, true, -5f);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bottle_open);



            if (progressSlider != null && progressSlider.GetComponent<Slider>())
            {
                progressSlider.GetComponent<Slider>().value = 0f;
                progressSlider.SetActive(true);
            }

            // Before the jump, auto-return and dragging are turned off and the pose is reset;
            // DOKill stops any tween already on the jar's transform, and sortingOrder 200 draws
            // the jar above other items during the flight.
            sugar.GetComponent<MySpriteDrag>().releaseAutoBack = false;
            sugar.GetComponent<SpriteRenderer>().sortingOrder = 200;
            sugar.transform.DOKill();
            sugar.GetComponent<MySpriteDrag>().SetDefaultRotation();
            sugar.GetComponent<MySpriteDrag>().SetDefaultScale();
            sugar.GetComponent<MySpriteDrag>().enabled = false;
            

            Sequence mySeq = DOTween.Sequence();
            // Append returns the sequence, so SetDelay postpones the whole sequence by 0.2 s; the
            // jump uses power 1, one hop and 1 s.
            mySeq.Append(sugar.transform.DOJump(target.transform.position + targetOffset, 1f, 1, 1f)).SetDelay(0.2f);
            // This OnComplete is on the sequence too, so pouring starts only after both the jump
            // and the 0.5 s tilt, roughly 1.7 s after the hover.
            mySeq.Append(sugar.transform.DORotate(new Vector3(0, 0, rotateAngle), 0.5f, RotateMode.LocalAxisAdd)).OnComplete(() =>
            {
                m_isPourSugar = true;
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_pour_cereal,1,true);
                sugar.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
                sugar.GetComponent<SpriteRenderer>().sortingOrder = 40;
                // pour
                if (index == 1)
                {
                    m_particle = Instantiate(Resources.Load("Prefab/RedSugar")) as GameObject;
                }
                else if (index == 2)
                {
                    m_particle = Instantiate(Resources.Load("Prefab/PinkSugar")) as GameObject;
                }
                else if (index == 3)
                {
                    m_particle = Instantiate(Resources.Load("Prefab/YellowSugar")) as GameObject;
                }
                else if (index == 4)
                {
                    m_particle = Instantiate(Resources.Load("Prefab/BlueSugar")) as GameObject;
                }
                else if (index == 5)
                {
                    m_particle = Instantiate(Resources.Load("Prefab/PurpleSugar")) as GameObject;
                }
                // OnMachineHover passes only 1 to 5, so one of the branches above has created the
                // particle; it is parented to the jar at its "trigger" child so it moves with the
                // jar.
                m_particle.transform.SetParent(sugar.transform);
                m_particle.transform.localPosition = sugar.transform.Find("trigger").transform.localPosition + new Vector3(0, 0, 0);
                m_particle.GetComponent<Particle2DSystem>().sortingLayerName = itemsortingLayerName;
                m_particle.GetComponent<Particle2DSystem>().sortingOrder = 40;
                // The machine's sugar uses the cup number as its file name (cup 3 gives
                // "2cottoncandy/3/3.png"), and order 50 draws it above the particle's 40.
                string spriteRes = "2cottoncandy/3/" + index + ".png";
                GameObject sugarGo = machine.GetComponent<Container>().AddFood(spriteRes, null, true, false, 3f, Vector2.zero, Vector3.zero, -1);
                sugarGo.GetComponent<SpriteRenderer>().sortingOrder = 50;
                sugarGo.transform.localPosition = new Vector3(0f, 0.72f, 0f);
            });
        }

        /// <summary>
        /// end pour some thing
        /// </summary>
        void EndPour()
        {
            // Stops the looping pour sound and the particle; the component is also disabled, so
            // the effect stays stopped while still attached to the jar.
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pour_cereal);

            m_particle.GetComponent<Particle2DSystem>().Stop(false);
            m_particle.GetComponent<Particle2DSystem>().enabled = false;

            // When NextStepClick calls this, clickCount has not yet been incremented, so the jar
            // is sent away unless five clicks have already happened; it tips back by the same
            // angle and leaves toward world x 10 with an overshooting ease, and only then is
            // m_particle cleared.
            if (clickCount != 5)
            {
                Sequence mySeq1 = DOTween.Sequence();
                mySeq1.Append(sugar.transform.DORotate(new Vector3(0, 0, -rotateAngle), 0.5f, RotateMode.LocalAxisAdd));
                mySeq1.Append(sugar.transform.DOMove(new Vector3(10f, 0f, 0f), 0.5f).SetEase(Ease.InOutBack)).OnComplete(() =>
                {
                    m_particle = null;
                });
            }

        }

        /// <summary>
        /// Switch handler: swaps the switch image, slides the cover off, arms the red cup and
        /// replaces the touch guide with a move guide once the current jar has risen 2 units. sugar
        /// must already reference a jar here, because this runs before any PourSugar call assigns
        /// it.
        /// </summary>
        public void SwitcherChange(GameObject go)
        {
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_open_close_door);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_uh);
            go.GetComponent<DynamicAsset>().url = "2cottoncandy/3/machine_off.png";
            
            Moveout(cover, 0.8f, false, -10);
            m_isSwitcherOn = true;
            //引导switch动画
            GuideManager.Instance.RemoveGuideTouch();
            sugar.transform.DOLocalMove(new Vector3(0, 2f, 0), 0.2f).SetEase(Ease.OutSine).OnComplete(() => { GuideManager.Instance.ShowGuideMove(sugar.transform.position, machine.transform.position); }); ;
        }


        void nextButtonClick()
        {
            // Registered on _nextButtonClick in Start.
            goStep(3);
        }


        /// <summary>
        /// 点击提示界面，进入下个阶段
        /// </summary>
        public void NextStepClick()
        {
            // Ends the current color. Clearing m_isShowDing lets the next pour ring and show the
            // star again, and the freezer loop started here is stopped by the stick sequence that
            // follows.
            m_isShowDing = false;
            AudioManager.Instance.PlayMusic(SoundConfig.Sound_freezer_running,1,true);
            nextStepClick.SetActive(false);
            // With the bar present, a pour that filled it has already run EndPour and had
            // m_pourProcess zeroed by RestProcess, so a non-zero value means a pour is still under
            // way and is ended here.
            if (m_pourProcess != 0f)
            {
                EndPour();
            }
            m_isPourSugar = false;
            RestProcess();

            // Each click advances to the next color: the second click creates PinkSugarUp, loads
            // the "2_4.png" back and up sprites and arms isPinkFinish. Counts above 5 create no
            // particle and arm no flag.
            clickCount++;
            //粒子特效
            if (clickCount == 1)
            {
                m_particle_01 = Instantiate(Resources.Load("Prefab/SugarParticle/RedSugarUp")) as GameObject;
                m_particle_01.transform.parent = machine.transform;
                m_particle_01.transform.localPosition = Vector3.zero;
            }
            else if (clickCount == 2)
            {
                m_particle_01 = Instantiate(Resources.Load("Prefab/SugarParticle/PinkSugarUp")) as GameObject;
                m_particle_01.transform.parent = machine.transform;
                m_particle_01.transform.localPosition = Vector3.zero;
            }
            else if (clickCount == 3)
            {
                m_particle_01 = Instantiate(Resources.Load("Prefab/SugarParticle/YellowSugarUp")) as GameObject;
                m_particle_01.transform.parent = machine.transform;
                m_particle_01.transform.localPosition = Vector3.zero;
            }
            else if (clickCount == 4)
            {
                m_particle_01 = Instantiate(Resources.Load("Prefab/SugarParticle/BlueSugarUp")) as GameObject;
                m_particle_01.transform.parent = machine.transform;
                m_particle_01.transform.localPosition = Vector3.zero;
            }
            else if (clickCount == 5)
            {
                m_particle_01 = Instantiate(Resources.Load("Prefab/SugarParticle/PurpleSugarUp")) as GameObject;
                m_particle_01.transform.parent = machine.transform;
                m_particle_01.transform.localPosition = Vector3.zero;
            }

            machine.GetComponent<Container>().PourFood(closePourEffect: true, pourRate: 0.5f);
            // Brings the stick from its offstage x of 10 to local (1, 0.6, 0) over 0.3 s.
            stick.transform.DOLocalMove(new Vector3(1f, 0.6f, 0f), 0.3f);

            // Stage 1 loads the _4 sprite pair and fades it in through ColorShow.
            ChangeState(1);

            if (clickCount == 1)
            {
                isRedFinish = true;
            }
            else if (clickCount == 2)
            {
                isPinkFinish = true;
            }
            else if (clickCount == 3)
            {
                isYellowFinish = true;
            }
            else if (clickCount == 4)
            {
                isBlueFinish = true;
            }
            else if (clickCount == 5)
            {
                isPurpleFinish = true;
            }
            Debug.Log("clickCount**************************" + clickCount);
        }

        /// <summary>
        /// Swaps in a sprite pair for the current color at a stage: stage n loads suffix 5 − n, so
        /// stages 1 to 4 use _4 to _1. For example, clickCount 3 and stage 2 load
        /// "2cottoncandy/3/back/3_3.png" and "2cottoncandy/3/up/3_3.png". Both are added through
        /// Container.AddFood at local (0, 0.73, 0) and replace mixFood1 and mixFood2, so MixFood
        /// flips only the latest pair. Stage values outside 1 to 4 add nothing.
        /// </summary>
        void ChangeState(int stateCount)
        {

            if (stateCount == 1)
            {
                string spriteRes1 = "2cottoncandy/3/back/" + clickCount + "_4.png";
                mixFood1 = machine.GetComponent<Container>().AddFood(spriteRes1, null, true, false, 0.1f, new Vector2(0.05f, -0.4f), Vector3.zero, -1);
                mixFood1.transform.localPosition = new Vector3(0, 0.73f, 0);

                string spriteRes2 = "2cottoncandy/3/up/" + clickCount + "_4.png";
                mixFood2 = machine.GetComponent<Container>().AddFood(spriteRes2, null, true, false, 0.1f, new Vector2(0.05f, -0.4f), Vector3.zero, -1);
                mixFood2.transform.localPosition = new Vector3(0, 0.73f, 0);
                // Only stage 1 fades in; the later stages appear at once.
                ColorShow(mixFood1, mixFood2);

            }

            else if (stateCount == 2)
            {
                string spriteRes1 = "2cottoncandy/3/back/" + clickCount + "_3.png";
                mixFood1 = machine.GetComponent<Container>().AddFood(spriteRes1, null, true, false, 0.1f, new Vector2(0.05f, -0.4f), Vector3.zero, -1);
                mixFood1.transform.localPosition = new Vector3(0, 0.73f, 0);

                string spriteRes2 = "2cottoncandy/3/up/" + clickCount + "_3.png";
                mixFood2 = machine.GetComponent<Container>().AddFood(spriteRes2, null, true, false, 0.1f, new Vector2(0.05f, -0.4f), Vector3.zero, -1);
                mixFood2.transform.localPosition = new Vector3(0, 0.73f, 0);
            }
            else if (stateCount == 3)
            {
                string spriteRes1 = "2cottoncandy/3/back/" + clickCount + "_2.png";
                mixFood1 = machine.GetComponent<Container>().AddFood(spriteRes1, null, true, false, 0.1f, new Vector2(0.05f, -0.4f), Vector3.zero, -1);
                mixFood1.transform.localPosition = new Vector3(0, 0.73f, 0);

                string spriteRes2 = "2cottoncandy/3/up/" + clickCount + "_2.png";
                mixFood2 = machine.GetComponent<Container>().AddFood(spriteRes2, null, true, false, 0.1f, new Vector2(0.05f, -0.4f), Vector3.zero, -1);
                mixFood2.transform.localPosition = new Vector3(0, 0.73f, 0);
            }
            else if (stateCount == 4)
            {
                string spriteRes1 = "2cottoncandy/3/back/" + clickCount + "_1.png";
                mixFood1 = machine.GetComponent<Container>().AddFood(spriteRes1, null, true, false, 0.1f, new Vector2(0.05f, -0.4f), Vector3.zero, -1);
                mixFood1.transform.localPosition = new Vector3(0, 0.73f, 0);

                string spriteRes2 = "2cottoncandy/3/up/" + clickCount + "_1.png";
                mixFood2 = machine.GetComponent<Container>().AddFood(spriteRes2, null, true, false, 0.1f, new Vector2(0.05f, -0.4f), Vector3.zero, -1);
                mixFood2.transform.localPosition = new Vector3(0, 0.73f, 0);
            }


        }

        /// <summary>
        /// 糖果渐变渐变
        /// </summary>
        void ColorShow(GameObject mixFood1, GameObject mixFood2)
        {
            // The parameters shadow the fields of the same name. Each sprite is hidden, has its
            // alpha tweened to 0.2 over 1 s, is then shown and tweened to full over 3 s, so it
            // appears faintly after one second and is opaque after four; the two sequences run
            // side by side.
            if (mixFood1 && mixFood2)
            {
                Sequence mySeq1 = DOTween.Sequence();
                mixFood1.SetActive(false);
                mySeq1.Append(mixFood1.transform.GetComponent<SpriteRenderer>().DOFade(0.2f, 1).OnComplete(() =>
                {
                    mixFood1.SetActive(true);

                }));

                mySeq1.Append(mixFood1.transform.GetComponent<SpriteRenderer>().DOFade(1f, 3));

                Sequence mySeq2 = DOTween.Sequence();
                mixFood2.SetActive(false);
                mySeq2.Append(mixFood2.transform.GetComponent<SpriteRenderer>().DOFade(0.2f, 1).OnComplete(() =>
                {
                    mixFood2.SetActive(true);

                }));
                mySeq2.Append(mixFood2.transform.GetComponent<SpriteRenderer>().DOFade(1f, 3));
            }
        }
    }
}
