/*
 * Handles point rewards and the result-screen checks. A timed free gift is tracked as a target
 * time, saved through SaveMgr as ticks and counted down on the result panel. A rewarded video
 * button may appear and grants points when watched, and the draw costs a fixed amount of points.
 * At game start the distance sum is snapshotted; on entering the result it is compared with the
 * current sum, and the result directions that apply are queued.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RewardMgr : ManagerBase<RewardMgr>
{

	#region 定数
	private const int FreeGiftPoint = 200;
	//リザルト画面で動画にて獲得可能 高確率
	private const float MovieGiftPercent = 0.40f;
	private const int MovieGiftPoint = 200;
	public const int GatyaCost = 1000;
	#endregion

	#region 変数
	/// <summary>
	/// Each new free-gift wait is one of these minute values, picked uniformly by
	/// saveNextFreeGiftTime.
	/// </summary>
	private float[] FreeGiftIntervalMinutes = new float[] { 15, 30, 60 };
	private DateTime freeGiftWillGetTime;
	private int lastSecond;

	//リザルト演出チェック用　不正に酌量されたくないのでGameMgrには持たない
	private float GameStartPathedDistanceSum = 0;
	#endregion

	protected override void Start()
	{
		base.Start();

		initFreeGift();
	}


	protected override void InitInGame()
	{
		base.InitInGame();

		initResultDirection();
	}


	protected override void InitResult()
	{
		base.InitResult();

		setMovieGiftButtonVisible();
		checkAndStartDirection();
	}



	protected override void Update()
	{
		// The countdown is refreshed only while the game is in the Result state.
		if (SingletonMonoBehaviour<GameMgr>.Instance.state == GameState.Result)
		{
			updateFreeGift();
		}

	}
	#region フリーギフト機能
	private void initFreeGift()
	{
		//次にフリー報酬が出るまでの時間をセットする。
		loadNextFreeGiftTime();
	}

	private void updateFreeGift()
	{
		var now = DateTime.Now;
		var sub = freeGiftWillGetTime - now;

		// The panel is updated only when the seconds component changes, about once a second.
		// Minutes are sent as a total without days, so 1 h 5 min 30 s sends 65 and 30. After the
		// target time the span and its Ticks turn negative.
		if (lastSecond != sub.Seconds)
		{
			lastSecond = sub.Seconds;
			SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().SetFreeGiftTime((sub.Minutes + sub.Hours * 60), sub.Seconds, sub.Ticks);
		}
	}


	//報酬獲得時にNEXT時間をセットする
	public void GetFreeGift()
	{
		saveNextFreeGiftTime();
	}
	//報酬取得(ちぇすと設置)されたらポイントを加算する
	public void OnGetFreeGift()
	{
		SingletonMonoBehaviour<ScoreMgr>.Instance.OnRewardLovePoint(FreeGiftPoint);
	}

	//次にフリー報酬が出るまでの時間をセットする。
	private void saveNextFreeGiftTime()
	{
		// Random.Range with int arguments excludes the upper bound, so the index is 0, 1 or 2.
		freeGiftWillGetTime = DateTime.Now.AddMinutes(FreeGiftIntervalMinutes[UnityEngine.Random.Range(0, FreeGiftIntervalMinutes.Length)]);
		SingletonMonoBehaviour<SaveMgr>.Instance.SaveNextFreeGiftTime(freeGiftWillGetTime.Ticks.ToString());
	}

	//前回取得したフリー報酬時間を取得  あまり時間が経っていなければ報酬を獲得不可とする
	private void loadNextFreeGiftTime()
	{
		string str = SingletonMonoBehaviour<SaveMgr>.Instance.LoadNextFreeGiftTime();

		// An empty stored value means no time was saved yet, so a new one is chosen and saved. A
		// value that fails to parse leaves ticks at 0, giving DateTime.MinValue, which makes the
		// gift due at once.
		if (str != string.Empty)
		{
			long ticks;
			long.TryParse(str, out ticks);
			freeGiftWillGetTime = new DateTime(ticks);
		}
		else
		{
			saveNextFreeGiftTime();
		}
	}
	#endregion


	#region 動画報酬機能

	//確率で動画報酬ボタンを表示する
	private void setMovieGiftButtonVisible()
	{
		var isVisible = false;
		if (SingletonMonoBehaviour<AdMgr>.Instance.CanShowRewardMovie())
		{
			// Random.Range(0f, 1f) includes both ends, so the button shows about 40 % of the time,
			// and never when no ad can be shown.
			isVisible = UnityEngine.Random.Range(0f, 1f) <= MovieGiftPercent;

		}
		SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().SetVisibleMovieGiftButton(isVisible);

	}
	//動画報酬表示
	public void ShowMovieGift()
	{
		SingletonMonoBehaviour<AdMgr>.Instance.ShowRewardMovie(new AdMgr.OnCompleteRewardMovieCallBack(OnCompleteMovieGift));
	}
	//動画報酬獲得
	public void OnCompleteMovieGift(bool canReward)
	{
		// Points are granted only when the ad reports a reward, but the panel is told the outcome
		// in both cases.
		if (canReward)
		{
			SingletonMonoBehaviour<ScoreMgr>.Instance.OnRewardLovePoint(MovieGiftPoint);

		}
		SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().OnEndMovieGift(canReward);
	}
	#endregion

	//ガチャを引いた場合
	/// <summary>
	/// ガチャボタンを押して
	/// リザルト演出待ち。そこで装備が何かもっているはずなので、実際に装備している状態まで復元する必要がある。
	/// </summary>
	public void OnDoGatya()
	{
		SingletonMonoBehaviour<ScoreMgr>.Instance.PayLovePoint(GatyaCost);

	}
	#region result演出系判定
	private void initResultDirection()
	{
		GameStartPathedDistanceSum = SingletonMonoBehaviour<ScoreMgr>.Instance.PathedDistanceSum;
	}
	private void checkAndStartDirection()
	{
		//スタート時の距離とプレイ終了時の距離との比較
		var currentPathedDistanceSum = SingletonMonoBehaviour<ScoreMgr>.Instance.PathedDistanceSum;

		// Compares GarekiMgr's count for the distance at game start with the count for the current
		// distance, and queues the Gareki direction only if it grew. Directions are added in the
		// order Gareki, Achieve, BestScore, and the panel is called only when at least one
		// applies.
		int startGarekiNum = SingletonMonoBehaviour<GarekiMgr>.Instance.GetCalcGarekiDisableNum(GameStartPathedDistanceSum);
		int currentGarekiNum = SingletonMonoBehaviour<GarekiMgr>.Instance.GetCalcGarekiDisableNum(currentPathedDistanceSum);

		var resultDirections = new List<ResultDirectionType>();
		UnityEngine.Debug.Log("check ResultDirection");

		if (startGarekiNum < currentGarekiNum)
		{
			UnityEngine.Debug.Log("Gareki Direction");
			resultDirections.Add(ResultDirectionType.Gareki);
		}
		//目標達成
		var unLockedAchieveList = SingletonMonoBehaviour<AchieveMgr>.Instance.GetCurrentUnlockAchieve();
		if (unLockedAchieveList.Count > 0)
		{
			UnityEngine.Debug.Log("Achieve Direction");
			resultDirections.Add(ResultDirectionType.Achieve);
		}
		//ベスコ
		if (SingletonMonoBehaviour<ScoreMgr>.Instance.CheckBestScore(false))
		{
			UnityEngine.Debug.Log("BestScore Direction");
			resultDirections.Add(ResultDirectionType.BestScore);
		}



		if (resultDirections.Count > 0)
		{
			SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().EnQueueResultDirection(resultDirections);

		}
	}
	#endregion

}
