/*
 * Tracks a consecutive-day reward streak in PlayerPrefs and maps it onto five fixed cash rewards.
 * GetActualDailyBonus only reads the saved streak and last-claim ticks. ChangeActualDailyBonus
 * updates them and stamps the current time, so a read later that same day sees a zero-day gap and
 * returns null; the read must come first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DailyBonus
{
    public int ID;
    public int RewardCash;

    private static List<DailyBonus> _dailyBonuses;
    /// <summary>
    /// Built once on first access and then shared; IDs 1 to 5 pay 500 up to 2000.
    /// </summary>
    public static List<DailyBonus> DailyBonuses
    {
        get
        {
            if (_dailyBonuses == null)
            {
                _dailyBonuses = new List<DailyBonus>();
                _dailyBonuses.Add(new DailyBonus(1, 500));
                _dailyBonuses.Add(new DailyBonus(2, 750));
                _dailyBonuses.Add(new DailyBonus(3, 1000));
                _dailyBonuses.Add(new DailyBonus(4, 1500));
                _dailyBonuses.Add(new DailyBonus(5, 2000));
            }
            return _dailyBonuses;
        }
    }

    public DailyBonus(int id, int rewardCash)
    {
        ID = id;
        RewardCash = rewardCash;
    }

    private static DailyBonus GetDailyBonus(int id)
    {
        foreach (DailyBonus data in DailyBonuses)
        {
            if (data.ID == id)
                return data;
        }
        return null;
    }

    /// <summary>
    /// Every value outside 1 to 5, including 0 and negatives, falls to the day-5 entry, so a streak
    /// of 7 still pays 2000.
    /// </summary>
    public static DailyBonus GetDailyBonusByDay(int day)
    {
        switch (day)
        {
            case 1:
                return GetDailyBonus(1);
            case 2:
                return GetDailyBonus(2);
            case 3:
                return GetDailyBonus(3);
            case 4:
                return GetDailyBonus(4);
            case 5:
                return GetDailyBonus(5);
            default:
                return GetDailyBonus(5);
        }
    }

    private static DateTime GetNow()
    {
        return DateTime.Now;
    }

    public static DailyBonus GetActualDailyBonus()
    {
        int dailyBonusDays = PlayerPrefs.GetInt("z_dailybonusdays", 0);
        string lastPlayedDate = PlayerPrefs.GetString("z_lastdailybonustime", string.Empty);
        // With no saved time the gap is 0, so no bonus is due.
        long playedTime = lastPlayedDate != string.Empty ? long.Parse(lastPlayedDate) : GetNow().Ticks;
        DateTime lastPlayedTime =  new DateTime(playedTime);
        int dayDiff = GetDayDiff(lastPlayedTime, GetNow());

        // A bonus is due only after a claim on the previous calendar day: a saved streak of 2
        // gives day 3, paying 1000.
        if (dayDiff == 1)
            return GetDailyBonusByDay(dailyBonusDays + 1);

        return null;
    }

    public static void ChangeActualDailyBonus()
    {
        int dailyBonusDays = PlayerPrefs.GetInt("z_dailybonusdays", 0);
        string lastPlayedDate = PlayerPrefs.GetString("z_lastdailybonustime", string.Empty);
        long playedTime = lastPlayedDate != string.Empty ? long.Parse(lastPlayedDate) : GetNow().Ticks;
        DateTime lastPlayedTime = new DateTime(playedTime);
        int dayDiff = GetDayDiff(lastPlayedTime, GetNow());

        // A gap of 0 keeps the streak, and any gap other than 0 or 1, including a negative one,
        // resets it.
        if (dayDiff == 1)
        {
            PlayerPrefs.SetInt("z_dailybonusdays", dailyBonusDays + 1);
        }
        else
        if (dayDiff != 0)
        {
            PlayerPrefs.SetInt("z_dailybonusdays", 0);
        }

        // A negative gap resets the streak but leaves the saved time unchanged.
        if (dayDiff >= 0)
        {
            PlayerPrefs.SetString("z_lastdailybonustime", GetNow().Ticks.ToString());
        }
    }

    public static int GetDayDiff(DateTime day, DateTime newDay)
    {
        // Dropping the time of day makes 23:59 to 00:01 on the next day count as a gap of 1.
        DateTime oldTime = new DateTime(day.Year, day.Month, day.Day);
        DateTime newTime = new DateTime(newDay.Year, newDay.Month, newDay.Day);

        var diff = (newTime - oldTime);
        return (int)diff.TotalDays;
    }
}
