using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The base of the shop windows. It buys the packs (everything, food, decorations, no ads)
/// through the store's billing; when a purchase goes through, UnlockManager records it and tells
/// the levels, and the window closes if it was asked to. An unpaid answer changes nothing.
/// Restore applies again every pack the store reports the player owns.
/// </summary>
public class PurchaseController : MonoBehaviour
{
    public const string AllProductId = "unlock_all";
    public const string FoodProductId = "unlock_food";
    public const string DecorationProductId = "unlock_decoration";
    public const string AdsProductId = "remove_ads";

    /// <summary>
    /// For the windows to extend; the base needs no setting up.
    /// </summary>
    protected virtual void Start()
    {
    }

    /// <summary>
    /// Shows the window (again): it pops in with the window sound.
    /// </summary>
    protected void onOpen()
    {
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_popup);
        GetComponent<UIEffect>().Show();
    }

    /// <summary>
    /// The click of the close button; the windows take themselves away.
    /// </summary>
    protected virtual void OnClickClose()
    {
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ClickBtn);
    }

    protected void BuyAll(bool autoClose)
    {
        Buy(AllProductId, autoClose);
    }

    protected void BuyFoods(bool autoClose)
    {
        Buy(FoodProductId, autoClose);
    }

    protected void BuyDecoration(bool autoClose)
    {
        Buy(DecorationProductId, autoClose);
    }

    protected void BuyAds(bool autoClose)
    {
        Buy(AdsProductId, autoClose);
    }

    protected void Restore()
    {
        Billing.Restore((List<string> owned) =>
        {
            foreach (string productId in owned)
            {
                Unlock(productId);
            }
        });
    }

    private void Buy(string productId, bool autoClose)
    {
        Billing.Purchase(productId, (bool paid) =>
        {
            if (!paid)
            {
                return;
            }
            Unlock(productId);
            if (autoClose)
            {
                OnClickClose();
            }
        });
    }

    private void Unlock(string productId)
    {
        switch (productId)
        {
            case AllProductId:
                UnlockManager.instance.UnlockAll();
                break;
            case FoodProductId:
                UnlockManager.instance.UnlockFood();
                break;
            case DecorationProductId:
                UnlockManager.instance.UnlockDecoration();
                break;
            case AdsProductId:
                UnlockManager.instance.UnlockAds();
                break;
        }
    }
}
