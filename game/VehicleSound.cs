using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The engine sound of a vehicle. The speed is split into gears; the RPM runs from 0 to 1 within
/// the current gear and sets the pitch, and each shift up raises OnShifting (the exhaust flames).
/// </summary>
public class VehicleSound : MonoBehaviour
{
	public AudioSource engineSource;
	public int gears = 5;
	public float minPitch = 0.6f;
	public float maxPitch = 1.6f;

	public event System.Action OnShifting;

	static List<VehicleSound> all = new List<VehicleSound>();
	static bool paused;
	static bool muted;

	private VehiclePhysics vPhysics;
	private Vehicle vehicle;
	private bool running;
	private int gear;
	private float rpm;

	public void Init()
	{
		vPhysics = GetComponent<VehiclePhysics>();
		vehicle = GetComponent<Vehicle>();
		engineSource.loop = true;
		engineSource.mute = muted;
		all.Add(this);
		// A new car starts on a running game: leaving a paused run (restart, garage) never resumed it.
		paused = false;
	}

	void OnDestroy()
	{
		all.Remove(this);
	}

	public void StartEngine()
	{
		running = true;
		gear = 0;
		if (!paused)
			engineSource.Play();
	}

	public void StopEngine()
	{
		running = false;
		rpm = 0;
		engineSource.Stop();
	}

	/// <summary>
	/// A hit takes the given share off the engine's revs.
	/// </summary>
	public void CarHit(float percent)
	{
		rpm *= 1 - Mathf.Clamp01(percent);
	}

	public float GetRPM()
	{
		return rpm;
	}

	void Update()
	{
		if (!running)
			return;

		float span = vehicle.vParams.maxSpeed / gears;
		float speed = Mathf.Max(0, vPhysics.currentSpeed);
		int g = Mathf.Min((int)(speed / span), gears - 1);
		rpm = Mathf.Clamp01((speed - g * span) / span);
		if (g > gear && OnShifting != null)
			OnShifting();
		gear = g;
		engineSource.pitch = Mathf.Lerp(minPitch, maxPitch, rpm);
	}

	/// <summary>
	/// Pauses the running engines while the game is paused or a tutorial is shown.
	/// </summary>
	public static void PauseAll(bool pause)
	{
		paused = pause;
		all.RemoveAll(s => s == null);
		foreach (VehicleSound s in all)
		{
			if (!s.running)
				continue;
			if (pause)
				s.engineSource.Pause();
			else
				s.engineSource.Play();
		}
	}

	public static void MuteAll(bool mute)
	{
		muted = mute;
		all.RemoveAll(s => s == null);
		foreach (VehicleSound s in all)
			s.engineSource.mute = mute;
	}
}
