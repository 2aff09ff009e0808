// Stand-in for the store's billing service: it knows no products (GetIAPProduct answers null)
// and answers every purchase and restore unpaid. Only a test's own call to SimulatePaidPurchase
// makes it pay.
using UnityEngine;

public class BillingStandIn : IIAPAdapter
{
    public override void PurchaseProduct(eIAP id)
    {
        Debug.Log("Billing: purchase of " + id + " not paid");
    }

    // For tests only: the store answers a purchase of id as paid, raising OnPurchaseSuccess.
    public void SimulatePaidPurchase(eIAP id)
    {
        PurchaseSucceeded(id);
    }
}
