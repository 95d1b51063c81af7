/*
 * Shows a yes/no confirmation popup. On Start it plays a sound, dispatches "event_popup", wires
 * both buttons and shows either the picture or the text, depending on isPicInfo. Either button
 * reports the choice through OnCallBack and then starts the UIEffect disappear animation.
 * isPicInfo is read only in Start, so it must be set before that runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DragonU3DSDK;
using DragonU3DSDK.Asset;

public class PopupLayer : MonoBehaviour
{
    public RectTransform bg;
    public RectTransform root;
    public Text txtInfo;
    public Image picInfo;
    public Image btnYES;
    public Image btnNo;
    public bool isPicInfo = true;

    public event System.Action<bool> OnCallBack;

    void Start()
    {
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_popup, 0.5f, 0f);
        Messenger.DispatchEvent("event_popup");
        MyEventTriggerListener.Get(btnYES.gameObject).OnClick += OnClickYES;
        MyEventTriggerListener.Get(btnNo.gameObject).OnClick += OnClickNO;

        if (isPicInfo)
        {
            picInfo.gameObject.SetActive(true);
            txtInfo.gameObject.SetActive(false);
        }
        else
        {
            picInfo.gameObject.SetActive(false);
            txtInfo.gameObject.SetActive(true);
        }

    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// 更新文本信息
    /// </summary>
    /// <param name="info"></param>
    public void UpdateTexte(string info)
    {
        // Null or empty input keeps the current text.
        if (!string.IsNullOrEmpty(info))
        {
            txtInfo.text = info;
        }
    }

    public void UpdateSize(Vector2 size)
    {
        bg.sizeDelta = size;
        // The text area gets four fifths of the background size. For example, 500×450 gives
        // 400×360.
        txtInfo.rectTransform.sizeDelta = size * 4 / 5;
    }


    private bool btnClickEnable = true;

    public void OnClickYES(GameObject go, PointerEventData eventData)
    {
        // A disabled component ignores clicks, and so does a popup already closing, so the
        // callback fires once.
        if (this.enabled && btnClickEnable)
        {
            if (OnCallBack != null)
            {
                OnCallBack(true);
            }
            Close();
        }
    }

    public void OnClickNO(GameObject go, PointerEventData eventData)
    {
        if (this.enabled && btnClickEnable)
        {
            if (OnCallBack != null)
            {
                OnCallBack(false);
            }
            Close();
        }
    }

    void Close()
    {
        // The flag is cleared before the animation starts, so a second click on either button
        // while disappearing cannot fire OnCallBack again.
        btnClickEnable = false;
        gameObject.GetComponent<UIEffect>().Disappear();
    }
}
