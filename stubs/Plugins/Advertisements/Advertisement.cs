// Stands in for the Unity Ads plug-in: this machine is offline, so no ad is ever ready and a show fails.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped }

	public class ShowOptions {
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static bool isSupported {
			get { return true; }
		}

		public static void Initialize(string appId, bool testMode) {
			Debug.Log("Advertisement.Initialize " + appId);
		}

		// No ad can be fetched offline.
		public static bool isReady(string zoneId = null) {
			return false;
		}

		public static void Show(string zoneId, ShowOptions options) {
			Debug.Log("Advertisement.Show " + zoneId + ": no ad loaded");
			if (options.resultCallback != null) {
				options.resultCallback(ShowResult.Failed);
			}
		}
	}
}
