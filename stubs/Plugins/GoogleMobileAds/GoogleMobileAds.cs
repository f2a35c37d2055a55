// Stands in for the Google Mobile Ads plug-in: this machine is offline, so every ad fails to load.
using System;

namespace GoogleMobileAds.Api {
	public enum AdPosition { Bottom }

	public class AdSize {
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdFailedToLoadEventArgs : EventArgs {
		public string Message;
	}

	public class AdRequest {
		public class Builder {
			/// <summary>
			/// These builder calls ignore their arguments, which the SDK's builder adds to the
			/// request.
			/// </summary>
			public Builder AddTestDevice(string deviceId) { return this; }
			public Builder AddKeyword(string keyword) { return this; }
			public Builder AddExtra(string key, string value) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView {
		public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

		public void LoadAd(AdRequest request) {
			// The failure is raised at once, inside LoadAd, not later as the SDK does.
			if (AdFailedToLoad != null) {
				AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
			}
		}

		// Nothing is loaded, so there is nothing to show or hide.
		public void Show() { }
		public void Hide() { }
	}

	public class InterstitialAd {
		public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request) {
			if (AdFailedToLoad != null) {
				AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
			}
		}

		public bool IsLoaded() { return false; }
		public void Show() { }
		public void Destroy() { }
	}
}
