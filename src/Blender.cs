/*
 * Runs a blender scene in one of two modes. In automatic mode a switch tap goes through
 * OnSwitchClick to DoCrash, which starts a looping shake sequence with id "makejuice" and a
 * coroutine that advances one crush step every m_crushDuration / m_crushNum seconds. In manual
 * mode, drags that begin on the switch colliders turn the switch and advance a tick counter, with
 * each stage lasting m_speed ticks. Both modes share m_crashCount and change the cup Container's
 * food sprite at steps 1 and 2. When m_crushNum is reached they fire onCrashStepCallback and then
 * onCrashFinishCallback, kill the "makejuice" tweens and settle the food back to its rest position
 * and scale.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.EventSystems;

public class Blender : MonoBehaviour
{
    /// <summary>
    /// 委托类型  onCrashingCallback：每一步的回调函数    onCrashFinishCallback:最终完成时的回调函数
    /// </summary>
    /// <param name="step"></param>
    public delegate void VoidDelegate(int step);
    /// <summary>
    /// Called with the running tick count on every manual drag tick; the automatic coroutine does
    /// not call it.
    /// </summary>
    public VoidDelegate onCrashingCallback;
    /// <summary>
    /// Called once with the final count, just before onCrashFinishCallback, in both modes.
    /// </summary>
    public VoidDelegate onCrashStepCallback;
    public System.Action onCrashFinishCallback;
    /// <summary>
    /// Raised at the end of DoCrash, after the tween and coroutine have started; the manual path
    /// does not raise it.
    /// </summary>
    public System.Action onCrashBeginCallback;
    public GameObject m_body;
    public GameObject m_switch;
    public GameObject m_cup;
    public GameObject m_Coconut;

    /// <summary>
    /// Prefix for food sprite paths: step 1 loads m_pathPre + "crushed_fruit" + selectFruit +
    /// ".png", and step 2 loads m_pathPre + selectFruit + ".png". With selectFruit 4, step 1 ends
    /// in "crushed_fruit4.png".
    /// </summary>
    public string m_pathPre = "";

    public int m_blenderType = 0;
    public int selectFruit = 4;

    /// <summary>
    /// Number of steps that finish the crush. In automatic mode each coroutine wake is one step; in
    /// manual mode each block of m_speed ticks is one step. Only steps 1 and 2 swap the sprite.
    /// </summary>
    public int m_crushNum = 2;

    public bool m_autoWork = true;//是否时自动利用switch搅拌

    /// <summary>
    /// Total automatic time, split evenly across m_crushNum: 5 / 2 gives a step every 2.5 s.
    /// </summary>
    public float m_crushDuration = 5f;//搅拌完成延迟时间

    /// <summary>
    /// Counts coroutine steps in automatic mode and drag ticks in manual mode.
    /// </summary>
    private int m_crashCount = 0;
    /// <summary>
    /// Drag ticks per manual stage; it also scales the coconut fade.
    /// </summary>
    public int m_speed = 100;

    private bool m_switchOn = false;
    // Use this for initialization

    public Collider2D[] colliders;
    void Start( )
    {
        // Set before either mode can call PourFood.
        m_cup.GetComponent<Container>().m_pourAnimationType = Container.PourAnimationType.Fade;

        if(!m_autoWork)
        {
            Debug.LogWarning("=========m_autoWork" + m_autoWork);
            // Manual mode only: touch handlers are attached here and removed once the last stage
            // is reached or the blender is destroyed.
            TouchManager.Instance.onFirstTouchBegan += OnTouchStart;
            TouchManager.Instance.onFirstTouchMoved += OnTouchMoved;
            TouchManager.Instance.onFirstTouchEnded += OnTouchEnd;

            // These colliders are the only hit targets ContainWorldPos checks; in automatic mode
            // the array keeps its Inspector value.
            colliders = m_switch.GetComponentsInChildren<Collider2D>();

            GuideManager.Instance.ShowGuideArrow(m_switch.transform.position,GuideManager.Direction.left);
        }
        else
        {
            GuideManager.Instance.ShowGuideTouch(m_switch.transform.position);
        }

    }

    void OnDestroy( )
    {
        // The touch manager outlives the blender, so the handlers Start attached go with it if it
        // is removed before the last stage.
        if(!m_autoWork)
        {
            TouchManager.Instance.onFirstTouchBegan -= OnTouchStart;
            TouchManager.Instance.onFirstTouchMoved -= OnTouchMoved;
            TouchManager.Instance.onFirstTouchEnded -= OnTouchEnd;
        }
    }

    bool m_contain = false;

    // Update is called once per frame
    void Update( )
    {
    }


    void OnTouchStart(TouchEventArgs args) //按下
    {

        // Stored at touch start, so later moves count whenever the touch began on the switch, even
        // after the finger leaves it.
        m_contain = ContainWorldPos(args.touchedPos);

        if(m_contain)
        {
            StartCrashManule();
        }

    }
    void OnTouchMoved(TouchEventArgs args)
    {
        if(m_contain)
        {
            // Each move event turns the switch 5 degrees clockwise.
            m_switch.transform.localEulerAngles = new Vector3(0, 0, m_switch.transform.localEulerAngles.z - 5);

            DoCrashManule();
        }

    }

    void OnTouchEnd(TouchEventArgs args)
    {
        // Passing true stops the sound and loop without the ding or voice. m_crashCount is kept,
        // so the next press continues from the same tick.
        StopCrashManule(true);
    }

    public bool ContainWorldPos(Vector3 pos)
    {

        // -1 sets every bit, so the raycast reports colliders on all layers.
        LayerMask layer = -1;

        // A zero-length cast with no direction returns every collider that overlaps the point.
        var hits = Physics2D.RaycastAll(pos, Vector2.zero, 0f, layer);

        if(hits != null && hits.Length > 0)
        {
            foreach(var hit in hits)
            {
                foreach(Collider2D c in colliders)
                {
                    if(c.gameObject == hit.collider.gameObject)
                        return true;
                }
            }

        }
        return false;
    }

    /// <summary>
    /// Checks depth-first whether col is go itself or any of its descendants.
    /// </summary>
    bool Contain(GameObject go, GameObject col)
    {
        if(go == col)
            return true;

        foreach(Transform c in go.transform)
        {
            if(Contain(c.gameObject,col))
                return true;
        }

        return false;

    }
    void StopCrashManule(bool isTouchEnd = false)
    {
        Debug.LogWarning("=========stop manule");

        AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_Food_processor);

        if(!isTouchEnd)
        {
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_delicious);
        }

        // Ends the looping sequence. Tweens started inside its callbacks are not tagged and run
        // out their own durations; the move and scale reset below then return the food to rest.
        DOTween.Kill("makejuice");


        var container = m_cup.GetComponent<Container>();
        container.foodRoot.transform.DOLocalMove(Vector3.zero, 2);
        container.foodRoot.transform.localScale = new Vector3(1, 1, 1);

    }

    void StartCrashManule()
    {

        AudioManager.Instance.PlayMusic(SoundConfig.Sound_Food_processor);

        GuideManager.Instance.RemoveAllGuides();

        var container = m_cup.GetComponent<Container>();


        // Each pass runs the callback, which starts a 1.8 s shake and a 2 s return move, then
        // scales X to 1.1 and back over 0.1 s each. The callback therefore repeats every 0.2 s.
        Sequence s = DOTween.Sequence();

        s.AppendCallback(
            () =>
            {
                container.foodRoot.transform.DOShakePosition(1.8f, 0.2f, 1, 0.1f, false, true);
                container.foodRoot.transform.DOLocalMove(Vector3.zero, 2);

            }

            );

        s.Append(container.foodRoot.transform.DOScaleX(1.1f,0.1f));
        s.Append(container.foodRoot.transform.DOScaleX(1f,0.1f));

        // -1 means the sequence loops forever; only DOTween.Kill with "makejuice" stops it.
        s.SetLoops(-1);
        s.SetId("makejuice");
    }
    void DoCrashManule()
    {
        var container = m_cup.GetComponent<Container>();

        m_crashCount++;

        // Stage reached and ticks into it; with m_speed 100, tick 150 gives stage 1 and tick 50.
        int stage = m_crashCount / m_speed;
        int stageTick = m_crashCount % m_speed;


        var color = m_Coconut.GetComponent<SpriteRenderer>().color;
        // Alpha drops with ticks. Count 150 with m_speed 100 gives 1 - 1.5 / 3 = 0.5, and the
        // coconut reaches 0 at 3 * m_speed ticks.
        m_Coconut.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 1 - (float)m_crashCount / m_speed / 3);


        if(onCrashingCallback != null)
            onCrashingCallback(m_crashCount);


        // Stage work runs only on exact multiples of m_speed, so it happens once per boundary, at
        // ticks 100 and 200 when m_speed is 100.
        if(stageTick == 0)
        {

            // dt is fixed at 1 here: stage 1 pours over 2 s and stage 2 over 1 s, and AddFood
            // receives 0.5.
            float dt = 1;
            if(stage == 1)
            {

                container.PourFood(true, dt * 2);
                if(m_blenderType == 1)
                    container.AddFood(m_pathPre + "crushed_fruit" + selectFruit + ".png", Resources.Load("Material/BlenderCup") as Material, isMulOnly: true, isMask: false, dt / 2);
                else
                    container.AddFood(m_pathPre + "crushed_fruit" + selectFruit + ".png", Resources.Load("Material/BlenderCup") as Material, isMulOnly: true, isMask: false, dt / 2);

            }
            else if(stage == 2)
            {
                container.PourFood(true, dt);
                if(m_blenderType == 1)
                    container.AddFood(m_pathPre + selectFruit + ".png", Resources.Load("Material/BlenderCup") as Material, isMulOnly: true, isMask: false, dt / 2);
                else
                    container.AddFood(m_pathPre + selectFruit + ".png", Resources.Load("Material/BlenderCup") as Material, isMulOnly: true, isMask: false, dt / 2);

            }

            Debug.Log("==========m_crashCount=====" + m_crashCount);
            Debug.Log("==========m_crushNum=====" + m_crushNum);

            // The handlers are removed here so that further drags cannot push the count past the
            // finishing tick.
            if(stage == m_crushNum)
            {
                TouchManager.Instance.onFirstTouchBegan -= OnTouchStart;
                TouchManager.Instance.onFirstTouchMoved -= OnTouchMoved;
                TouchManager.Instance.onFirstTouchEnded -= OnTouchEnd;

                if(onCrashStepCallback != null)
                    onCrashStepCallback(m_crashCount);

                if(onCrashFinishCallback != null)
                {
                    onCrashFinishCallback();
                }

                // The default false argument plays the ding and the voice line for completion.
                StopCrashManule();//停止搅拌
            }

        }

    }

    IEnumerator DoMakeJuice()
    {

        // The coconut fades over a fixed 15 s, whatever m_crushDuration is.
        m_Coconut.GetComponent<SpriteRenderer>().DOFade(0, 15);
        while(true)
        {

            // The wait comes before each step, so with the defaults step 1 lands at 2.5 s and step
            // 2 at 5 s.
            float dt = 1 * m_crushDuration / m_crushNum;
            yield return new WaitForSeconds(dt);


            var container = m_cup.GetComponent<Container>();

            m_crashCount++;



            if(m_crashCount == 1)
            {

                // Step 1 pours over twice the step time (5 s with the defaults); step 2 pours over
                // one step time.
                container.PourFood(true, dt * 2);
                if(m_blenderType == 1)
                    container.AddFood(m_pathPre + "crushed_fruit" + selectFruit + ".png", Resources.Load("Material/BlenderCup") as Material, isMulOnly: true, isMask: false, dt / 2);
                else
                    container.AddFood(m_pathPre + "crushed_fruit" + selectFruit + ".png", Resources.Load("Material/BlenderCup") as Material, isMulOnly: true, isMask: false, dt / 2);

            }
            else if(m_crashCount == 2)
            {
                container.PourFood(true, dt);
                if(m_blenderType == 1)
                    container.AddFood(m_pathPre + selectFruit + ".png", Resources.Load("Material/BlenderCup") as Material, isMulOnly: true, isMask: false, dt / 2);
                else
                    container.AddFood(m_pathPre + selectFruit + ".png", Resources.Load("Material/BlenderCup") as Material, isMulOnly: true, isMask: false, dt / 2);

            }

            Debug.Log("==========m_crashCount=====" + m_crashCount);
            Debug.Log("==========m_crushNum=====" + m_crushNum);

            // The coroutine finishes only when the count equals m_crushNum, after m_crushNum * dt
            // seconds.
            if(m_crashCount == m_crushNum)
            {

                AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_Food_processor);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_delicious);

                if(onCrashStepCallback != null)
                    onCrashStepCallback(m_crashCount);

                if(onCrashFinishCallback != null)
                {
                    onCrashFinishCallback();
                }

                DOTween.Kill("makejuice");
                container.foodRoot.transform.DOLocalMove(Vector3.zero, 2);
                container.foodRoot.transform.localScale = new Vector3(1, 1, 1);


                // The string overload matches the string-based StartCoroutine call in DoCrash.
                StopCoroutine("DoMakeJuice");
            }

        }
    }

    public void OnSwitchClick()//Switch事件
    {
        Debug.Log("==========OnSwitchClick======");

        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_press_keyboard);//按键音
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_good, 0.5f);//声音

        // Only the transition to on starts a crush; turning off does nothing here.
        m_switchOn = !m_switchOn;
        SetSwitchEnable(false);//暂时禁止开关，防止重复点击，搅拌完成后回调回来开启
        if(m_switchOn)
        {
            DoCrash();
        }
        else
        {
        }

    }

    public void SetSwitchEnable(bool enable = true)
    {
        m_switch.GetComponent<SpriteTouch>().enabled = enable;
    }

    public void DoCrash()//外部调用接口 启动搅拌机
    {
        GuideManager.Instance.RemoveAllGuides();

        AudioManager.Instance.PlayMusic(SoundConfig.Sound_Food_processor);
        // Started by name so that the string StopCoroutine in DoMakeJuice can find it.
        StartCoroutine("DoMakeJuice");

        var container = m_cup.GetComponent<Container>();

        // The base is captured once, so every loop moves the knife relative to the same point. X
        // swings between base + 0.5 and base - 0.5, while Y goes up 1.3 and back.
        var posKnife = m_cup.GetComponent<BlenderCup>().m_knife.transform.localPosition;
        Sequence s = DOTween.Sequence();

        s.AppendCallback(
            () =>
            {
                container.foodRoot.transform.DOShakePosition(1.8f, 0.2f, 1, 0.1f, false, true);
                container.foodRoot.transform.DOLocalMove(Vector3.zero, 2);
                m_cup.GetComponent<BlenderCup>().m_knife.transform.DOLocalMoveX(posKnife.x + 0.5f, 0.05f);
                m_cup.GetComponent<BlenderCup>().m_knife.transform.DOLocalMoveY(posKnife.y + 1.3f, 0.05f).SetDelay(0.03f);

            }

            );

        s.Append(container.foodRoot.transform.DOScaleX(1.1f,0.1f));

        s.AppendCallback(
            () =>
            {
                m_cup.GetComponent<BlenderCup>().m_knife.transform.DOLocalMoveX(posKnife.x - 0.5f, 0.05f);
                m_cup.GetComponent<BlenderCup>().m_knife.transform.DOLocalMoveY(posKnife.y, 0.05f).SetDelay(0.03f);
            }
        );

        s.Append(container.foodRoot.transform.DOScaleX(1f,0.1f));

        s.SetLoops(-1);
        s.SetId("makejuice");

        if(onCrashBeginCallback != null)
            onCrashBeginCallback();

    }
}
