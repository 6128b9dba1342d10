/*
 * Platform-side banner contract. A banner is created from an ad unit ID, size and position, then
 * filled by LoadAd, shown or hidden, and finally destroyed. The events report loading, failure,
 * opening, closing and leaving the application.
 */
using System;
using GoogleMobileAds.Api;


namespace GoogleMobileAds.Common
{
    using EventArgs = System.EventArgs;

    internal interface IBannerClient
    {
        //
        // Events
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<EventArgs> OnAdLoaded;

        event EventHandler<EventArgs> OnAdOpening;

        event EventHandler<EventArgs> OnAdClosed;

        event EventHandler<EventArgs> OnAdLeavingApplication;


        //
        // Methods
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        void LoadAd(AdRequest request);

        void ShowBannerView();

        void HideBannerView();

        void DestroyBannerView();
    }
}
