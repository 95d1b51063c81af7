using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Asks whether to leave the game: yes quits the application, no closes the popup. The popup is
/// destroyed when it has disappeared, so a new one can be created after it.
/// </summary>
public class ExitPopUp : MonoBehaviour
{
    public Image btnYes;
    public Image btnNo;
    private bool m_btnClickEnable = true;

    void Start()
    {
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_popup, 0.5f, 0f);
        MyEventTriggerListener.Get(btnYes.gameObject).OnClick += OnClickYes;
        MyEventTriggerListener.Get(btnNo.gameObject).OnClick += OnClickNo;
    }

    public void OnClickYes(GameObject go, PointerEventData eventData)
    {
        if (!m_btnClickEnable)
        {
            return;
        }
        m_btnClickEnable = false;
        Application.Quit();
    }

    public void OnClickNo(GameObject go, PointerEventData eventData)
    {
        if (!m_btnClickEnable)
        {
            return;
        }
        m_btnClickEnable = false;
        gameObject.GetComponent<UIEffect>().Disappear();
    }

    public static ExitPopUp CreateAlert()
    {
        var preb = Resources.Load<RectTransform>("Prefab/ExitLayer");
        var layer = Instantiate(preb);
        layer.SetParent(GameObject.Find("/Canvas").transform, false);
        layer.localScale = Vector3.one;
        layer.localPosition = Vector3.zero;

        return layer.GetComponent<ExitPopUp>();
    }
}
