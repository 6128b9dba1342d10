/*
 * Checks the Play Games features reached from the main menu by clicking buttons and reading what
 * the game shows or prints. Printed swaps Console.Out around one command to capture its output,
 * and Round feeds an end-of-round score into GameManager and returns what a half-second wait
 * prints, which is where score reports appear.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Play Games from the main menu: sign-in, multiplayer sign-in, leaderboard, achievements.</summary>
public class PlayGamesTests : GameTest
{
    /// <summary>Runs a Player command and returns what the game printed meanwhile.</summary>
    string Printed(string command)
    {
        var writer = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(writer);
        // The console is put back even if the command throws.
        try { Do(command); }
        finally { Console.SetOut(old); }
        return writer.ToString();
    }

    /// <summary>The end of a single-player round, as PlayerMovement reports it.</summary>
    string Round(float distance, int coins, float flight)
    {
        GameManager.I.UpdateScore(distance, coins, flight);
        return Printed("wait 0.5");
    }

    void StartSignedIn()
    {
        Start();
        Do("click COLLECT");
        // Clicking AndroidGPG signs in; a second click signs out, as the first test shows.
        Do("click AndroidGPG");
    }

    [Fact]
    public void SignInShowsLeaderboardAndAchievementsAndSignOutHidesThem()
    {
        Start();
        Do("click COLLECT");
        Assert.DoesNotContain("[Leaderboard]", Look());
        Do("click AndroidGPG");
        Assert.Contains("[Leaderboard]", Look());
        Assert.Contains("[Achievements]", Look());
        Do("click AndroidGPG");
        Assert.DoesNotContain("[Leaderboard]", Look());
        Assert.DoesNotContain("[Achievements]", Look());
    }

    [Fact]
    public void MultiplayerSignsInAndOpensTheLobbyOrTellsTheSignInFailed()
    {
        Start();
        Do("click COLLECT");
        // The fail value makes this one sign-in fail; it is cleared in finally so the retry after
        // Ok succeeds.
        Environment.SetEnvironmentVariable("PLAYGAMES_SIGNIN", "fail");
        try { Do("click Multiplayer"); }
        finally { Environment.SetEnvironmentVariable("PLAYGAMES_SIGNIN", null); }
        Assert.Contains("\"Please Login to Google Play Games\"", Look());
        Assert.DoesNotContain("[MultiplayerLobby]", Look());
        Do("click Ok");
        Do("click Multiplayer");
        Assert.Contains("[MultiplayerLobby]", Look());
    }

    [Fact]
    public void LeaderboardListsTheBestDistancePostedAfterARound()
    {
        StartSignedIn();
        // 120.6 is reported as 120, the fraction dropped.
        Assert.Contains("score 120 reported", Round(120.6f, 3, 0));
        Assert.Contains("1. Player 120", Printed("click Leaderboard"));
    }

    [Fact]
    public void AchievementsListsWhatWasReported()
    {
        StartSignedIn();
        // A distance of 1000 with 100 coins and no flight reports marathon and bullseye but
        // nothing named jetsetgo.
        Round(1000, 100, 0);
        string list = Printed("click Achievements");
        Assert.Contains("<achievement_marathon_id> 100%", list);
        Assert.Contains("<achievement_bullseye_id> 100%", list);
        Assert.DoesNotContain("jetsetgo", list);
    }

    [Fact]
    public void TheBestDistanceIsPostedOnlyWhenItBeatsTheKeptScore()
    {
        StartSignedIn();
        Round(500, 0, 0);
        // DeleteAll clears the local high score, yet the leaderboard keeps 500, so 120 is not
        // reported and 500 still leads.
        PlayerPrefs.DeleteAll();
        StartSignedIn();
        Assert.Contains("\"Highscore: 0\"", Look());
        Assert.DoesNotContain("reported", Round(120, 0, 0));
        Assert.Contains("1. Player 500", Printed("click Leaderboard"));
    }

    [Fact]
    public void ARoundWhileSignedOutIsPostedAfterTheNextSignedInRound()
    {
        Start();
        Do("click COLLECT");
        // The signed-out 300 is not reported then, yet after signing in a round of 100 leaves 300
        // on the leaderboard.
        Assert.DoesNotContain("reported", Round(300, 0, 0));
        Do("click AndroidGPG");
        Round(100, 0, 0);
        Assert.Contains("1. Player 300", Printed("click Leaderboard"));
    }
}
