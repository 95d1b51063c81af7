/*
 * Runs an eating step. Start loads the five roll sprites and the cup sprite from m_iceData. When
 * the eat message arrives, the screen is captured into a paintable texture, and each click on the
 * food area erases part of that texture. Update calls EatFood every frame. The time between clicks
 * sets the angle of a dial pointer, and the pointer's zone turns a particle effect on or off and
 * can start a one-shot rainbow chain. At 90% erased the dial closes, the step ends and an
 * eat-again button appears; its message resets the canvas so the same loop runs again.
 */
using UnityEngine;
using System;
using DG.Tweening;

namespace icecreamrolls{
public class Step7 : StepBase{
    public GameObject area;

    public LayerMask FoodLayerMask = ~0;

    /// <summary>
    /// Start and captureFood use indices 0 to 4, so at least five rolls and five m_iceList entries
    /// are needed.
    /// </summary>
    public GameObject[] m_rolls;

    public GameObject m_cupUp;

    public IceScrollGameData m_iceData;

    public GameObject finalFood;

    public GameObject m_container;

    //锁定	
    private bool m_isEat;
    //吃完了
    private bool m_isEatFinish;

    /// <summary>
    /// Set by the first EatFood pass that finds eating on. Eat-again does not clear it, so that
    /// first-time reset runs only once for the component.
    /// </summary>
    private bool m_isInitEat;
    //彩虹糖
    public GameObject m_particle2;
    //技能转盘
    public GameObject m_ban;



    /// <summary>
    /// showRainBow reads indices 0 to 6, so seven objects with SpriteRenderers are needed.
    /// </summary>
    public GameObject[] m_rainBows;

    #region 技能转盘

    /// <summary>
    /// Time of the previous accepted bite, in m_rotTime seconds. Zero means no bite yet, so the
    /// first bite only records a time.
    /// </summary>
    private float pre_time;
    #endregion
    /// <summary>
    /// EatFood adds to this every frame, even while not eating, and passes it to setPointerRotation
    /// as the bite time.
    /// </summary>
    private float m_rotTime;

    /// <summary>
    /// Cleared when the rainbow chain starts and set again when it ends, so repeated red-zone bites
    /// don't start overlapping chains.
    /// </summary>
    private bool showRainbow=true;

    void Start()
    {
        for(int i=0;i<5;i++)
            m_rolls[i].GetComponent<DynamicAsset>().url="cream/"+m_iceData.m_iceList[i]+".png";

        m_cupUp.GetComponent<DynamicAsset>().url="decorations/cup/cup"+m_iceData.m_cupUp+".png";
        showEatButton();
    }
    void Update()
    {
        EatFood();

    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Messenger.AddListener("EVENT_CLICK_EATAGAIN_BTN", onEatAgainButtonClick);
        Messenger.AddListener("EVENT_CLICK_EAT_BTN",onEatButtonClick);
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        Messenger.RemoveListener("EVENT_CLICK_EATAGAIN_BTN", onEatAgainButtonClick);
        Messenger.RemoveListener("EVENT_CLICK_EAT_BTN",onEatButtonClick);
    }
    /// <summary>
    /// The screen is snapshotted into the painter's source texture. The separate rolls and the
    /// container are then hidden, so only the paintable snapshot is left to eat.
    /// </summary>
    private void captureFood()
    {
        finalFood.GetComponent<RenderTexturePainter> ().sourceTexture = finalFood.GetComponent <ScreenCapture> ().CaptureTexture2D(false);
        finalFood.GetComponent<RenderTexturePainter> ().Init();

        for(int i=0;i<5;i++)
            m_rolls[i].SetActive(false);
        
        m_container.SetActive(false);
    }
    void onEatButtonClick()
    {
        hideNextButton ();

        hideEatButton();

        // finalFood is enabled before captureFood uses its ScreenCapture and RenderTexturePainter
        // components.
        finalFood.SetActive(true);

        captureFood();

        m_isEat = true;

        m_ban.SetActive(true);

    }

    //v是具体值
    private void setPointerRotation(float time)
    {
        if(pre_time==0)
        {
            pre_time=time;
            return;
        }
        // v is the gap between bites, and the angle falls linearly with it. For example, v=0.25
        // gives 120-40=80 (red), v=0.5 gives 40 (yellow), and v=1 gives -40 (green).
        float v=time-pre_time;

        pre_time=time;
        Vector3 ang = m_ban.transform.Find("pointer").localEulerAngles;

        ang.z=120-v*160;

        // Long pauses are bounded: v=1.2 gives -72, which is below -60 and becomes -50.
        if(ang.z<-60){
            ang.z=-50;
        }

      // Green hides the sugar particles. Yellow and red play them, and red also starts the rainbow
      // if no chain is running.
      if(ang.z<18.9f){
            Debug.Log("我再绿色区域!!");
            m_particle2.SetActive(false);
        }else if(ang.z>18.9f && ang.z < 65.3f)
        {
            Debug.Log("我再黄色区域");
            m_particle2.SetActive(true);
            m_particle2.GetComponent<Particle2DSystem>().Play();
        }
        else
        {
            Debug.Log("我再红色区域!!");
            m_particle2.SetActive(true);
            m_particle2.GetComponent<Particle2DSystem>().Play();
            if(showRainbow)
            {
                showRainbow=false;
                showRainBow();
            }
        }
        m_ban.transform.Find("pointer").localEulerAngles = ang;


    }

    private void showRainBow()
    {
        m_rainBows [0].SetActive (true);
        // Each layer fades in only after the previous one finishes: 0.5 s for the first and 1 s
        // for each of the other six, 6.5 s in all. After that every layer is hidden and
        // showRainbow is re-armed.
        m_rainBows [0].GetComponent<SpriteRenderer> ().DOFade (1, 0.5f).OnComplete (delegate {
            m_rainBows [1].SetActive (true);
            m_rainBows [1].GetComponent<SpriteRenderer> ().DOFade (1, 1f).OnComplete (delegate {
                m_rainBows [2].SetActive (true);
                m_rainBows [2].GetComponent<SpriteRenderer> ().DOFade (1, 1f).OnComplete (delegate {
                    m_rainBows [3].SetActive (true);
                    m_rainBows [3].GetComponent<SpriteRenderer> ().DOFade (1, 1f).OnComplete (delegate {
                        m_rainBows [4].SetActive (true);
                        m_rainBows [4].GetComponent<SpriteRenderer> ().DOFade (1, 1f).OnComplete (delegate {
                            m_rainBows [5].SetActive (true);
                            m_rainBows [5].GetComponent<SpriteRenderer> ().DOFade (1, 1f).OnComplete (delegate {
                                m_rainBows [6].SetActive (true);
                                m_rainBows [6].GetComponent<SpriteRenderer> ().DOFade (1, 1f).OnComplete (delegate {
                                    m_rainBows [6].SetActive (false);
                                    showRainbow = true;
                                    m_rainBows [0].SetActive (false);
                                    m_rainBows [1].SetActive (false);
                                    m_rainBows [2].SetActive (false);
                                    m_rainBows [3].SetActive (false);
                                    m_rainBows [4].SetActive (false);
                                    m_rainBows [5].SetActive (false);
                                });
                            });
                        });
                    });
                });
            });
        });
    }


    void onEatAgainButtonClick()
    {
        hideEatAgainButton ();
        hideNextButton ();

        m_ban.SetActive(true);
        // Resetting both components makes the snapshot whole again and restarts Progress.
        // m_isInitEat stays set, so EatFood skips its first-time block.
        finalFood.GetComponent<RenderTexturePainter>().ResetCanvas();
        finalFood.GetComponent<PaintCompleteChecker>().Reset();
        m_isEatFinish=false;
        m_isEat=true;
    }


    void EatFood()
    {
        // Time is added before the guards, so the gaps between bites include idle frames.
        m_rotTime+= Time.deltaTime;

        if(m_isEatFinish)
            return;
        if(!m_isEat)
            return;

        if (!m_isInitEat) {
            m_isInitEat = true;
            finalFood.SetActive(true);
            finalFood.GetComponent<PaintCompleteChecker>().Reset();

        }

        if (Input.GetMouseButtonDown(0))
        {
			Collider2D[] cs = null;
            bool found=false;
			cs = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);
			// Only the first collider at the point is compared with area. A click whose first hit
			// is another collider does nothing.
			if (cs != null && cs.Length > 0 && cs[0].gameObject == area)
			{
                found=true;
			}
            if(!found)
                return;

            setPointerRotation(m_rotTime);

            // The painter and the checker get the same screen point, so the visible bite and the
            // measured progress stay in step.
            finalFood.GetComponent<RenderTexturePainter>().ClickDraw(Input.mousePosition);
            finalFood.GetComponent<PaintCompleteChecker>().ClickDraw(Input.mousePosition,null,false);


            // A crumb particle spawns at the click under finalFood's parent, drawn on the base
            // class's front sorting layer at order 400.
            GameObject ps = GameObject.Instantiate(Resources.Load("Prefab/EatCrumb")) as GameObject;
            ps.transform.SetParent(finalFood.transform.parent);
            ps.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            ps.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = frontsortingLayerName;
            ps.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 400;
            ps.GetComponent<ParticleSystem>().Play();


        }



        // Checked on every eating frame, not only on clicks. At 90% the flags stop further EatFood
        // work until eat-again.
        if (finalFood.GetComponent<PaintCompleteChecker>().Progress>=0.9f)
        {
            finalFood.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
            m_isEatFinish=true;
            m_isEat = false;

            //结束技能转盘
            m_ban.SetActive(false);
            m_particle2.SetActive(false);

            if (m_isEatFinish) {
                StepEnd();
            }
        }

    }

    protected override void StepEnd ()
    {
        
        base.StepEnd ();
        // The eat-again button's message leads back to onEatAgainButtonClick.
        showEatAgainButton ();
    }
}
}
