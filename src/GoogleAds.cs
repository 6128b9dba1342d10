/*
 * Loads Google Mobile Ads banners, interstitials and rewarded video, picking iOS or Android ad
 * unit IDs by runtime platform. Each Request method builds a new ad object, hooks logging
 * callbacks, loads it with a fresh AdRequest, then starts a coroutine that polls every frame and
 * shows the ad once ready. The banner waits on the shared isAdLoaded flag set by its callbacks,
 * while interstitials poll IsLoaded directly.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using System.Collections;

public class GoogleAds : MonoBehaviour
{
    #region Variable declaration
    /// <summary>
    /// Store reference to the Google banner view.
    /// </summary>
    public BannerView bannerView;
    /// <summary>
    /// Store reference to the Google Interstitial object.
    /// </summary>
    public InterstitialAd interstitial;
    /// <summary>
    /// Store reference to the splash Google Interstitial object.
    /// </summary>
    public InterstitialAd splashInterstitial;
    /// <summary>
    /// Store reference to the reward based video object.
    /// </summary>
    private RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;
    /// <summary>
    /// Store advertisements is loaded or not ... 
    /// </summary>
    private bool isAdLoaded;

    /// <summary>
    /// Ad unit IDs are serialized so they can be set in the Inspector; the initializers only supply
    /// defaults.
    /// </summary>
    [ SerializeField ]
    private string m_android_SplashInterstitialAdUintId       = "YOUR_ANDROID_SPLASH_INTERSTITIAL_AD_UNIT_ID";
    [ SerializeField ]
    private string m_android_BannerAdUnitId                   = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
    [ SerializeField ]
    private string m_android_InterstitialAdUintId             = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    [ SerializeField ]
    private string m_iOS_SplashInterstitialAdUnitId           = "YOUR_IOS_SPLASH_INTERSTITIAL_AD_UNIT_ID";
    [ SerializeField ]
    private string m_iOS_BannerAdUnitId                       = "YOUR_IOS_BANNER_AD_UNIT_ID";
    [ SerializeField ]
    private string m_iOS_InterstitialAdUintId                 = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
        #endregion Variable declaration

    #region Properties
    ///<summary>
    ///Private MonoBehaviour instance of this class.
    ///</summary>
    private static GoogleAds _instance = null;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake ()
	{
		// Each Awake overwrites the static reference, so with several GoogleAds components the
		// last one awakened wins, and GetInstance returns null until one has awakened.
		_instance = this;
	}

    ///<summary>
    ///Property instance 
    ///</summary>
    ///<value>The instance.</value>
    public static GoogleAds  GetInstance
	{
		get
		{
			return _instance;
		}
	}
    #endregion Properties

    #region Interface Functions

	void Start()
    {
        // Start runs after Awake, so the splash interstitial is requested at startup and shown as
        // soon as it loads, with no caller needed.
        RequestSplashInterstitial ();
    }
    ///<summary>
    ///Requests the banner.
    ///</summary>
    public void RequestBanner(){
        // Only RuntimePlatform.IPhonePlayer selects the iOS ID; every other platform, including
        // the Editor, uses the Android one.
        string adUnitId = Application.platform == RuntimePlatform.IPhonePlayer ? m_iOS_BannerAdUnitId : m_android_BannerAdUnitId;

        // Create a smart banner at the top of the screen.
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Top);
		bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
		// The banner's loaded event is routed to HandleAdOpened, which is what sets isAdLoaded to
		// true and lets ShowBanner proceed.
		bannerView.OnAdLoaded += HandleAdOpened;
		bannerView.OnAdClosed += HandleAdClosed;
		bannerView.LoadAd(createAdRequest());
		// isAdLoaded is not cleared before this coroutine starts, so if an earlier banner left it
		// true, the new banner is shown at once rather than after its own load.
		StartCoroutine(ShowBanner());
	}
    
	///<summary>
    /// Shows the splash interstitial.
    ///</summary>
	public void RequestSplashInterstitial()
    {
        string adUnitId = Application.platform == RuntimePlatform.IPhonePlayer ? m_iOS_SplashInterstitialAdUnitId : m_android_SplashInterstitialAdUintId;

        // Initialize an InterstitialAd.
        splashInterstitial = new InterstitialAd(adUnitId);

		// The splash and regular interstitials register the same handlers, so their log lines
		// cannot be told apart.
		splashInterstitial.OnAdLoaded += HandleInterstitialLoaded;
		splashInterstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
		splashInterstitial.OnAdOpening += HandleInterstitialOpened;
		splashInterstitial.OnAdClosed += HandleInterstitialClosed;


		splashInterstitial.LoadAd(createAdRequest());
		// Calling this again replaces splashInterstitial, but the coroutine holds its own
		// parameter and still shows the ad it was given.
		StartCoroutine(ShowInterstitial(splashInterstitial));
	}
    /// <summary>Requests the interstitial.</summary>
    public void RequestInterstitial()
    {
        string adUnitId = Application.platform == RuntimePlatform.IPhonePlayer ? m_iOS_InterstitialAdUintId : m_android_InterstitialAdUintId;

        // Initialize an InterstitialAd.
        interstitial = new InterstitialAd(adUnitId);

        // Register for ad events.
        interstitial.OnAdLoaded += HandleInterstitialLoaded;
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        interstitial.OnAdOpening += HandleInterstitialOpened;
        interstitial.OnAdClosed += HandleInterstitialClosed;


        interstitial.LoadAd(createAdRequest());
        // Loading and showing are coupled: the coroutine calls Show as soon as this ad reports
        // loaded, with no separate show step.
        StartCoroutine(ShowInterstitial(interstitial));
    }
    ///<summary>
    ///Creates the ad request.
    ///</summary>
    ///<returns>The ad request.</returns>
    private AdRequest createAdRequest()
    {
        // A new request is built on every call, each carrying the same test devices, keyword,
        // targeting fields and extra.
        return new AdRequest.Builder()
            .AddTestDevice("SIMULATOR")
            .AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
            .AddKeyword("game")
            .SetGender(Gender.Male)
            .SetBirthday(new DateTime(1985, 1, 1))
            .TagForChildDirectedTreatment(false)
            .AddExtra("color_bg", "9B30FF")
            .Build();
    }
    /// <summary>Requests the reward based video.</summary>
    private void RequestRewardBasedVideo()
    {
        // This ID is used on every platform, unlike the other ad types, which pick by
        // RuntimePlatform.
        string adUnitId = "INSERT_ANDROID_REWARD_BASED_VIDEO_AD_UNIT_ID_HERE";


        // Nothing shows the video here; ShowRewardBasedVideo must be called later and shows it
        // only if this load has finished.
        rewardBasedVideo.LoadAd(createAdRequest(), adUnitId);

    }
   
    ///<summary>
    ///Coroutine that awaits while banner ad is loaded and then it shows the banner ad 
    ///</summary>
    private IEnumerator ShowBanner()
    {
        // Default no show banner view method 
        if ( bannerView == null )
        {
			DebugUtils.Warning("=> bannerView reference not found.");
            yield break;
        }
		
		// The loop yields one frame at a time until HandleAdOpened sets the flag; a failed load
		// leaves it false and the coroutine waiting.
		while ( !isAdLoaded )
		{
			yield return null;
		}
        // The field is read again here, so if RequestBanner ran meanwhile, the newer view is the
        // one shown.
        bannerView.Show();
    }
    ///<summary>
    ///Hides the banner.
    ///</summary>
    public void HideBanner()
    {
        if ( bannerView != null )
        {
            // Hide keeps bannerView and leaves isAdLoaded unchanged; no field is reset here.
            bannerView.Hide();
        }
        else
        {
			DebugUtils.Warning("=> bannerView reference not found.");
        }
    }
    ///<summary>
    ///Coroutine that awaits while interstitial ad is loaded then shows the interstitial ad.
    ///</summary>
    private IEnumerator ShowInterstitial(InterstitialAd ad)
    {
        // Default no show interstitial ad method 
        if( ad == null)
        {
			DebugUtils.Warning("=> Interstitial reference not found.");
            yield break;
        }
		
		// There is no timeout: the coroutine ends only when IsLoaded returns true or Unity stops
		// it, for example when this object is disabled or destroyed.
		while ( !ad.IsLoaded() )
		{
			yield return null;
		}
        ad.Show();
    }
    ///<summary>
    ///Shows the reward based video.
    ///</summary>
    public void ShowRewardBasedVideo()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        else
        {
            // No retry or queued show: a call made before the load finishes does nothing beyond
            // this log line.
            print("Reward based video ad is not ready yet.");
        }
    }

    #endregion
 
    #region BannerViewCallbacks
    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " + args.Message);
		// Clearing the flag keeps a pending ShowBanner loop waiting.
		isAdLoaded = false;
    }

    public void HandleAdOpened(object sender, EventArgs args)
    {
        print("HandleAdOpened event received");
		isAdLoaded = true;
    }

    void HandleAdClosing(object sender, EventArgs args)
    {
        print("HandleAdClosing event received");
    }

    public void HandleAdClosed(object sender, EventArgs args)
    {
		print("HandleAdClosed event received");
		// Resetting on close makes any later ShowBanner wait for another load event.
		isAdLoaded = false;
	}
    #endregion
    #region InterstitialAdCallbacks
    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        print("HandleInterstitialLoaded event received.");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        print("HandleInterstitialOpened event received");
    }

    void HandleInterstitialClosing(object sender, EventArgs args)
    {
        print("HandleInterstitialClosing event received");
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        print("HandleInterstitialClosed event received");
    }
    #endregion
    #region RewardBasedVideoAdCallbacks
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLoaded event received.");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoClosed event received");
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        print("HandleRewardBasedVideoRewarded event received for "
                            + amount.ToString() + " " + type);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLeftApplication event received");
    }
    #endregion
}
