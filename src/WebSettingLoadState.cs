/// <summary>
/// Web setting load progress: not requested, loading, complete or error.
/// </summary>
public enum WebSettingLoadState {
	NotRequest = 0,
	Loading,
	Complete,
	Error,
}
