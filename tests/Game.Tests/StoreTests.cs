/*
 * Checks the store packs, buying power-ups with blossoms, banners and interstitials, the cross
 * promotion and analytics events. Most checks read what the game prints to the console, captured
 * by Printed. Printed swaps Console.Out for a StringWriter and restores it in finally, so a
 * failing action cannot leave the console redirected.
 */
using System;
using System.IO;
using PrivadorPlugin;
using UnityEngine;
using Xunit;

/// <summary>The store, buying power-ups with blossoms, the ads, the cross promotion and analytics.</summary>
public class StoreTests : GameTest
{
    /// <summary>What the game prints while the action runs (the stand-ins print ads and analytics).</summary>
    static string Printed(Action action)
    {
        TextWriter old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(old); }
        return log.ToString();
    }

    [Fact]
    public void StoreListsPacksAndOnlyAPaidPurchaseRunsPurchaseSuccess()
    {
        Start();
        Do("click COLLECT");
        Do("click STORE");
        string look = Look();
        Assert.Contains("[btn1] 500 Blossoms", look);
        Assert.Contains("[btn5] 20000 Blossoms", look);
        Assert.Contains("\"$19.99\"", look);
        // Clicking a pack alone does not pay for it: blossoms stay at the 50 from the daily
        // reward.
        Assert.Contains("stays unpaid", Printed(() => Do("click btn1")));
        Assert.Contains("\"Blossom :50\"", Look());
        Assert.Equal(50, PlayerProfiler.GetInstance.GetTotalCoins());

        PlayerProfiler.GetInstance.AddCoins(100);
        // Completing the purchase must log the success event; the 150 shown is the 50 plus the 100
        // added above.
        string log = Printed(() => PrivadorStore.GetInstance().CompletePurchase(IAPItems.Coins_Level1));
        Assert.Contains("Analytics: buy_item_success [name, Coins_Level1]", log);
        Assert.Contains("\"Blossom :150\"", Look());
    }

    [Fact]
    public void PowerUpIsBoughtOnlyWithMoreBlossomsThanItCosts()
    {
        Start();
        Do("click COLLECT");
        int magnets = PlayerProfiler.GetInstance.GetMagnetPowerupCount();
        // A magnet priced 30 with 50 blossoms succeeds: 20 remain and one magnet is added.
        PrivadorStore.GetInstance().CompleteItemPurchase((int)EPowerUpType.MAGNET, 30);
        Assert.Contains("You received 1 powerup : Magnet !!!", Look());
        Assert.Equal(20, PlayerProfiler.GetInstance.GetTotalCoins());
        Assert.Equal(magnets + 1, PlayerProfiler.GetInstance.GetMagnetPowerupCount());
        Do("click Ok");

        // A price of 20 with exactly 20 blossoms is refused, so the balance must exceed the price,
        // not just equal it; nothing changes.
        PrivadorStore.GetInstance().CompleteItemPurchase((int)EPowerUpType.MAGNET, 20);
        Assert.Contains("You do not have enough Blossoms", Look());
        Assert.Equal(20, PlayerProfiler.GetInstance.GetTotalCoins());
        Assert.Equal(magnets + 1, PlayerProfiler.GetInstance.GetMagnetPowerupCount());
    }

    [Fact]
    public void MainMenuShowsABannerEachVisitAndAnInterstitialEveryThirdVisit()
    {
        // AdDisplayChance is static and must be reset, or counts from earlier tests would shift
        // when the interstitial comes.
        GameManager.AdDisplayChance = 0; // static: a new game process starts from 0
        Assert.Contains("Ads: interstitial shown (YOUR_ANDROID_SPLASH_INTERSTITIAL_AD_UNIT_ID)", Printed(Start));
        // Each main menu visit requests and shows a banner; the first visit after the start shows
        // no interstitial.
        string visit = Printed(() => Do("click COLLECT"));
        Assert.Contains("Ads: banner requested", visit);
        Assert.Contains("Ads: banner shown", visit);
        Assert.DoesNotContain("interstitial", visit);
        Assert.Contains("Ads: banner hidden", Printed(() => Do("click Options")));
        // Leaving the menu hides the banner, and the second visit still has no interstitial.
        Assert.DoesNotContain("interstitial", Printed(() => Do("click Close")));
        Do("click Options");
        visit = Printed(() => Do("click Close"));
        Assert.Contains("Ads: banner shown", visit);
        // The third visit shows the banner and the interstitial.
        Assert.Contains("Ads: interstitial shown (YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID)", visit);
    }

    [Fact]
    public void MenusGoOnWithoutTheAdsObjectAndTheRewardVideoWaitsForItsLoad()
    {
        Start();
        Assert.Contains("Reward based video ad is not ready yet.", Printed(GoogleAds.GetInstance.ShowRewardBasedVideo));
        // Reflection clears the private static _instance, so the ads object is gone for the visits
        // below.
        typeof(GoogleAds).GetField("_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
        // The counter is set near the interstitial step, so these visits reach the ad paths with
        // no ads object and must not throw.
        GameManager.AdDisplayChance = 2;
        string log = Printed(() => { Do("click COLLECT"); Do("click STORE"); });
        Assert.DoesNotContain("Exception", log);
        Assert.Contains("Analytics: main_menu", log);
    }

    [Fact]
    public void CrossPromotionPaysOnceAlsoAfterARestart()
    {
        Start();
        Do("click COLLECT");
        Do("click Options");
        // The promotion button opens its store page through OpenURL and marks the promotion
        // received.
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.runnerrush", Printed(() => Do("click RunnerRush")));
        Assert.Contains("\"RunnerRush received\"", Look());
        // Command returns false once the button can no longer be clicked, so the reward is paid
        // once.
        Assert.False(Program.Command("click RunnerRush"));
        Do("click Close");
        // The 50 from the daily reward plus 200 from the promotion make 250.
        Assert.Contains("\"Blossom: 250\"", Look());

        // After a restart, the promotion still reads as received and can't be clicked, and the
        // balance stays at 250.
        Start();
        Do("click Options");
        Assert.Contains("\"RunnerRush received\"", Look());
        Assert.Contains("[SkyHopper]", Look());
        Assert.False(Program.Command("click RunnerRush"));
        Do("click Close");
        Assert.Contains("\"Blossom: 250\"", Look());
    }

    [Fact]
    public void PageViewsAndNavigationPrintAsAnalyticsEvents()
    {
        Start();
        string log = Printed(() => { Do("click COLLECT"); Do("click STORE"); Do("click Close"); });
        Assert.Contains("Analytics: page_view [page, main_menu]", log);
        // Each navigation event names the button, the page left and the page opened.
        Assert.Contains("Analytics: page_nav [btn_name, STORE, from, main_menu, to, store]", log);
        Assert.Contains("Analytics: page_view [page, store]", log);
        Assert.Contains("Analytics: page_nav [btn_name, Close, from, store, to, main_menu]", log);
    }

    [Fact]
    public void PackButtonTakesOnlyItsOwnPack()
    {
        Start();
        Do("click COLLECT");
        Do("click STORE");
        var info = GameObject.Find("btn1").GetComponent<IAPButtonInfo>();
        // A different pack's ID is refused and the button keeps its text; its own ID is taken and
        // replaces the shown amount.
        Assert.False(info.UpdateValues(IAPItems.Coins_Level2, "$1.99", "1200 Blossoms"));
        Assert.Contains("[btn1] 500 Blossoms", Look());
        Assert.True(info.UpdateValues(IAPItems.Coins_Level1, "$0.49", "600 Blossoms"));
        Assert.Contains("[btn1] 600 Blossoms", Look());
    }
}
