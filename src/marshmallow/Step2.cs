/*
 * Runs the sugar-dusting stage. The bowl and the ms object slide in, and dragging ms onto the bowl
 * fires the bowl's hover event, which starts m_Step1. After 1.1 seconds, m_Step1 removes the bowl,
 * swaps the ms image, disables dragging and shows a touch guide. From then on, Update paints onto
 * a RenderTexturePainter and its PaintCompleteChecker while the mouse is held, with ms following
 * the cursor. The step ends past 80 percent coverage.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

namespace marshmallow
{
    public class Step2 : StepBase
    {
        public int selectMold;
        public GameObject bowl;

        public GameObject ms;

        public GameObject mould;

        public GameObject flow;
        public GameObject targetPos;
        /// <summary>
        /// m_isShowGoodJob limits the menu mark and voice line to one time. m_isStep1Fish gates
        /// Update's painting.
        /// </summary>
        private bool m_isShowGoodJob = true;
        private bool m_isPanintSugarinish;
        private bool m_isStep1Fish;

        void Start()
        {
            _nextButtonClick += nextButtonClick;

            painter = GetComponentInChildren<RenderTexturePainter>();
            checker = GetComponentInChildren<PaintCompleteChecker>();
            // The checker is built from the painter's own texture, pen and brush scale, so its
            // progress measures what the painter erases.
            checker.SetDataByTexture((Texture2D)painter.sourceTexture, painter.penTex, painter.brushScale, 10);

            if (bowl)
            {
                bowl.GetComponent<PourLogic>().OnHoverEvent+=OnBowlHover;
                	
				Movein(bowl,0.8f,10,Vector3.zero);
            }
			if(ms && ms.GetComponent<MySpriteDrag>())
			{
				ms.GetComponent<MySpriteDrag>().OnBeginDragAction+=OnBeginDragActionFood;
				ms.GetComponent<MySpriteDrag>().OnEndDragAction+=OnEndDragActionFood;
				ms.GetComponent<MySpriteDrag>().OnTweenBackAction+=OnTweenBackActionFood;
				Movein(ms,0.8f,10,Vector3.zero);
				// Runs after the move-in, pointing the player from ms to the bowl.
				_moveinEndAction = () =>
				{
					GuideManager.Instance.ShowGuideMove(ms.transform.position,bowl.transform.position);
				};
			}

            if (mould)
            {
                mould.GetComponent<DynamicAsset>().url = "4MarshmallowWands/1/" + selectMold + ".png";
                mould.GetComponent<PourLogic>().OnHoverEvent += OnMouldHover;
            }

            if (flow)
            {
                // Pulses flow's alpha toward 0.5 forever. It is kept in m_tweener so the finish
                // can kill it.
                m_tweener = flow.transform.GetComponent<SpriteRenderer>().DOFade(0.5f, 1f).SetLoops(-1, LoopType.Yoyo);
            }
        }
        private RenderTexturePainter painter;
        private PaintCompleteChecker checker;
        Vector3 msPos;
        private bool m_isShowDust = false;
        private DG.Tweening.Tweener m_tweener;
        void Update()
        {
            // Nothing happens until m_Step1 sets this flag.
            if (m_isStep1Fish)
            {
                if (Input.GetMouseButton(0))
                {
                    painter.Drawing(Input.mousePosition);
                    checker.Drawing(Input.mousePosition);
                    msPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // ms sits up and to the right of the cursor at z minus 5, so it does not hide
                    // the painted point.
                    ms.transform.position = new Vector3(msPos.x + 0.8f, msPos.y + 0.7f, -5);
                    // Any progress starts the dust sound and flow and removes the touch guide.
                    // This repeats every frame while the mouse is held.
                    if (checker.Progress > 0)
                    {
                        AudioManager.Instance.PlayMusic(SoundConfig.Sound_Duster, 1, false, false);
                        GuideManager.Instance.RemoveGuideTouch();
                        flow.SetActive(true);

                    }
                    // Above 80 percent, the picture is completed and ms moves out.
                    if (checker.Progress > 0.8f)
                    {
                        painter.ShowScribbleComplete();
                        // Kill(true) completes the tween before killing it, leaving flow at the
                        // loop's end value.
                        m_tweener.Kill(true);
                        Moveout(ms, 0.2f , false,-10);

                        StepEnd();
                        // Painting stops only when this move-out callback runs.
                        _moveoutEndAction = () =>
                        {
                            m_isStep1Fish = false;
                            if (m_isShowGoodJob)
                            {
                                if (menuLayer)
                                {
                                    menuLayer.MakeFinish(MenuLayer.icingsugar50g);
                                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_good_job, 1, 0);
                                }

                                    m_isShowGoodJob = false;
                            }
                        };
                    }
                }
                else if(Input.GetMouseButtonUp(0))
                {
                    painter.EndDraw();
                    checker.EndDraw();

                    flow.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Only an object named "ms" counts. Each such hover starts another m_Step1, while the dust
        /// sound plays only on the first.
        /// </summary>
        private void OnBowlHover(GameObject go)
        {
            switch (go.name)
            {
                case "ms":
                    if (!m_isShowDust)
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Dust, 1f, 0f);
                        m_isShowDust = true;
                    }
                    StartCoroutine(m_Step1());
                    break;
                default:
                    break;
            }
        }

        private void OnMouldHover(GameObject go)
        {
            switch (go.name)
            {
                case "ms":
                   
                   
                    break;
                default:
                    break;
            }
        }

        IEnumerator ShakeMs()
        {
            yield return new WaitForSeconds(1.1f);


            flow.GetComponent<SpriteRenderer>().DOFade(1, 1.2f).OnComplete(() =>
            {
                flow.SetActive(false);

                ms.GetComponent<MySpriteDrag>().canDrag = false;

                ms.transform.DOMove(new Vector3(100, 0, 0), 1f).SetEase(Ease.InOutSine).OnComplete(() =>
                {
                    Destroy(ms);
                });
            });
        }

        /// <summary>
        /// Waits 1.1 seconds, then switches from dragging to painting and replaces the move guide
        /// with a touch guide at targetPos.
        /// </summary>
        IEnumerator m_Step1()
        {

            yield return new WaitForSeconds(1.1f);
           
            Moveout(bowl,0.8f,false,10);
            m_isStep1Fish = true;
            ms.GetComponent<DynamicAsset>().url = "4MarshmallowWands/2/ms2.png";
            ms.GetComponent<MySpriteDrag>().enabled=false;
          GuideManager.Instance.RemoveGuide("finger_move");
            GuideManager.Instance.ShowGuideTouch(targetPos.transform.position);

        }

        /// <summary>
        /// The next button leads to step 3.
        /// </summary>
        private void nextButtonClick()
        {
            goStep(3);
        }
    }
}
