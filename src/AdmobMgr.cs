/*
 * Wraps Google Mobile Ads for one bottom banner and one interstitial. A request method creates the
 * ad object, subscribes the handlers and loads it with the shared request from createAdRequest.
 * The banner shows itself once loaded. AdMgr shows the interstitial through ShowInterstitial. When
 * the interstitial closes, it is destroyed, a new one is requested with the stored ID, and AdMgr
 * is told to resume the result panel. The ad objects and request flags are static, so every
 * AdmobMgr instance shares them.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class AdmobMgr : ManagerBase<AdmobMgr> {
	
	protected string adBannerID = "unused";// 押すたびにGameObject作るので、本当に広告出す前に設定する
	protected string adInterstitialID = "unused";

	private static BannerView bannerView = null;
	private static InterstitialAd interstitial;
	
	/// <summary>
	/// These flags keep one request in flight; the banner flag is never cleared, so a banner is
	/// requested once per run, while a failed or closed interstitial clears its flag.
	/// </summary>
	private static bool isRequestBanner = false;
	private static bool isRequestInterstitial = false;

	protected override void Start () {
		base.Start();
	}

    public void RequestBanner(string adID) {
		if(isRequestBanner) {return;}
		isRequestBanner = true;

        string adUnitId = adBannerID = adID;

        bannerView = new BannerView(
            adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
		
        bannerView.AdLoaded += HandleAdLoaded;
        bannerView.AdFailedToLoad += HandleAdFailedToLoad;
        bannerView.AdOpened += HandleAdOpened;
        bannerView.AdClosing += HandleAdClosing;
        bannerView.AdClosed += HandleAdClosed;
        bannerView.AdLeftApplication += HandleAdLeftApplication;
        bannerView.LoadAd(createAdRequest());
    }

    public void RequestInterstitial(string adID) {
		if(isRequestInterstitial) {return;}
		isRequestInterstitial = true;

        // The ID is kept in adInterstitialID because HandleInterstitialClosed requests the next ad
        // with the same unit.
        string adUnitId = adInterstitialID = adID;
		
        // This replaces the static reference that ShowInterstitial reads, so it points at the
        // newest request even before it has loaded.
        interstitial = new InterstitialAd(adUnitId);
        interstitial.AdLoaded += HandleInterstitialLoaded;
        interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
        interstitial.AdOpened += HandleInterstitialOpened;
        interstitial.AdClosing += HandleInterstitialClosing;
        interstitial.AdClosed += HandleInterstitialClosed;
        interstitial.AdLeftApplication += HandleInterstitialLeftApplication;
        interstitial.LoadAd(createAdRequest());
    }


	/// <summary>
	/// Every load, banner or interstitial, uses this request: the device's own identifier is
	/// registered as a test device, and a keyword and a background-colour extra are added.
	/// </summary>
	AdRequest createAdRequest () {
	return new AdRequest.Builder()
			.AddTestDevice(SystemInfo.deviceUniqueIdentifier)
			.AddKeyword("game")
			.AddExtra("color_bg", "9B30FF")
			.Build();
	}

	public bool ShowInterstitial()
	{
		// This stays null until RequestInterstitial has run once. AdMgr treats false as no ad
		// shown and leaves the result panel running.
		if(interstitial == null) {return false;}
		
		if (interstitial.IsLoaded()) {
			interstitial.Show();
		return true;
		} else {
			// If an ad is requested but still loading, it is not shown now; the same object stays
			// in place for the next check.
			print("Interstitial is not ready yet.");
			return false;
		}
	}


	/// <summary>
	/// bannerView is set only by RequestBanner, so ShowAdBanner and HideAdBanner need that call to
	/// have run first.
	/// </summary>
	public void ShowAdBanner() {
		bannerView.Show();
	}
	public void HideAdBanner() {
		bannerView.Hide();
	}

#region Banner callback handlers
	
    public virtual void HandleAdLoaded(object sender, EventArgs args)
    {
        print("HandleAdLoaded event received.");
		// The banner appears as soon as a load succeeds, without a caller asking for it.
		ShowAdBanner();
    }

    public virtual void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " +args.Message);
    }

    public virtual void HandleAdOpened(object sender, EventArgs args)
    {
        print("HandleAdOpened event received");
    }
    void HandleAdClosing(object sender, EventArgs args)
    {
        print("HandleAdClosing event received");
    }
    public virtual void HandleAdClosed(object sender, EventArgs args)
    {
        print("HandleAdClosed event received");
    }

    public virtual void HandleAdLeftApplication(object sender, EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }
    #endregion

	#region Interstitial callback handlers
	
    public virtual void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        print("HandleInterstitialLoaded event received.");
    }

    public virtual void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleInterstitialFailedToLoad event received with message: " +args.Message);
		// Nothing is in flight any more, so a later RequestInterstitial asks again.
		isRequestInterstitial = false;
    }

    public virtual void HandleInterstitialOpened(object sender, EventArgs args)
    {
        print("HandleInterstitialOpened event received");
    }
	
    void HandleInterstitialClosing(object sender, EventArgs args)
    {
        print("HandleInterstitialClosing event received");
    }

    public virtual void HandleInterstitialClosed(object sender, EventArgs args)
    {
        print("HandleInterstitialClosed event received");
		// The flag is cleared before RequestInterstitial, because the early return there would
		// otherwise skip preloading the next ad. The used ad is destroyed first, since an
		// interstitial is shown only once.
		isRequestInterstitial = false;
		interstitial.Destroy();
		RequestInterstitial(adInterstitialID);
		// This resumes the result panel that AdMgr paused when it showed this ad.
		SingletonMonoBehaviour<AdMgr>.Instance.OnCloseInterstitial();
	}

    public virtual void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        print("HandleInterstitialLeftApplication event received");
    }


    #endregion
}
