/*
 * Supplies the release-note lines shown to players, built as a new list on each call; bracketed
 * hex codes are embedded around highlighted words, and an empty entry separates the feature lines
 * from the closing thanks.
 */
using System.Collections.Generic;

public class WhatsNew
{
	public static List<string> GetStrings()
	{
		List<string> list = new List<string>();
		list.Add("New Car: [#FF7F27]Interceptor[#000000] Massive police car for gaining highscores");
		list.Add("New Car: [#FF7F27]Nightscream[#000000] Fast concept car for gaining a lot of cash");
        list.Add("Remastered [#FF7F27]maps[#000000] & [#FF7F27]cars[#000000]");
        list.Add("Completely [#FF7F27]new visuals");
        list.Add("Now with even [#FF7F27]better experience!"); 
		list.Add("...and lots of other improvements, optimizations and bugfixes");
        list.Add(string.Empty);
        list.Add("Thank you for updating the game. Now let's kill some zombies!");

		return list;
	}
}
