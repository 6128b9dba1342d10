using UnityEngine;
using Xunit;

/// <summary>The power-ups, the reward video and the rules they rest on.</summary>
public class PowerUpTests : GameTest
{
    [Fact]
    public void RouletteSelectPicksByWeight()
    {
        int[] hits = new int[3];
        for (int i = 0; i < 6000; i++)
            hits[RandomNumberGenerator.RouletteSelect(new float[] { 1, 0, 3 })]++;
        Assert.Equal(0, hits[1]);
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
        profile.LoadData();
        Assert.Equal(0, profile.GetMagnetPowerupCount());
    }
}
