/*
 * Builds a fixed, ordered list of credit entries, each a title plus a list of names. Entries with
 * localize type 0 return their title as written. Any other type treats the title as a key,
 * localizes it, and formats the result with the stored parameter. Several entries have an empty
 * title with a "****" name, or a name list that holds one empty string or nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCredits
{
    int LocalizeType;
    string title;
    /// <summary>
    /// Passed as the single format argument; entries without one use the empty string.
    /// </summary>
    private string localizeParam = string.Empty;
    public List<string> Names;

    public GameCredits(int localizeType, string _title, string param, List<string> names)
    {
        LocalizeType = localizeType;
        title = _title;
        localizeParam = param;
        Names = names;
    }

    /// <summary>
    /// Computed on each read rather than stored: for the version entry, a {0} in the template
    /// returned for its key becomes "1.3".
    /// </summary>
    public string Title
    {
        get
        {
            if (LocalizeType == 0)
                return title;
            else
                return string.Format(Localization.Localize(title), localizeParam);
        }
    }

    /// <summary>
    /// Returns a new list on each call, in insertion order, so callers can change it without
    /// affecting later calls.
    /// </summary>
    public static List<GameCredits> GetGameCredits()
    {
        List<GameCredits> credit = new List<GameCredits>();

        credit.Add(new GameCredits(0, string.Empty, string.Empty, new List<string>() { "ROUTE Z" }));
        credit.Add(new GameCredits(1, "CREDITS_version", "1.3", new List<string>() { string.Empty }));
        credit.Add(new GameCredits(0, "COPYRIGHT© 2014 Garvivio, Inc. All rights reserved", string.Empty, new List<string>() { string.Empty }));
        credit.Add(new GameCredits(0, "GARVIVIO™ is a trademark of Garvivio, Inc", string.Empty, new List<string>() { string.Empty }));
        credit.Add(new GameCredits(0, string.Empty, string.Empty, new List<string>() { "****" }));
        credit.Add(new GameCredits(1, "CREDITS_developed_by", string.Empty, new List<string>() { "ZENNEZA GAMES" }));
        credit.Add(new GameCredits(0, string.Empty, string.Empty, new List<string>() { "****" }));
        credit.Add(new GameCredits(1, "CREDITS_published_by", string.Empty, new List<string>() { "GARVIVIO" }));
        credit.Add(new GameCredits(1, "CREDITS_ceo", string.Empty, new List<string>() { "Alex Miller" }));
        credit.Add(new GameCredits(1, "CREDITS_producer", string.Empty, new List<string>() { "Sam Taylor" }));
        credit.Add(new GameCredits(1, "CREDITS_marketing_manager", string.Empty, new List<string>() { "Jordan Lee" }));
        credit.Add(new GameCredits(0, string.Empty, string.Empty, new List<string>() { "****" }));

        // From here on the name lists are empty rather than holding one empty string.
        credit.Add(new GameCredits(1, "CREDITS_get_more", string.Empty, new List<string>()));
        credit.Add(new GameCredits(0, "Website:\nhttp://www.website.example", string.Empty, new List<string>()));
        credit.Add(new GameCredits(0, "Facebook:\nhttp://www.facebook.com/ExamplePage", string.Empty, new List<string>()));
        credit.Add(new GameCredits(0, "Twitter:\nhttp://www.twitter.com/GarvivioMobile", string.Empty, new List<string>()));
        credit.Add(new GameCredits(0, "Youtube:\nhttp://www.youtube.com/GarvivioMobile", string.Empty, new List<string>()));

        credit.Add(new GameCredits(0, "Privacy Policy:\nhttp://www.garvivio.com/privacy", string.Empty, new List<string>()));
        return credit;
    }
}
