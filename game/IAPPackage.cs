/*
 * Describes in-app purchase packages, each with an id, a description key, cash rewards and a
 * price, and keeps a static catalogue of them. The catalogue is built on the first read of
 * Packages and the same list is returned afterwards. GetIAPPackage walks it in order and returns
 * the first entry with a matching id, or null if none matches. The description is stored as a
 * localization key and translated on every read, so the text follows the current language.
 */
using System;
using System.Collections.Generic;

public class IAPPackage
{
    private eIAP _id;

    private String _description;
    private int _cashReward;
    /// <summary>
    /// Every catalogue entry sets this to 0.
    /// </summary>
    private int _freeCashReward;
    /// <summary>
    /// The price as a float, for example 1.99 for the double cash pack.
    /// </summary>
    private float _realValue;

    private static List<IAPPackage> _packages;
    
    public IAPPackage(eIAP id, string description, int cashReward, int freecashReward, float realValue)
    {
        _id = id;
        _description = description;
        _cashReward = cashReward;
        _freeCashReward = freecashReward;
        _realValue = realValue;
    }

    public eIAP ID
    {
        get { return _id; }
    }

    public String Description
    {
        get { return Localization.Localize(_description); }
    }

    public int CashReward
    {
        get { return _cashReward; }
    }

    public int FreeCashReward
    {
        get { return _freeCashReward; }
    }

    public float RealValue
    {
        get { return _realValue; }
    }

    public static List<IAPPackage> Packages
    {
        get
        {
            // Only the first access fills the list, and every later caller shares that same
            // instance.
            if (_packages == null)
            {
                _packages = new List<IAPPackage>();
                _packages.Add(new IAPPackage(eIAP.pack_double_cash, "IAPSCREEN_pack_doublecoins_desc", 0, 0, 1.99f));
                _packages.Add(new IAPPackage(eIAP.pack_0, string.Empty, 40000, 0, 1.99f));
                _packages.Add(new IAPPackage(eIAP.pack_1, string.Empty, 70000, 0, 2.99f));
                _packages.Add(new IAPPackage(eIAP.pack_2, string.Empty, 140000, 0, 4.99f));
                // Cash rewards rise with price, for example 350000 for 9.99 against 40000 for
                // 1.99.
                _packages.Add(new IAPPackage(eIAP.pack_3, string.Empty, 350000, 0, 9.99f));
                _packages.Add(new IAPPackage(eIAP.pack_4, string.Empty, 800000, 0, 19.99f));
                _packages.Add(new IAPPackage(eIAP.energie_upgrade, string.Empty, 0, 0, 1.99f));
                _packages.Add(new IAPPackage(eIAP.free_cash, string.Empty, 0, 0, 0));
                _packages.Add(new IAPPackage(eIAP.go_premium, "IAPSCREEN_pack_premium_desc", 0, 0, 6.99f));
                _packages.Add(new IAPPackage(eIAP.unlock_all, string.Empty, 0, 0, 0));
            }

            return _packages;
        } 
    }


    public static IAPPackage GetIAPPackage(eIAP id)
    {
        // Entries are compared by id only, so if two shared an id the earlier one in the list
        // would be returned.
        foreach (var package in Packages)
        {
            if (package != null && package.ID == id)
            {
                return package;
            }
        }
        return null;
    }
}
