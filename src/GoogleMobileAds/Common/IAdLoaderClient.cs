/*
 * Platform-side ad loader contract: LoadAd starts a request, and the outcome arrives through the
 * failure event or the custom native template loaded event.
 */
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    internal interface IAdLoaderClient
    {
        //
        // Events
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;


        //
        // Methods
        void LoadAd(AdRequest request);
    }
}
