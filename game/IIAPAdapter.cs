using UnityEngine;
using System;

public class IIAPAdapter {

    public class IAPProduct
    {
        public string formattedPrice;
    }

    public event Action<eIAP> OnPurchaseSuccess;

    public IIAPAdapter() {
        Init();
    }
    public virtual void Init()
    {}
    // null while the store does not know the product
    public virtual IAPProduct GetIAPProduct(eIAP id)
    {
        return null;
    }
    public virtual void PurchaseProduct(eIAP id)
    {
    }
    public virtual void RestorePurchase()
    {
    }
    // The store answered a purchase (or a restore) of id as paid.
    protected void PurchaseSucceeded(eIAP id)
    {
        if (OnPurchaseSuccess != null)
            OnPurchaseSuccess(id);
    }
}
