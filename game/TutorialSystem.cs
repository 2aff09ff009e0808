using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Menu tutorials: a copy of the tutorial arrow on each object to press, until the player has done
/// it. Completed tutorials are remembered in PlayerPrefs and never shown again.
/// </summary>
public class TutorialSystem
{
	static List<Tutorial> shown = new List<Tutorial>();

	/// <summary>
	/// Shows the tutorial on layer's objects unless it is completed or already shown. flipped turns
	/// the arrows upside down, for a target whose marker sits below it.
	/// </summary>
	public static void Show(Tutorial.eID id, GUILayer layer, List<GameObject> objects, bool flipped = false)
	{
		// Arrows of a closed layer or an unloaded scene are gone.
		shown.RemoveAll(t => t.arrow == null);
		if (PlayerPrefs.GetInt("Tutorial_" + id, 0) == 1 || shown.Exists(t => t.id == id))
			return;
		foreach (GameObject target in objects)
		{
			GameObject arrow = UnityEngine.Object.Instantiate(Storage.Instance.p_go_tutorialArrow) as GameObject;
			arrow.transform.parent = target.transform;
			arrow.transform.localPosition = new Vector3(0f, 0f, -1f);
			arrow.transform.localRotation = Quaternion.Euler(0f, 0f, flipped ? 180f : 0f);
			shown.Add(new Tutorial(id, layer, arrow));
		}
	}

	public static void Complete(Tutorial.eID id)
	{
		PlayerPrefs.SetInt("Tutorial_" + id, 1);
		Remove(t => t.id == id);
	}

	/// <summary>
	/// Takes every arrow away; the tutorials stay open and show again next time.
	/// </summary>
	public static void RemoveTutorials()
	{
		Remove(t => true);
	}

	static void Remove(Predicate<Tutorial> match)
	{
		foreach (Tutorial t in shown.FindAll(match))
		{
			if (t.arrow != null)
				UnityEngine.Object.Destroy(t.arrow);
		}
		shown.RemoveAll(match);
	}

	public static bool HasActiveTutorialOnGUI(GUILayer layer)
	{
		return shown.Exists(t => t.layer == layer && t.arrow != null && t.arrow.activeInHierarchy);
	}

	public static bool HasActiveTutorialOnGUIById(Tutorial.eID id, GUILayer layer)
	{
		return shown.Exists(t => t.id == id && t.layer == layer && t.arrow != null && t.arrow.activeInHierarchy);
	}
}
