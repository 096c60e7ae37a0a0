using System;
using IAPs;
using UnityEngine;

/// <summary>
/// A timed promo item (the starter pack on the game-over carousel). It hides itself once bought or
/// once the promo time has run out, then calls onAfterItemDisabled.
/// </summary>
public class IAPItemPromoDisplay : MonoBehaviour
{
    public IAPManager.PromoIAP saleType;
    public Action onAfterItemDisabled;

    /// <summary>
    /// A BaseIAP on the same object sells the promo's product.
    /// </summary>
    private void OnEnable()
    {
        BaseIAP iap = GetComponent<BaseIAP>();
        if (iap != null)
        {
            iap.type = (IAPEnumType)saleType;
            iap.onPurchaseFunc = DisableItem;
            iap.Init();
        }
    }

    private void Update()
    {
        IAPManager.IAPEntry entry = IAPManager.Instance.IAPs[(int)saleType];
        if (DateTime.Now >= IAPPrefs.PromoIAPStartTime(entry.data.name).AddHours(entry.promoDurationHours))
        {
            DisableItem();
        }
    }

    private void DisableItem()
    {
        gameObject.SetActive(false);

        if (onAfterItemDisabled != null)
        {
            onAfterItemDisabled();
        }
    }
}
