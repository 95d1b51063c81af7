/*
 * Moves a horizontal progress bar by sliding m_bar to the right of the local position captured in
 * Awake, by a fraction of the bar's own width. m_type picks how this happens. Normal runs a
 * coroutine that steps 1% at a time over a given total time. BadTime and Manual tween straight to
 * a given percent, and UpdateManualPercent sets the position directly. In the coroutine and in
 * UpdateManualPercent, landing on a value in m_sectionPercent adds a star under m_check and
 * reports the section; in the tween path, passing m_okPercent shows an ok mark once. Reset returns
 * the bar to its start and clears the marks, counters and callbacks.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Progress : MonoBehaviour
{
    public GameObject m_bar;
    public GameObject m_check;
    public ProgressType m_type;
    public Texture2D m_checkTexture;
    public VoidDelegateInt onProgressSectionCallback;
    public VoidDelegate onProgressFinishCallback;
    public int m_okPercent;
    public Texture2D m_okTexture;

    private bool m_ok;
    private int m_percent;
    private int m_curSection;
    /// <summary>
    /// Bar's local position at zero progress, captured in Awake; every target position is this
    /// value plus an x offset.
    /// </summary>
    private Vector3 m_defautPos;
    /// <summary>
    /// Section thresholds in percent; only the entry at m_curSection is compared, so they must
    /// ascend.
    /// </summary>
    public int[] m_sectionPercent = new int[] { 25, 50, 75 };
    private int m_delt = 1;
    /// <summary>
    /// Seconds per step in Normal mode, or the whole tween time in BadTime and Manual; zero makes
    /// UpdateBadPercent place the bar at once.
    /// </summary>
    private float m_duration = 0.1f;

    public enum ProgressType
    {
        Normal = 0,
        BadTime = 1,
        Manual = 2,
    }

    public delegate void VoidDelegate();
    public delegate void VoidDelegateInt(int section);

    void Start()
    {
    }

    void Update()
    {
    }

    void Awake()
    {
        // The bar must already sit at its empty position in the scene when Awake runs.
        m_defautPos = m_bar.transform.localPosition;
        Debug.LogWarning("+++++++++++++++++++++++++++++++++++++++++++++++++=========m_defautPos========" + m_defautPos);
    }

    private IEnumerator UpdatePercent()
    {
        while (true)
        {
            m_percent += m_delt;
            // Offset is bar width times percent over 100: a 400-unit-wide bar at 25% sits 100
            // units right of m_defautPos.
            Vector3 pos = new Vector3(m_bar.GetComponent<RectTransform>().rect.width * m_percent / 100f, 0);
            pos += m_defautPos;
            Sequence seq = DOTween.Sequence();
            // The move is 0.02 s shorter than the wait below, so each step's tween ends before the
            // next step starts one.
            seq.Append(m_bar.transform.DOLocalMove(pos, m_duration - 0.02f));
            if (m_curSection < m_sectionPercent.Length)
            {
                // The check runs after the move finishes, so the star is placed at the bar's new
                // position.
                seq.AppendCallback(delegate ()
                {
                    // With m_delt at 1 this holds only when m_percent equals the threshold, so the
                    // 50 entry fires at step 50.
                    if (m_sectionPercent[m_curSection] >= m_percent && m_sectionPercent[m_curSection] < m_percent + m_delt)
                    {
                        m_curSection++;
                        ShowSectionStar();
                    }
                });
            }
            // At 100 the finish callback fires at once, while the last step's move and section
            // check are still queued on the sequence.
            if (m_percent >= 100)
            {
                StopCoroutine("UpdatePercent");
                if (onProgressFinishCallback != null)
                    onProgressFinishCallback();
            }
            yield return new WaitForSeconds(m_duration);
        }
    }

    private void ShowSectionStar()
    {
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_magic_effect);
        GameObject star = new GameObject("star" + m_curSection);
        star.AddComponent<Image>();
        Image image = star.GetComponent<Image>();
        if (m_checkTexture)
        {
            // Pivot centered, 100 pixels per unit, sized to the texture's pixel size; without a
            // texture the Image keeps its default sprite and size.
            image.sprite = Sprite.Create(m_checkTexture, new Rect(0, 0, m_checkTexture.width, m_checkTexture.height), Vector2.one * 0.5f, 100f, 0, SpriteMeshType.FullRect);
            image.GetComponent<RectTransform>().sizeDelta = new Vector2(m_checkTexture.width, m_checkTexture.height);
        }
        star.transform.SetParent(m_check.transform, false);
        // The world position is copied from the bar, so the star marks the spot where the section
        // was reached.
        star.transform.position = m_bar.transform.position;

        // The effect is parented to the star at half size, drawn on FrontUI at order 100 so it
        // sits above the rest of the UI, and centered on the star.
        GameObject effect = Instantiate(Resources.Load("Prefab/Start") as GameObject);
        effect.transform.SetParent(star.transform);
        effect.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        Particle2DSystem particle = effect.GetComponent<Particle2DSystem>();
        particle.sortingLayerName = "FrontUI";
        particle.sortingOrder = 100;
        particle.Play();
        particle.transform.localPosition = Vector3.zero;

        // m_curSection has already been incremented, so this is the count of sections reached,
        // starting at 1.
        if (onProgressSectionCallback != null)
            onProgressSectionCallback(m_curSection);
    }

    public void UpdateManualPercent(float percent)
    {
        Debug.Log("==========UpdateManualPercent===========" + percent);
        // Values above 100 are clamped to 100 once; if the bar is already at 100 the call is
        // ignored, so overshoot doesn't repeat the finish callback.
        if (percent > 100)
        {
            if (m_percent >= 100)
                return;
            percent = 100;
        }
        // Finish fires on every call with exactly 100, including a value clamped from above.
        if (percent == 100 && onProgressFinishCallback != null)
            onProgressFinishCallback();

        Debug.Log("==========percent====" + percent);
        Vector3 pos = new Vector3(m_bar.GetComponent<RectTransform>().rect.width * percent / 100f, 0);
        pos += m_defautPos;
        // Stored truncated: 49.9 becomes 49, which the section check below uses.
        m_percent = (int)percent;
        m_bar.transform.localPosition = pos;

        if (m_curSection < m_sectionPercent.Length)
        {
            // This is the same equality test as the coroutine with a step of 1, so callers must
            // pass each threshold value. Going from 20 to 30 skips the 25 entry, and later entries
            // wait behind it.
            if (m_sectionPercent[m_curSection] >= m_percent && m_sectionPercent[m_curSection] < m_percent + 1)
            {
                m_curSection++;
                ShowSectionStar();
            }
        }
        else if (m_curSection > m_sectionPercent.Length && onProgressFinishCallback != null)
        {
            onProgressFinishCallback();
        }
    }

    private void UpdateBadPercent()
    {
        float width = m_bar.GetComponent<RectTransform>().rect.width;
        Debug.Log("=========UpdateBadPercent========" + width);
        Vector3 pos = new Vector3(width * m_percent / 100f, 0);
        Debug.Log("==========pos =======" + pos);
        pos += m_defautPos;
        Debug.Log("==========pos =======" + pos);

        // A zero duration snaps the bar without tweening.
        if (m_duration == 0)
        {
            m_bar.transform.localPosition = pos;
        }
        else if (m_percent < m_okPercent)
        {
            // Below the ok threshold this is a plain linear tween; the id lets StopUpdate pause
            // it.
            m_bar.transform.DOLocalMove(pos, m_duration).SetEase(Ease.Linear).SetId("barmove0");
        }
        else
        {
            Sequence seq = DOTween.Sequence();
            if (!m_ok)
            {
                // m_ok makes the ok mark appear only once until Reset clears it.
                m_ok = true;
                // Time is split by distance from the start: duration 2, m_okPercent 60 and
                // m_percent 80 give 1.5 s to the ok point, then 2*20/80 = 0.5 s for the rest.
                float okDuration = m_duration * (1f * m_okPercent / m_percent);
                Vector3 okPos = new Vector3(width * m_okPercent / 100f, 0);
                okPos += m_defautPos;
                seq.SetId("seqbarmove");
                Debug.Log("==========posOK =======" + okPos);
                Debug.Log("==========okDuration =======" + okDuration);
                Debug.Log("==========m_duration =======" + m_duration);
                seq.Append(m_bar.transform.DOLocalMove(okPos, okDuration).SetEase(Ease.Linear).SetId("barmove2"));
                // ShowOkMark runs when the bar reaches the ok point, so the mark appears beside
                // the bar.
                seq.AppendCallback(ShowOkMark);
                // Skipped when the target is exactly the ok percent, because there is no second
                // leg to move.
                if (m_percent != m_okPercent)
                {
                    seq.Append(m_bar.transform.DOLocalMove(pos, m_duration * (m_percent - m_okPercent) / m_percent).SetEase(Ease.Linear).SetId("barmove3"));
                }
            }
            else
            {
                Debug.Log("==========m_duration =======" + m_duration);
                m_bar.transform.DOLocalMove(pos, m_duration).SetEase(Ease.Linear).SetId("barmove1");
            }
        }
    }

    private void ShowOkMark()
    {
        Texture2D okTexture = m_okTexture;
        if (!okTexture)
            return;

        GameObject okMark = new GameObject("ok");
        okMark.AddComponent<Image>();
        Image image = okMark.GetComponent<Image>();
        image.sprite = Sprite.Create(okTexture, new Rect(0, 0, okTexture.width, okTexture.height), Vector2.one * 0.5f, 100f, 0, SpriteMeshType.FullRect);
        image.GetComponent<RectTransform>().sizeDelta = new Vector2(okTexture.width, okTexture.height);
        okMark.transform.SetParent(m_check.transform, false);
        // Placed 2 world units to the right of the bar.
        okMark.transform.position = m_bar.transform.position + new Vector3(2, 0, 0);

        // Pops to 1.2 scale in 0.2 s, then back to 1 in 0.1 s.
        Sequence scaleSeq = DOTween.Sequence();
        scaleSeq.Append(okMark.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.2f));
        scaleSeq.Append(okMark.transform.DOScale(new Vector3(1, 1, 1), 0.1f));
    }

    /// <summary>
    /// In Normal mode percent is ignored and dt is the total time to fill from 0 to 100.
    /// </summary>
    public void UpdatePercent(int percent, float dt = 0f)
    {
        Debug.Log("=========m_type========" + m_type);
        if (m_type == ProgressType.Normal)
        {
            m_delt = 1;
            // 100 steps share dt, so a dt of 5 gives 0.05 s per step.
            m_duration = 1f * dt / (100 / m_delt);
            // Started by name so that StopCoroutine with the same string can end it.
            StartCoroutine("UpdatePercent");
        }
        else if (m_type == ProgressType.BadTime)
        {
            m_percent = percent;
            m_duration = dt;
            UpdateBadPercent();
        }
        else if (m_type == ProgressType.Manual)
        {
            // Manual mode shares the BadTime tween path here; UpdateManualPercent is the separate
            // direct setter.
            m_percent = percent;
            m_duration = dt;
            UpdateBadPercent();
        }
    }

    public void StopUpdate()
    {
        Debug.Log("=========StopUpdate========");
        // Normal stops the stepping coroutine; BadTime pauses the bar's tweens both by target and
        // by each id set in UpdateBadPercent.
        if (m_type == ProgressType.Normal)
        {
            StopCoroutine("UpdatePercent");
        }
        else if (m_type == ProgressType.BadTime)
        {
            m_bar.transform.DOPause();
            DOTween.Pause("seqbarmove");
            DOTween.Pause("barmove0");
            DOTween.Pause("barmove1");
            DOTween.Pause("barmove2");
            DOTween.Pause("barmove3");
        }
    }

    public void Reset()
    {
        Debug.LogWarning("=========Reset========" + m_defautPos);
        m_bar.transform.localPosition = m_defautPos;
        // Destroys every star and ok mark added under m_check.
        foreach (Transform child in m_check.transform)
        {
            Destroy(child.gameObject);
        }
        // Callbacks are cleared, so listeners must be assigned again after each Reset.
        onProgressSectionCallback = null;
        onProgressFinishCallback = null;
        m_percent = 0;
        m_curSection = 0;
        m_ok = false;
    }
}
