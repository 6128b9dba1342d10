/*
 * Drives the game from the main menu into level_1 and checks the magnet, invincible and multiplier
 * power-ups and the reward video. Each check compares the HUD text, the counts in PlayerProfiler
 * and the screen text that Look returns. Run is the shared path into a level: it collects the
 * daily reward and lets a test change the profile while still at the menu. It then gives the
 * level's tiler a single named chunk, so that the course ahead is known. The last two tests call
 * RandomNumberGenerator and PlayerProfiler directly and never enter a level.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The power-ups, the reward video and the rules they rest on.</summary>
public class PowerUpTests : GameTest
{
    /// <summary>From the main menu through level selection into level_1, on a course of one tile kind, running.</summary>
    void Run(string tile, System.Action atMenu = null)
    {
        Start();
        Do("click COLLECT");
        // atMenu runs after COLLECT and before the level is chosen, so the level starts with the
        // changed counts; the multiplier test uses this to enter with one left.
        if (atMenu != null) atMenu();
        Do("click level_selection");
        Do("click Level_1");
        Do("wait 1.2");
        var tiler = GameObject.FindGameObjectWithTag(LevelTiler.TAG).GetComponent<LevelTiler>();
        // First throws if no chunk from Scenes.LevelChunks has this name, so a misspelt tile fails
        // the setup rather than running on the default course.
        tiler.SetPrefabs(new[] { Scenes.LevelChunks().First(c => c.name == tile), null });
        // InitTiler comes after SetPrefabs so that the tiler starts over from the chunk just
        // given.
        tiler.InitTiler();
        Do("wait 5.5");
    }

    static GameObject Runner { get { return GameObject.Find("Runner"); } }

    static string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

    [Fact]
    public void MagnetPullsNearBlossomsInForItsTime()
    {
        Run("Flat");
        GameObject[] ahead = null;
        // Polls for up to 300 frames until at least one magnet collectable is in the window ahead;
        // if none comes, ahead stays empty and NotEmpty fails.
        for (int i = 0; i < 300 && (ahead == null || ahead.Length == 0); i++)
        {
            Host.Frame();
            float x = Runner.transform.position.x;
            // The window runs from 4 to 7.5 units ahead of the runner: with the runner at x = 20,
            // only collectables between 24 and 27.5 are taken.
            ahead = GameObject.FindGameObjectWithTag(LevelTiler.TAG).GetComponentsInChildren<CollectableMagnet>().Select(c => c.gameObject)
                .Where(b => b.transform.position.x > x + 4f && b.transform.position.x < x + 7.5f).ToArray();
        }
        Assert.NotEmpty(ahead);
        int blossoms = int.Parse(Text("HUD/Blossoms"));
        Do("click MagnetPower");
        Assert.All(ahead, b => Assert.False(b.activeSelf));
        // Every pulled blossom must be counted at once, so the total rises by exactly the number
        // found in the window.
        Assert.Equal(blossoms + ahead.Length, int.Parse(Text("HUD/Blossoms")));
        // One use takes the default stock of three magnets down to two, both on the button and in
        // the profile.
        Assert.Equal("2", Text("HUD/MagnetPower/PowerCount"));
        Assert.Equal(2, PlayerProfiler.GetInstance.GetMagnetPowerupCount());
        // Waiting 10 seconds outlasts the magnet's time, after which the runner's Magnet collider
        // must be off while the button still shows the remaining 2.
        Do("wait 10");
        Assert.False(GameObject.Find("Runner/Magnet").GetComponent<Collider>().enabled);
        Assert.Contains("[MagnetPower] 2", Look());
    }

    [Fact]
    public void InvincibleDoublesTheSpeedAndPassesSpikes()
    {
        Run("Spikes");
        Do("click InivinciblePower");
        float x = Runner.transform.position.x;
        Do("wait 1");
        // Twelve units in one second, within 0.5, is the doubled speed this test expects.
        Assert.Equal(12f, Runner.transform.position.x - x, 0.5f);
        Do("wait 6");
        Assert.True(Runner.activeSelf);
        // Seven seconds later, the runner must still be active and more than 60 units on across
        // the spike course, with no reward screen shown, which would mean the run ended.
        Assert.True(Runner.transform.position.x > x + 60f);
        Assert.DoesNotContain("[RandomReward]", Look());
        Assert.Equal(2, PlayerProfiler.GetInstance.GetInvinciblePowerupCount());
    }

    [Fact]
    public void InvincibleStartedInAJumpRunsAtTheStartHeight()
    {
        Run("Flat");
        Do("swipe up");
        Do("click InivinciblePower");
        Do("wait 2");
        // y must be back at 1 to two decimals, the height the run started at, even though the jump
        // began before the power-up.
        Assert.Equal(1f, Runner.transform.position.y, 2);
    }

    [Fact]
    public void MultiplierSpendsOneAndTheButtonHidesAtZero()
    {
        Run("Flat", () =>
        {
            // Two uses from the default of three leave one, which the HUD shows before the click.
            PlayerProfiler.GetInstance.ConsumeMultiplierPowerup();
            PlayerProfiler.GetInstance.ConsumeMultiplierPowerup();
        });
        Assert.Contains("[MultiplierPower] 1", Look());
        Do("click MultiplierPower");
        Assert.Equal("0", Text("HUD/MultiplierPower/PowerCount"));
        Assert.Equal(0, PlayerProfiler.GetInstance.GetMultiplierPowerupCount());
        Do("wait 10");
        // GameObject.Find returns null for an inactive object, so this asserts that the button is
        // hidden once the count reaches zero and the effect ends.
        Assert.Null(GameObject.Find("HUD/MultiplierPower"));
        Assert.Contains("[MagnetPower] 3", Look());
    }

    [Fact]
    public void RewardVideoGivesWhatTheRouletteChoseThenTheResult()
    {
        Run("Spikes");
        // Waits up to ten seconds in half-second steps for the reward screen that follows a run
        // ended on the spike course.
        for (int i = 0; i < 20 && !Look().Contains("[RandomReward]"); i++)
            Do("wait 0.5");
        PlayerProfiler profile = PlayerProfiler.GetInstance;
        // The first three slots are read as the ERewards values 0 to 2, and slot 3 holds the coins
        // that a Blossoms reward adds to.
        long[] before = { profile.GetMultiplierPowerupCount(), profile.GetMagnetPowerupCount(), profile.GetInvinciblePowerupCount(), profile.GetTotalCoins() };
        Do("click WatchVideo");
        string[] reward = Text("RandomReward/Bonus/Reward").Split(' ');
        long[] after = { profile.GetMultiplierPowerupCount(), profile.GetMagnetPowerupCount(), profile.GetInvinciblePowerupCount(), profile.GetTotalCoins() };
        // The reward text is "<amount> <kind>": "5 Blossoms" gives kind 3, so only the coins must
        // rise by 5 and the three power-up counts stay the same.
        int kind = reward[1] == "Blossoms" ? 3 : (int)System.Enum.Parse<ERewards>(reward[1]);
        for (int k = 0; k < 4; k++)
            Assert.Equal(before[k] + (k == kind ? int.Parse(reward[0]) : 0), after[k]);
        Do("click Close");
        Assert.Contains("[GameOver]", Look());
    }

    [Fact]
    public void RouletteSelectPicksByWeight()
    {
        int[] hits = new int[3];
        for (int i = 0; i < 6000; i++)
            hits[RandomNumberGenerator.RouletteSelect(new float[] { 1, 0, 3 })]++;
        Assert.Equal(0, hits[1]);
        // 3/4 of 6000 is 4500 hits, and the range 0.72 to 0.78 allows 4320 to 4680.
        Assert.InRange(hits[2] / 6000.0, 0.72, 0.78);
    }

    [Fact]
    public void ConsumingNeverGoesBelowZero()
    {
        Start();
        PlayerProfiler profile = PlayerProfiler.GetInstance;
        for (int i = 0; i < 5; i++)
            profile.ConsumeMagnetPowerup();
        Assert.Equal(0, profile.GetMagnetPowerupCount());
        // Reloading from storage must still give zero, so the clamped count is the one that was
        // saved.
        profile.LoadData();
        Assert.Equal(0, profile.GetMagnetPowerupCount());
    }
}
