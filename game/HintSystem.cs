/*
 * Builds a list of localized hint strings and returns them one at a time in rotation. The position
 * in that rotation is stored in PlayerPrefs, so it carries over between sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class HintSystem
{

    public HintSystem()
    {
    }

    public static List<string> GetHints()
    {
        var result = new List<string>();
        result.Add(Localization.Localize("HINT_1"));
        result.Add(Localization.Localize("HINT_2"));
        result.Add(Localization.Localize("HINT_3"));
        result.Add(Localization.Localize("HINT_4"));
        result.Add(Localization.Localize("HINT_5"));
        // The sixth hint is added only when the energy system is on, so the list holds five or six
        // hints.
        if (CGame.HasEnergySystem) result.Add(Localization.Localize("HINT_6"));
        return result;
    }


    public static string GetRandomHintString()
    {
        String result = String.Empty;
        List<string> hints = GetHints();
        if (hints.Count > 0)
        {

            // Wraps the position back to the start. For example, with five hints a stored index of
            // 5 becomes 0. This also catches an index saved while the list was longer.
            if (LastIndex >= hints.Count)
            {
                LastIndex = 0;
            }

            result = hints[LastIndex];
            LastIndex++;
        }
        return result;
    }

    public static int LastIndex
    {
        set { UnityEngine.PlayerPrefs.SetInt("z_hint_lastindex", value); }
        get { return UnityEngine.PlayerPrefs.GetInt("z_hint_lastindex", 0); }
    }

}
