using UnityEngine;

/// <summary>
/// Applies the player's graphics quality to the engine: each GfxSettings.eQualityDetail is the
/// engine quality level of the same index.
/// </summary>
public class SetQuality
{
	/// <summary>
	/// The quality a device of this memory size (MB) can carry; asked on the first start only.
	/// </summary>
	public static GfxSettings.eQualityDetail AutoDetect()
	{
		int memory = SystemInfo.systemMemorySize;
		if (memory >= 3000)
			return GfxSettings.eQualityDetail.ultra;
		if (memory >= 1800)
			return GfxSettings.eQualityDetail.high;
		if (memory >= 900)
			return GfxSettings.eQualityDetail.medium;
		return GfxSettings.eQualityDetail.low;
	}

	public static void Set()
	{
		QualitySettings.SetQualityLevel((int)CGame.Instance.player.Quality);
	}

	/// <summary>
	/// Called before a scene is loaded: the load runs at the lowest level, and the CGame of the new
	/// scene applies the player's quality again (Set) when it wakes.
	/// </summary>
	public static void Clear()
	{
		QualitySettings.SetQualityLevel((int)GfxSettings.eQualityDetail.low);
	}
}
