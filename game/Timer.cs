using System;
using UnityEngine;

/// <summary>
/// A repeating timer for TimerManager: it ticks every interval seconds of game time, ticks times
/// in all, and TimerManager calls OnTick on each tick.
/// </summary>
public class Timer
{
	static int lastId;

	public Action OnTick;

	int id = ++lastId;
	float interval;
	int ticksLeft;
	float nextTickTime;

	public Timer(float interval, int ticks, Action onTick)
	{
		this.interval = interval;
		ticksLeft = ticks;
		OnTick = onTick;
		nextTickTime = Time.time + interval;
	}

	/// <summary>
	/// Polled every frame: true once the next tick is due, and that tick is then counted.
	/// </summary>
	public bool IsTick()
	{
		if (Time.time < nextTickTime)
			return false;
		nextTickTime += interval;
		ticksLeft--;
		return true;
	}

	public bool HasMoreTicks()
	{
		return ticksLeft > 0;
	}

	public int ID()
	{
		return id;
	}
}
