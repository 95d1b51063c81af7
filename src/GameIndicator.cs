/*
 * Shows and hides one finger indicator in response to two messenger events while this component is
 * enabled. EVENT_SHOW_TAP carries a world position and moves the indicator there, creating it on
 * first use. EVENT_HIDE_TAP deactivates it. The instance is loaded from the Resources prefab
 * "FingerIndicator" once and then reused.
 */
using DragonU3DSDK;
using UnityEngine;
using DragonU3DSDK.Asset;

public class GameIndicator : MonoBehaviour
{
    public const string EVENT_SHOW_TAP = "EVENT_SHOW_TAP";
    public const string EVENT_HIDE_TAP = "EVENT_HIDE_TAP";
    private Transform m_fingerIndicator;


    //显示手印
    public void ShowFinger(Vector3 worldPositon)
    {
        // The first call instantiates the prefab under this transform. Later calls only reactivate
        // and move that same instance.
        if (m_fingerIndicator == null)
        {
            var preb = Resources.Load<Transform>("FingerIndicator");
            m_fingerIndicator = Instantiate(preb);
            m_fingerIndicator.SetParent(transform);
            // The position is set in world space after parenting, so the parent's transform does
            // not shift the target point.
            m_fingerIndicator.position = worldPositon; // 世界坐标点

            // The scale is reset after SetParent because reparenting with world position kept can
            // alter localScale.
            m_fingerIndicator.localScale = Vector3.one;
        }
        else
        {
            m_fingerIndicator.gameObject.SetActive(true);
            m_fingerIndicator.position = worldPositon; // 世界坐标点
        }
    }

    //隐藏手印
    public void HideFinger()
    {
        if (m_fingerIndicator != null)
        {
            m_fingerIndicator.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// These subscriptions mirror OnDisable, so a disabled indicator stops reacting and the
    /// messenger keeps no handlers for it.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener<Vector3>(EVENT_SHOW_TAP, ShowFinger);
        Messenger.AddListener(EVENT_HIDE_TAP, HideFinger);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<Vector3>(EVENT_SHOW_TAP, ShowFinger);
        Messenger.RemoveListener(EVENT_HIDE_TAP, HideFinger);
    }
}
