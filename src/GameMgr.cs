/*
 * Owns the current game state and drives every transition through SetState, which tells
 * GameEventSender to end the old state and start the new one. The Title, InGame, Result and Retry
 * states are entered from here. Result is delayed ten frames after a screenshot, with pausing
 * blocked until then. A retry passes through Retry for one frame so that InGame is entered afresh.
 * Pausing is done by freezing the time scale and telling PlayerMgr.
 */
using UnityEngine;
using System.Collections;

public class GameMgr : SingletonMonoBehaviour<GameMgr> {
	public GameState state { get; private set; }
    private bool canPause = true;

	protected override void Awake()
	{
		base.Awake();
	}

	private void Start()
	{
		OnInitTitle();
		//デバッグバイク・ドライバー
		SingletonMonoBehaviour<PlayerMgr>.Instance.SetDriverUnlock(1);
		SingletonMonoBehaviour<PlayerMgr>.Instance.SetPlayerUnlock(1);
		// Forces 1920x1080 full screen.
		Screen.SetResolution (1920, 1080, true);
	}

	public void OnInitTitle(){
		SetState(GameState.Title);
	}

	public void OnInitGame(){
		SetState(GameState.InGame);
	}

	public void OnInitResult(){
		// The screenshot is taken before the delay, so it shows the final race frame rather than
		// the results screen.
		SingletonMonoBehaviour<ScreenShotMgr>.Instance.TakeAndSetScreenShot();
        StartCoroutine(coroutineLateOnInitResult());		
	}

    private IEnumerator coroutineLateOnInitResult()
    {
        // Blocks pausing while the state is still InGame but the result is pending.
        canPause = false;

        for (int i = 0; i < 10; i++)
            yield return new WaitForEndOfFrame();
        // The play count goes up once per finished race, just before the Result state begins.
        SingletonMonoBehaviour<SaveMgr>.Instance.CountUpAndSavePlayCount();
        SetState(GameState.Result);
        canPause = true;
    }

	public void RetryInGame()
	{
		StartCoroutine(coroutineRetryInGame());
	}

	private IEnumerator coroutineRetryInGame()
	{
		// SetState ignores a change to the same state, so going via Retry is what makes InGame end
		// and start again; the frame wait lets Retry handlers run first.
		SetState(GameState.Retry);
		yield return new WaitForEndOfFrame();
		SetState(GameState.InGame);
	}

	public void RetryResult()
	{
		StartCoroutine(coroutineRetryResult());
	}

	/// <summary>
	/// Same sequence as coroutineRetryInGame, started from the results screen.
	/// </summary>
	private IEnumerator coroutineRetryResult()
	{
		SetState(GameState.Retry);
		yield return new WaitForEndOfFrame();
		SetState(GameState.InGame);
	}

	public void QuitGame()
	{
		Application.Quit();
	}

	private void SetState(GameState nextState)
	{
		if (state != nextState)
		{
			// The end notice for the old state goes out before the new state's init, and `state`
			// changes only after both have run.
			SingletonMonoBehaviour<GameEventSender>.Instance.OnGameStateEnd(state);
			SingletonMonoBehaviour<GameEventSender>.Instance.OnGameStateInit(nextState);
			state = nextState;
		}
	}

	public bool CheckCanPause()
	{
		// Pausing is refused during the result delay, during the intro and during a give-up.
		return canPause && !SingletonMonoBehaviour<PlayerMgr>.Instance.IsCurrentOpening() && !SingletonMonoBehaviour<PlayerMgr>.Instance.IsCurrentGiveup();
	}

	public void StartPause() {
		// A time scale of 0 also halts WaitForSeconds coroutines until EndPause restores it to 1.
		Time.timeScale = 0.0f;
		SingletonMonoBehaviour<PlayerMgr>.Instance.OnPause();
	}

	public void EndPause() {
		Time.timeScale = 1.0f;
		SingletonMonoBehaviour<PlayerMgr>.Instance.OnEndPause();
	}
}
