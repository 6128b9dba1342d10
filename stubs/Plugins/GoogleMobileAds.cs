// Stands in for the Google Mobile Ads SDK: ads load at once and showing one prints a line.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();

        AdSize() { }
    }

    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }

            public Builder AddKeyword(string keyword) { return this; }

            public Builder SetGender(Gender gender) { return this; }

            public Builder SetBirthday(DateTime birthday) { return this; }

            public Builder TagForChildDirectedTreatment(bool tag) { return this; }

            public Builder AddExtra(string key, string value) { return this; }

            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; internal set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
        public string Type { get; internal set; }

        public double Amount { get; internal set; }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("Ads: banner requested");
            // A load never fails in this stub, and OnAdLoaded fires inside LoadAd itself, while
            // the SDK fetches the ad over the network and raises the event later.
            if (OnAdLoaded != null)
                OnAdLoaded(this, EventArgs.Empty);
        }

        public void Show() { Debug.Log("Ads: banner shown"); }

        public void Hide() { Debug.Log("Ads: banner hidden"); }
    }

    public class InterstitialAd
    {
        bool loaded;
        readonly string unit;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { unit = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("Ads: interstitial requested (" + unit + ")");
            loaded = true;
            if (OnAdLoaded != null)
                OnAdLoaded(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            Debug.Log("Ads: interstitial shown (" + unit + ")");
            // Only OnAdOpening is raised here, and OnAdClosed never fires, while the SDK raises it
            // once the user dismisses the ad.
            loaded = false;
            if (OnAdOpening != null)
                OnAdOpening(this, EventArgs.Empty);
        }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        bool loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Debug.Log("Ads: reward video requested");
            loaded = true;
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            Debug.Log("Ads: reward video shown");
            loaded = false;
        }
    }
}
