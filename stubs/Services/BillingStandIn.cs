// Stand-in for the store's billing service: while the network is on it knows the products of the
// game's own list (IAPPackage), each priced from its RealValue; offline it knows none. It answers
// every purchase and restore unpaid. Only a test's own call to SimulatePaidPurchase makes it pay.
using System.Globalization;
using UnityEngine;

public class BillingStandIn : IIAPAdapter
{
    public override IAPProduct GetIAPProduct(eIAP id)
    {
        IAPPackage package = IAPPackage.GetIAPPackage(id);
        if (package == null || Application.internetReachability == NetworkReachability.NotReachable)
            return null;
        return new IAPProduct { formattedPrice = "$" + package.RealValue.ToString("0.00", CultureInfo.InvariantCulture) };
    }

    public override void PurchaseProduct(eIAP id)
    {
        Debug.Log("Billing: purchase of " + id + " not paid");
    }

    public override void RestorePurchase()
    {
        Debug.Log("Billing: restore answered, nothing paid");
    }

    // For tests only: the store answers a purchase of id as paid, raising OnPurchaseSuccess.
    public void SimulatePaidPurchase(eIAP id)
    {
        PurchaseSucceeded(id);
    }
}
