/*
 * Update polls the registered timers each frame, runs OnTick when a timer is due and drops
 * finished ones; Instance is set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimerManager : MonoBehaviour
{
	public static TimerManager Instance;
	List<Timer> timers = new List<Timer>();
	void Awake()
	{
		Instance=this;
	}

	void Update()
	{
		for(int i=0;i<timers.Count;++i)
		{
			if(timers[i].IsTick())
			{
				if(timers[i].OnTick!=null)
					timers[i].OnTick();
				if (!timers[i].HasMoreTicks())
				{
					timers.RemoveAt(i);
					// Steps back so the element shifted into slot i is not skipped.
					--i;
				}
			}
		}
	}
	public int AddTimer(Timer t)
	{
		timers.Add(t);
		return t.ID();
	}
	public void RemTimer(int id)
	{
		for(int i=0;i<timers.Count;++i)
		{
			if(timers[i].ID()==id)
			{
				timers.RemoveAt(i);
				return;
			}
		}
	}
	public void Clear()
	{
		timers.Clear();
	}
}
