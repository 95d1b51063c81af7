/*
 * Shows a rate-us popup, created by CreateAlert under "/Canvas". "Rate us" saves the rated state
 * and opens the platform rating through the SDK. "Why" closes this popup and opens a PopupLayer
 * alert. Answering yes there does the same as "Rate us", and answering no resets the
 * level-complete count. btnClickEnable blocks repeated presses, and Close leaves it false while
 * the popup disappears.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DragonU3DSDK;

public class RateUsPopUp : MonoBehaviour
{
    public Image bg;
    public Image btnRateus;
    public Image btnWhy;
    public Image btnClose;
    public Image root;
    private bool btnClickEnable = true;
    protected void Start()
    {
        // The close button starts hidden; its handler is wired for whenever it is shown.
        btnClose.gameObject.SetActive(false);
        MyEventTriggerListener.Get(btnWhy.gameObject).OnClick += OnClickWhy;
        MyEventTriggerListener.Get(btnRateus.gameObject).OnClick += OnClickRateUs;
        MyEventTriggerListener.Get(btnClose.gameObject).OnClick += OnClickClose;
    }

    public void OnClickClose(GameObject go, PointerEventData eventData)
    {
        gameObject.GetComponent<UIEffect>().Disappear();
    }

    public void OnClickRateUs(GameObject go, PointerEventData eventData)
    {
        if (!btnClickEnable)
        {
            return;
        }
        // The flag is set false, then true, then false again by Close. Saving and rating run only
        // while the component is enabled, but Close runs either way.
        btnClickEnable = false;
        if (this.enabled)
        {
            UnlockManager.instance.SaveRateused();
            PluginManager.Instance.internalSDk.rateUs();
        }
        btnClickEnable = true;
        Close();
    }

    public void OnClickWhy(GameObject go, PointerEventData eventData)
    {
        if (!btnClickEnable)
        {
            return;
        }
        btnClickEnable = false;
        // The alert is configured right after creation. Its callback runs when the user answers,
        // after this popup has already started closing.
        PopupLayer alerpop = ConfirmPopUpController.CreateAlert();
        alerpop.UpdateTexte("Your suggestion and comments will be taken into consideration for our next app.");
        alerpop.UpdateSize(new Vector2(500, 450));
        alerpop.OnCallBack += (isYes) => {
            Debug.Log("====================confirm=========");
            if (isYes)
            {
                UnlockManager.instance.SaveRateused();
                PluginManager.Instance.internalSDk.rateUs();
            }
            else
            {
                UnlockManager.instance.ResetLvCompleteCount();
            }
            btnClickEnable = true;
        };
        Close();
    }

    void Close()
    {
        btnClickEnable = false;
        gameObject.GetComponent<UIEffect>().Disappear();
    }

    public static RateUsPopUp CreateAlert()
    {
        // Returns null when the prefab fails to load. Otherwise the popup is centred at unit scale
        // under "/Canvas".
        var preb = Resources.Load<RectTransform>("Prefab/RateusLayer");
        if (preb)
        {
            var layer = Instantiate(preb);
            layer.SetParent(GameObject.Find("/Canvas").transform, false);
            layer.localScale = Vector3.one;
            layer.localPosition = Vector3.zero;

            return layer.GetComponent<RateUsPopUp>();
        }
        return null;
    }
}
