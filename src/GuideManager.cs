using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Shows the player's hints: a finger tapping a point (touch), a finger dragging from one point
/// to another (move) and an arrow pointing left or down. A hint loops until it is removed (the
/// callers never clear loop); delay holds it back for that many seconds. Hints belong to the
/// scene and go with it.
/// </summary>
public class GuideManager : MonoBehaviour
{
    public enum Direction
    {
        left,
        down
    }

    public const string GuideTouch = "finger_touch";
    public const string GuideMove = "finger_move";
    public const string GuideArrow = "guide_arrow";

    private static GuideManager m_instance;

    /// <summary>
    /// Hints on screen or waiting for their delay, in the order they were asked for.
    /// </summary>
    private List<GameObject> m_guides = new List<GameObject>();
    private Dictionary<GameObject, Tween> m_tweens = new Dictionary<GameObject, Tween>();

    public static GuideManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameObject("[GuideManager]").AddComponent<GuideManager>();
            }
            return m_instance;
        }
    }

    public void ShowGuideTouch(Vector3 pos, bool loop = true, float delay = 0f)
    {
        Transform finger = AddGuide(GuideTouch, "FingerIndicator", pos);
        Vector3 scale = finger.localScale;
        Play(finger, delay, () => finger.DOScale(scale * 0.8f, 0.25f).SetLoops(-1, LoopType.Yoyo));
    }

    public void ShowGuideMove(Vector3 from, Vector3 to, bool loop = true, float delay = 0f)
    {
        Transform finger = AddGuide(GuideMove, "FingerIndicator", from);
        Play(finger, delay, () =>
        {
            Sequence drag = DOTween.Sequence();
            drag.Append(finger.DOMove(to, 1f).SetEase(Ease.InOutQuad));
            drag.AppendInterval(0.3f);
            drag.AppendCallback(() =>
            {
                finger.position = from;
            });
            return drag.SetLoops(-1);
        });
    }

    public void ShowGuideArrow(Vector3 pos, Direction direction, bool loop = true, float delay = 0f)
    {
        Transform arrow = AddGuide(GuideArrow, "GuideArrow", pos);
        Vector3 way = Vector3.down;
        float angle = 0f;
        switch (direction)
        {
            case Direction.left:
                way = Vector3.left;
                angle = -90f;
                break;
        }
        // The arrow art points down.
        arrow.localEulerAngles = new Vector3(0, 0, angle);
        Play(arrow, delay, () => arrow.DOMove(pos + way * 0.5f, 0.5f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo));
    }

    public void RemoveGuideTouch(int index = -1)
    {
        RemoveGuide(GuideTouch, index);
    }

    public void RemoveGuideMove(int index = -1)
    {
        RemoveGuide(GuideMove, index);
    }

    /// <summary>
    /// Removes the hints of that name; index picks one of them in the order they were shown, -1
    /// removes them all. A hint still waiting for its delay is removed too.
    /// </summary>
    public void RemoveGuide(string guideName, int index = -1)
    {
        List<GameObject> named = m_guides.FindAll(g => g.name == guideName);
        if (index >= 0)
        {
            if (index < named.Count)
            {
                Remove(named[index]);
            }
            return;
        }
        foreach (GameObject guide in named)
        {
            Remove(guide);
        }
    }

    public void RemoveAllGuides()
    {
        foreach (GameObject guide in m_guides.ToArray())
        {
            Remove(guide);
        }
    }

    Transform AddGuide(string guideName, string prefabPath, Vector3 pos)
    {
        GameObject guide = (GameObject)Instantiate(Resources.Load(prefabPath));
        guide.name = guideName;
        guide.transform.SetParent(transform);
        guide.transform.position = pos;
        guide.SetActive(false);
        m_guides.Add(guide);
        return guide.transform;
    }

    void Play(Transform guide, float delay, System.Func<Tween> play)
    {
        StartCoroutine(Appear(guide.gameObject, delay, play));
    }

    /// <summary>
    /// The hint shows and its tween starts once the delay is over.
    /// </summary>
    IEnumerator Appear(GameObject guide, float delay, System.Func<Tween> play)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        if (guide)
        {
            guide.SetActive(true);
            m_tweens[guide] = play();
        }
    }

    void Remove(GameObject guide)
    {
        m_guides.Remove(guide);
        Tween tween;
        if (m_tweens.TryGetValue(guide, out tween))
        {
            m_tweens.Remove(guide);
            tween.Kill(false);
        }
        if (guide)
        {
            Destroy(guide);
        }
    }
}
