using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One reward per calendar day. Days in row grow by one when the last reward was yesterday and
/// restart at 1 after a missed day. Both are kept in PlayerPrefs.
/// </summary>
public class DailyLogin_RuleDailyReward : IDailyRewardRules
{
    public const string LastRewardDateKey = "DailyReward_LastRewardDate";
    public const string DaysInRowKey = "DailyReward_DaysInRow";
    private const string DateFormat = "yyyy-MM-dd";

    /// <summary>
    /// True on the first check of a day; that check also records today and the new days-in-row.
    /// </summary>
    public bool DoesUserGetReward()
    {
        DateTime today = DateTime.Now.Date;
        DateTime lastDate;
        bool hasLast = DateTime.TryParseExact(PlayerPrefs.GetString(LastRewardDateKey, string.Empty), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastDate);

        if (hasLast && lastDate == today)
        {
            return false;
        }

        int daysInRow = (hasLast && lastDate == today.AddDays(-1)) ? PlayerPrefs.GetInt(DaysInRowKey, 0) + 1 : 1;
        PlayerPrefs.SetString(LastRewardDateKey, today.ToString(DateFormat, CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt(DaysInRowKey, daysInRow);
        return true;
    }

    public int GetDaysInRow()
    {
        return PlayerPrefs.GetInt(DaysInRowKey, 0);
    }
}
