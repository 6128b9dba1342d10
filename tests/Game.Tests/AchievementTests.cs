using System.Collections.Generic;
using Privador;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>The XP level and the achievements: progress, unlocks and their report to Play Games.</summary>
public class AchievementTests : GameTest
{
    [Fact]
    public void SavedProgressIsReadBackAndABadEntryStartsAgain()
    {
        PlayerPrefs.SetString("Bullseye", "COINS_90@false_false");
        PlayerPrefs.SetString("Death Master", "DIE_x@false_false");
        PlayerPrefs.SetString("Super Power", "POWERUPMULTIPLIER_1@true_true");
        Start();
        var unlocked = new List<string>();
        UnityAction<string, string, string, int> onUnlock = (name, id, text, reward) => unlocked.Add(name);
        AchievementTracker.OnAchievementUnlockedEvent += onUnlock;
        try
        {
            AchievementTracker tracker = AchievementTracker.GetInstance();
            tracker.TrackAchievement(AchievementTracker.EAchievementType.COINS, 10);
            tracker.TrackAchievement(AchievementTracker.EAchievementType.POWERUPMULTIPLIER, 1);
            tracker.TrackAchievement(AchievementTracker.EAchievementType.DIE, 1);
        }
        finally { AchievementTracker.OnAchievementUnlockedEvent -= onUnlock; }
        Assert.Equal(new[] { "Bullseye" }, unlocked);
        Assert.Equal("COINS_100@true_true", PlayerPrefs.GetString("Bullseye"));
        Assert.Equal("DIE_1@false_false", PlayerPrefs.GetString("Death Master"));
    }
}
