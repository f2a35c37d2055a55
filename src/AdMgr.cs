/*
 * Decides when to show the AdMob interstitial and the Unity Ads reward movie, and both paths
 * require isShowAd. On entering the Result state, InitResult runs a play-count and timer check. If
 * AdmobMgr shows an ad, the result panel's direction is paused until AdmobMgr calls
 * OnCloseInterstitial. For reward movies, ShowRewardMovie stores the caller's callback, and
 * OnEndUnityAds later calls it with whether the ad finished.
 */
using UnityEngine;

public class AdMgr : ManagerBase<AdMgr> {

    static int PlayCount = 2; // ギミック敗北後のため最初から2からスタートさせる
    private const int showIntervalNum = 4;  //動画広告再生回数の表示間隔
    private const int showFirstCnt = 2;

    // 中途挿入型動画広告（インタースティシャル）は一定の時間以内に表示しない
    // 表示し過ぎるとBANされるようです。
    static float NextShowInterstitialTime = 4 * 60;
    private const int showIntervalSec = 7 * 60;

	bool isShowAd = false;
	
	protected override void Start() {
		base.Start();
	}
	
	protected override void InitResult () {
		base.InitResult ();
		ShowInterstitial();
	}

	void ShowInterstitial() {
		// The order of the && matters: checkShowInterstitial advances PlayCount and the timer, so
		// it runs only when isShowAd is true.
		if(isShowAd && checkShowInterstitial()) {
			bool canShow = SingletonMonoBehaviour<AdmobMgr>.Instance.ShowInterstitial();
			if(canShow) {
				SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().PauseResultDirection();
			}
		}
	}
	
	public void OnCloseInterstitial() {
		SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().ResumeResultDirection();
	}

    // PopやDropなど一部広告の表示制御をしたい時のみ有効
    // ランダムより制御のほうがいいかもしれない
    // 例ページから4回おきに出す
	bool checkShowInterstitial() {
		// PlayCount starts at 2, so the first check makes 3 and fails, and the second makes 4 and
		// passes. After that, every fourth check passes, as does any check once Time.time reaches
		// the deadline, which is first 240 s.
		PlayCount ++;
		if(PlayCount % showIntervalNum == 0
            || Time.time >= NextShowInterstitialTime) {
			// The deadline moves 420 s ahead whenever the check passes, even if AdmobMgr then has
			// no loaded ad to show.
			NextShowInterstitialTime = Time.time + showIntervalSec;
			return true;
		} else {
			return false;
		}
	}

	
	// 動画広告表示
	public delegate void OnCompleteRewardMovieCallBack (bool canReward);
	OnCompleteRewardMovieCallBack unityAdsCallBack;
	public void ShowRewardMovie(OnCompleteRewardMovieCallBack callback) {
	    if(CanShowRewardMovie()) {
			SingletonMonoBehaviour<UnityAdsMgr>.Instance.ShowUnityAds();
			// Replaces the last ad's callback, so an ad end calls only the one that asked for it.
			unityAdsCallBack = callback;
		} else {
			if(callback != null) {
				callback(false);
			}
	    }
	}
	
	// 動画広告終了後に呼ばれる
	public void OnEndUnityAds(UnityEngine.Advertisements.ShowResult result) {
		bool isComp = true;
		// Only Skipped counts as not completed, so Finished and Failed both report true to the
		// callback.
		if(result == UnityEngine.Advertisements.ShowResult.Skipped){
			isComp = false;
	    }
		if(unityAdsCallBack!=null) {unityAdsCallBack(isComp);}
	}
	
	public bool CanShowRewardMovie() {
		return SingletonMonoBehaviour<UnityAdsMgr>.Instance.IsReady() && isShowAd;
	}
}
