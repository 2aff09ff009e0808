using UnityEngine;

/// <summary>
/// The outcome of one run: GameMode.GameOver fills it, Results1GUI and ResultsGUI show it.
/// </summary>
public class Results
{
	public int Score;
	// The best score before this run.
	public int HiScore;
	// Level * Player.SCORE_MULTIPLIER, the score bonus in percent.
	public float Multiplier;
	public int Kills;
	// Metres driven.
	public int Distance;
	public int Combo;
	
	// Coins earned: the sum of the parts below, doubled with the double-coins purchase.
	public int CashReward;
	public int CashReward_Distance;
	public int CashReward_CoinPickup;
	public int CashReward_Overtake;
	
	public bool IsHiScore;
	public bool IsDistanceRecord;
	public bool IsKillsRecord;
	public bool IsComboRecord;
}
