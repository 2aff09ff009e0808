using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A time based trail (the skid marks): sections of the path this object leaves, each kept for
/// `time` seconds. `time` tweens toward a target, so a trail can fade in and out.
/// </summary>
public class Trail : MonoBehaviour
{
	public float time;
	// A new section is added only after moving this far from the last one.
	public float minDistance = 0.1f;

	private List<TronTrailSection> sections = new List<TronTrailSection>();
	private float timeToTweenTo;
	private float tweenSpeed;

	public void StartTrail(float timeToTweenTo, float fadeInTime)
	{
		this.timeToTweenTo = timeToTweenTo;
		if (fadeInTime > 0)
			tweenSpeed = timeToTweenTo / fadeInTime;
		else
			time = timeToTweenTo;
	}

	public void SetTime(float trailTime, float timeToTweenTo, float tweenSpeed)
	{
		time = trailTime;
		this.timeToTweenTo = timeToTweenTo;
		this.tweenSpeed = tweenSpeed;
		if (time <= 0)
			ClearTrail();
	}

	public void ClearTrail()
	{
		sections.Clear();
	}

	public void Itterate(float itterateTime)
	{
		Vector3 p = transform.position;
		if (sections.Count == 0 || (sections[0].point - p).sqrMagnitude > minDistance * minDistance)
		{
			TronTrailSection section = new TronTrailSection(p, itterateTime);
			section.upDir = transform.rotation * Vector3.up;
			sections.Insert(0, section);
		}
	}

	/// <summary>
	/// Tweens the time and drops the sections older than it.
	/// </summary>
	public void UpdateTrail(float currentTime, float deltaTime)
	{
		time = Mathf.MoveTowards(time, timeToTweenTo, tweenSpeed * deltaTime);
		while (sections.Count > 0 && currentTime > sections[sections.Count - 1].time + time)
			sections.RemoveAt(sections.Count - 1);
		if (time <= 0)
			ClearTrail();
	}
}
