/*
 * Provides the base for shop popups, extending PurchaseController. Each OnClickShopBuy method
 * first checks UnlockManager. If the package or the all-in-one package is already owned, it shows
 * an "already purchased" alert instead of buying. ShowShop instantiates the full shop prefab under
 * a given parent. Closing runs the inherited close, then the UIEffect disappear animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Spine.Unity;
using DG.Tweening;
using DragonU3DSDK;
using System;

/// <summary>
/// 购买界面弹出类
/// </summary>
public class ShopPopUpController : PurchaseController
{
    /// <summary>
    /// Nothing in this class changes it, so doClose runs on every close.
    /// </summary>
    private bool m_clickEnable = true;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        onOpen();
    }



    void OnDestroy()
    {

    }



    /// <summary>
    /// 弹出购买界面
    /// </summary>
    /// <param name="parent">父节点</param>
    public static void ShowShop(Transform parent)
    {
        // The prefab is loaded by path on each call. worldPositionStays false keeps its layout
        // relative to the parent.
        var go = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefab/ShopLayer") as GameObject);
        go.transform.SetParent(parent, false);
    }

    public void OnClickShopBuyDecoration(bool isAutoClose = true)
    {
        if (UnlockManager.instance.isAllUnlocked || UnlockManager.instance.isDecorationUnlocked)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package!");
            return;
        }
        BuyDecoration(isAutoClose);
    }

    public void OnClickShopBuyFood(bool isAutoClose = true)
    {
        if (UnlockManager.instance.isAllUnlocked ||
            UnlockManager.instance.isFoodUnlocked)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package!");
            return;
        }

        BuyFoods(isAutoClose);
    }

    public void OnClickShopBuyAds(bool isAutoClose = true)
    {
        if (UnlockManager.instance.isAllUnlocked ||
            UnlockManager.instance.isAdsUnlocked)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package!");
            return;
        }

        BuyAds(isAutoClose);
    }

    public void OnClickShopBuyAll(bool isAutoClose = true)
    {
        if (UnlockManager.instance.isAllUnlocked)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package!");
            return;
        }

        // Buying all is also refused when ads, food and decoration are each already owned, with
        // its own message.
        if (UnlockManager.instance.isAdsUnlocked &&
        UnlockManager.instance.isFoodUnlocked &&
        UnlockManager.instance.isDecorationUnlocked)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased the other four packages!");
            return;
        }

        BuyAll(isAutoClose);
    }

    public void OnClickShopRestore()
    {
        Restore();
    }

    protected override void OnClickClose()
    {
        // The inherited close logic runs before the disappear animation starts.
        base.OnClickClose();
        if (m_clickEnable)
        {
            doClose();
        }
    }



    private void doClose()
    {
        Debug.Log("====on shop do Close  ");
        this.gameObject.GetComponent<UIEffect>().Disappear();
    }
}
