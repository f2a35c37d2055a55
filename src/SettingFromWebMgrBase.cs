/*
 * Fetches one integer setting from the web once per run. The load state and body text are static,
 * so only the first Awake sends the request. GetInt queues callbacks while loading and answers at
 * once after completion or error. resolveResult turns the outcome into a number, giving 0 on any
 * failure.
 */
using UnityEngine;

public abstract class SettingFromWebMgrBase<T>:ManagerBase<T> where T : SettingFromWebMgrBase<T>{

	private NKWWW nkwww;
	protected abstract string settingFileURL {
		get;
	}
	static string resultStr;
	public static WebSettingLoadState state {private set;get;}

	protected override void Awake() {
		base.Awake();
		// State is static for each generic T, so a later instance of the same manager skips the
		// request.
		if(state==WebSettingLoadState.NotRequest) {
			nkwww = new NKWWW(settingFileURL,this);
			nkwww.Request(onLoadSuccess,onLoadFailed,onLoadTimeout);
			state = WebSettingLoadState.Loading;
		}
	}

	protected virtual void onLoadSuccess(WWW www) {
		state = WebSettingLoadState.Complete;
		SettingFromWebMgrBase<T>.resultStr = www.text;

		// Queued callbacks are invoked but not cleared; later GetInt calls are answered straight
		// from state.
		if(compCallBack != null) {compCallBack(resolveResult());}
	}

	protected virtual void onLoadFailed(string error) {
		state = WebSettingLoadState.Error;
		if(compCallBack != null) {compCallBack(resolveResult());}
	}
	protected virtual void onLoadTimeout() {
		// A timeout is handled exactly like a failure, including the fallback to 0.
		onLoadFailed ("time out " + settingFileURL);
	}

	public delegate void LoadCompCallBack (int num);
	LoadCompCallBack compCallBack;

	public virtual void GetInt(LoadCompCallBack callback) {
		switch(state) {
		case WebSettingLoadState.NotRequest:
		case WebSettingLoadState.Loading:
			// The callback waits on this instance's delegate until onLoadSuccess or onLoadFailed
			// invokes it.
			compCallBack += callback;
			break;
		case WebSettingLoadState.Complete:
		case WebSettingLoadState.Error:
			callback(resolveResult());
			break;
		}
	}

	string defaultStr = "0";
	public virtual int resolveResult() {
		if(state == WebSettingLoadState.Error) {
			// An error, or a state that is not yet resolved, yields 0 via defaultStr.
			return int.Parse(this.defaultStr);
		} else {
			if(state== WebSettingLoadState.Complete) {
				// A body that is not an integer (an error page) falls back to 0 from defaultStr.
				int num;
				return int.TryParse(resultStr, out num) ? num : int.Parse(this.defaultStr);
				
			} else {
				Debug.LogError("Cannot Resolve result - state : "+state);
				return int.Parse(this.defaultStr);
			}
		}
		
	}

}
