/*
 * Checks the start of the game: the daily reward panel with its streak, and the menus with the
 * back key and the quit question. The streak rests on the date stored under LastRewardDateKey,
 * which the tests rewind with Day to fake earlier logins.
 */
using System;
using System.Globalization;
using Privador.UI;
using UnityEngine;
using Xunit;

/// <summary>The start: the daily reward, the main menu and its navigation.</summary>
public class StartTests : GameTest
{
    static string Day(int daysAgo)
    {
        // The invariant culture keeps yyyy-MM-dd the same on any locale; Day(1) is yesterday and
        // Day(2) is the day before.
        return DateTime.Now.Date.AddDays(-daysAgo).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    [Fact]
    public void DailyRewardPaysOncePerDayAndCountsTheStreak()
    {
        Start();
        string look = Look();
        // A first start offers day 1, worth 50 blossoms.
        Assert.Contains("\"Day 1: today\"", look);
        Assert.Contains("\"50\"", look);
        Do("click COLLECT");
        Assert.Contains("\"Blossom: 50\"", Look());

        Start();
        // A second start on the same day goes straight to MainMenu, without the reward panel.
        Assert.Equal("MainMenu", Application.loadedLevelName);

        // A last reward dated yesterday continues the streak: day 2 adds 100, taking 50 to 150.
        PlayerPrefs.SetString(DailyLogin_RuleDailyReward.LastRewardDateKey, Day(1));
        Start();
        Assert.Contains("\"Day 1: collected\"", Look());
        Assert.Contains("\"Day 2: today\"", Look());
        Do("click COLLECT");
        Assert.Contains("\"Blossom: 150\"", Look());

        // A gap of two days resets the streak to day 1.
        PlayerPrefs.SetString(DailyLogin_RuleDailyReward.LastRewardDateKey, Day(2));
        Start();
        Assert.Contains("\"Day 1: today\"", Look());
    }

    [Fact]
    public void MenuNavigatesAndAsksBeforeQuitting()
    {
        Start();
        // The back key on the first screen asks before quitting.
        Do("key escape");
        Assert.Contains("Do you want to Quit the game ?", Look());
        Do("click No");
        Assert.DoesNotContain("Do you want to Quit", Look());
        Do("click COLLECT");
        Do("click Options");
        Assert.Contains("[Settings]", Look());
        Do("click Credits");
        var credits = GameObject.Find("CreditsText").transform;
        float y = credits.localPosition.y;
        Do("wait 0.5");
        // The credits text must move upward within half a second.
        Assert.True(credits.localPosition.y > y);
        Do("click Close");
        Do("click Help");
        Assert.Contains("[Help]", Look());
        // The back key from Help returns to Settings.
        Do("key escape");
        Assert.Contains("[Settings]", Look());
        Do("click Close");
        Do("click STORE");
        Do("click Close");
        Do("click level_selection");
        Assert.Contains("[LevelSelection]", Look());
        Do("key escape");
        Assert.Contains("[MainMenu]", Look());
        Do("key escape");
        Assert.Contains("Do you want to Quit the game ?", Look());
        Do("click Yes");
        // Answering Yes must reach the host as a quit request.
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void ClosedDialogsIgnoreTheBackKeyAndBackFromTheFirstScreenGoesHome()
    {
        Start();
        Do("click COLLECT");
        int no = 0, ok = 0;
        ConfirmationScreen.GetInstance.ShowPage("Join?", () => { }, () => no++);
        Do("click Yes");
        InformationScreen.GetInstance.ShowPage("Joined", () => ok++);
        Do("click Ok");
        // With both dialogs closed, the back key must not call the confirmation's No callback or
        // run the information callback a second time.
        Do("key escape");
        Assert.Equal(0, no);
        Assert.Equal(1, ok);
        Do("click No");
        Do("click STORE");
        // Going back after the main menu was opened from the store must end on the main menu.
        UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.MainMenu);
        UIScreenManager.Instance.GoBack();
        Assert.Contains("[MainMenu]", Look());
    }
}
