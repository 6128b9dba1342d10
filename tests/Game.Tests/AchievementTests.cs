/*
 * Drives the game through text commands (clicks, waits, holds) from the main menu and checks the
 * XP level, coins and the achievement records kept in PlayerPrefs. Round plays one run of level_1
 * until the reward screen shows, then returns to the menu. Progress reads the count out of a saved
 * achievement string. Unlock events are caught by adding a handler to the static
 * AchievementTracker.OnAchievementUnlockedEvent and removing it in a finally block each time, so a
 * handler from one test never counts another test's unlocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Privador;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>The XP level and the achievements: progress, unlocks and their report to Play Games.</summary>
public class AchievementTests : GameTest
{
    /// <summary>From the main menu: level_1 until the runner dies, skip the video, back to the menu.</summary>
    void Round(params string[] during)
    {
        Do("click level_selection");
        Do("click Level_1");
        Do("wait 6.5");
        foreach (string command in during) Do(command);
        // Polls up to 60 half-second waits, about 30 s of game time, for the reward screen; Skip
        // is clicked even if it never shows.
        for (int i = 0; i < 60 && !Look().Contains("[RandomReward]"); i++)
            Do("wait 0.5");
        Do("click Skip");
        Do("click MainMenu");
    }

    static int Progress(string achievement)
    {
        string saved = PlayerPrefs.GetString(achievement);
        // Takes the text between the first '_' and the '@', e.g. "COINS_100@true_true" gives
        // IndexOf('_') 5 and IndexOf('@') 9, so Substring(6, 3) is "100"; a non-numeric count such
        // as "DIE_x@..." makes int.Parse throw.
        return int.Parse(saved.Substring(saved.IndexOf('_') + 1, saved.IndexOf('@') - saved.IndexOf('_') - 1));
    }

    [Fact]
    public void BlossomsOverRunsRaiseTheSavedLevel()
    {
        Start();
        Do("click COLLECT");
        Round();
        PlayerProfiler profile = PlayerProfiler.GetInstance;
        Assert.InRange(profile.GetTotalCoins(), 51, 150);
        Assert.Equal(2, profile.GetLevel());
        // A fresh start must read the level back from the save, and a second round with coins in
        // the same range leaves it at 2.
        Start();
        Assert.Equal(2, PlayerProfiler.GetInstance.GetLevel());
        Round();
        Assert.InRange(PlayerProfiler.GetInstance.GetTotalCoins(), 51, 150);
        Assert.Equal(2, PlayerProfiler.GetInstance.GetLevel());
    }

    [Fact]
    public void RoundsAddProgressAndAMetTargetUnlocksOnceAndIsReported()
    {
        var unlocked = new List<string>();
        UnityAction<string, string, string, int> onUnlock = (name, id, text, reward) => unlocked.Add(name);
        AchievementTracker.OnAchievementUnlockedEvent += onUnlock;
        try
        {
            Start();
            Do("click COLLECT");
            Do("click AndroidGPG");
            Round("click MagnetPower", "hold 1");
            Assert.Equal(new[] { "Road Trip" }, unlocked);
            Assert.Equal("POWERUPMAGNET_1@true_true", PlayerPrefs.GetString("Road Trip"));
            Assert.Equal(1, Progress("Death Master"));
            int coins = Progress("Bullseye"), distance = Progress("Marathon");
            Assert.True(coins > 0 && distance > 0 && Progress("Jet Set Go") > 0);
            // Console output is captured only around the Achievements click, and the old writer is
            // restored in finally, so the Play Games report can be searched without hiding later
            // output.
            TextWriter old = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try { Do("click Achievements"); }
            finally { Console.SetOut(old); }
            Assert.Contains("PlayGames: achievements of Player: <achievement_road_trip_id> 100%", log.ToString());

            // On the second run Road Trip is already unlocked, so no new event may fire, while the
            // counting achievements keep growing from their saved values.
            Start();
            Do("click AndroidGPG");
            Round("click MagnetPower");
            Assert.Single(unlocked);
            Assert.Equal(2, Progress("Death Master"));
            Assert.True(Progress("Bullseye") > coins && Progress("Marathon") > distance);
        }
        finally { AchievementTracker.OnAchievementUnlockedEvent -= onUnlock; }
    }

    [Fact]
    public void SavedProgressIsReadBackAndABadEntryStartsAgain()
    {
        // Bullseye starts 10 short of the saved 100, Death Master holds a count that is not a
        // number, and Super Power is already saved as unlocked. The asserts then expect only
        // Bullseye to unlock, no repeat for Super Power, and Death Master to count again from
        // zero.
        PlayerPrefs.SetString("Bullseye", "COINS_90@false_false");
        PlayerPrefs.SetString("Death Master", "DIE_x@false_false");
        PlayerPrefs.SetString("Super Power", "POWERUPMULTIPLIER_1@true_true");
        Start();
        Assert.Equal(new[] { "Bullseye" }, Unlocked(tracker =>
        {
            tracker.TrackAchievement(AchievementTracker.EAchievementType.COINS, 10);
            tracker.TrackAchievement(AchievementTracker.EAchievementType.POWERUPMULTIPLIER, 1);
            tracker.TrackAchievement(AchievementTracker.EAchievementType.DIE, 1);
        }));
        Assert.Equal("COINS_100@true_true", PlayerPrefs.GetString("Bullseye"));
        Assert.Equal("DIE_1@false_false", PlayerPrefs.GetString("Death Master"));
    }

    /// <summary>The names of the achievements that the calls in track unlock.</summary>
    static List<string> Unlocked(Action<AchievementTracker> track)
    {
        var unlocked = new List<string>();
        UnityAction<string, string, string, int> onUnlock = (name, id, text, reward) => unlocked.Add(name);
        AchievementTracker.OnAchievementUnlockedEvent += onUnlock;
        try { track(AchievementTracker.GetInstance()); }
        finally { AchievementTracker.OnAchievementUnlockedEvent -= onUnlock; }
        return unlocked;
    }

    [Fact]
    public void ServerDataReplacesTheBundledAchievementsSoAnUnlockFiresOnce()
    {
        Start();
        Assert.Equal(new[] { "Road Trip" }, Unlocked(tracker =>
        {
            // The server XML holds a single achievement with target 1, so one magnet use must
            // unlock it and raise exactly one event.
            tracker.SetDataFromServer("<Achievements><Achievement name=\"Road Trip\" uniqueId=\"rt\" description=\"Use a magnet\" progressive=\"false\" reward=\"20\">"
                + "<AchievementData type=\"POWERUPMAGNET\" target=\"1\" /></Achievement></Achievements>");
            tracker.TrackAchievement(AchievementTracker.EAchievementType.POWERUPMAGNET, 1);
        }));
    }
}
