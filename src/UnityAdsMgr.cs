/*
 * Wraps the Unity Ads SDK. Init sets it up with a game ID, and IsReady reports readiness.
 * ShowUnityAds plays the rewarded zone and passes the result back to AdMgr.OnEndUnityAds.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsMgr : ManagerBase<UnityAdsMgr> {
	
	string gameID ;
	
	string resultStr = string.Empty;
	
	public void Init(string id) {
		gameID = id;
		if(Advertisement.isSupported){
			Advertisement.Initialize(gameID,false);
		}
	}
	
	public bool  IsReady() {
		if(Advertisement.isReady() && Advertisement.isSupported){
			return true;
	    } else {
			return false;
	    }
	}
	
	public void ShowUnityAds(){
		// If no ad is ready, nothing plays and the callback that AdMgr stored is not called.
		if(Advertisement.isReady()) {
			Advertisement.Show( "rewardedVideoZone", new ShowOptions{
				pause = true,
				resultCallback = result => {
					print ("comp "+result.ToString());
					OnCompleteAds(result);
				}
			});
		}
	}
	
	void OnCompleteAds(ShowResult result) {
		SingletonMonoBehaviour<AdMgr>.Instance.OnEndUnityAds(result);
	}
}
