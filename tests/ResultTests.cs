/*
 * Drives the results panel that follows a run with the scripted commands passed to Do (clicks, key
 * presses, waits, calls on managers), then checks what the panel shows against the managers and
 * the save. RunToResults brings each test to the results. Where a test needs saved state such as a
 * best score or a gift time, Restart writes that state and starts the program again before the
 * run. Helpers read the panel by object name, and private members of SaveMgr and ResultPanel are
 * reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ResultTests : SceneTest
{
	static ResultPanel Result => Panel<ResultPanel>();
	static SubPanelBase Sub(ResultSubPanelEnum s) => Result.GetSubPanel(s);
	static string Word(SOLLATRALocalize.LocalizeKey key) => Mgr<LocalizeMgr>().GetWord(key);
	static int LovePoint => Mgr<ScoreMgr>().CurrentLovePoint;

	/// <summary>Starts a run, lets the intro pass, ends it with the debug panel's Dead button and runs frames up to the results.</summary>
	static void RunToResults(Action duringRun = null)
	{
		Do("click Start", "wait 6");
		duringRun?.Invoke();
		EndRunToResults();
		Do("wait 0.1");
	}

	/// <summary>Taps each queued direction once it has faded in, until the main page is back.</summary>
	static void SkipDirections()
	{
		for (int i = 0; i < 5 && Sub(ResultSubPanelEnum.ResultDirection).IsOpen; i++) Do("wait 1.2", "click Next", "wait 0.6");
		Assert.Equal(ResultSubPanelEnum.Main, Result.GetCurrentSubPanel());
	}

	/// <summary>
	/// Searches inactive objects too. First throws when no component has that name, so a renamed
	/// object fails the test here.
	/// </summary>
	static T Find<T>(string name) where T : Component => Result.GetComponentsInChildren<T>(true).First(c => c.name == name);
	/// <summary>
	/// The display holds one Image per character, named after it, so a distance of 12.3456 reads
	/// back as "12.346" and compares with F3.
	/// </summary>
	static string Number(string name) => string.Concat(Find<NumericToImageUGUI>(name).GetComponentsInChildren<Image>().Select(i => i.sprite.name));
	static string Caption(string button) => Find<Button>(button).GetComponentInChildren<Text>(true).text;
	/// <summary>
	/// Invariant culture keeps '.' as the decimal point on any machine, as the compared strings
	/// need.
	/// </summary>
	static string F3(float f) => f.ToString("F3", CultureInfo.InvariantCulture);

	/// <summary>Saves, writes the save file and starts the program again on it.</summary>
	void Restart(Action<SaveMgr> save)
	{
		save(Mgr<SaveMgr>());
		// Must come before Start, which begins the program again from the written save.
		Mgr<SaveMgr>().FlushSave();
		Start();
	}

	[Fact]
	public void ResultsShowTheRunAndReturnGoesBackToTitle()
	{
		RunToResults();
		float distance = Mgr<ScoreMgr>().PathedDistance;
		Assert.True(distance > 0);
		Assert.Equal(F3(distance), Number("Distance"));
		Assert.Equal("0.000", Number("BestDistance"));
		// The saved total is 0 here, so the debris left is 1000 minus this run: a run of 123.4567
		// shows "876.543".
		Assert.Equal(F3(1000 - distance), Number("GarekiRemain"));
		Assert.Equal(LovePoint.ToString(), Number("LovePoint"));
		Assert.Equal("BGM_GameOver", Mgr<BGMMgrEx>().GetComponent<AudioSource>().clip.name);
		byte[] png = File.ReadAllBytes(Path.Combine(save, "screenshot.png"));
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
		Assert.NotNull(Find<RawImage>("ScreenShotImage").texture);
		// The gift is not yet due, so the caption counts down from a wait of 15, 30 or 60 minutes
		// that has just begun.
		Assert.Matches(@"^Next gift in (14|29|59):\d\d$", Caption("FreeGift"));
		Assert.False(Find<Button>("FreeGift").interactable);
		// The best score is asked with false while entering: stored only when the results are left.
		Assert.Equal(0, Mgr<ScoreMgr>().GetBestScore());

		// A Return while directions are queued keeps the results open.
		Do("press Return");
		Assert.Equal(GameState.Result, Mgr<GameMgr>().state);
		SkipDirections();
		Do("press Return");
		Assert.Equal(GameState.Title, Mgr<GameMgr>().state);
		Assert.True(Mgr<GUIManagerEx>().IsOpen<TitlePanel>());
		Assert.Equal("BGM_Title", Mgr<BGMMgrEx>().GetComponent<AudioSource>().clip.name);
		// Going back to the title removes the player object.
		Assert.Null(UnityEngine.Object.FindObjectOfType<Player>());

		// Quitting at the title keeps the best score and the run's total.
		Start();
		// Compared to three decimals, the precision the panel shows.
		Assert.Equal(distance, Mgr<ScoreMgr>().GetBestScore(), 3);
		Assert.Equal(distance, Mgr<ScoreMgr>().PathedDistanceSum, 3);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DirectionsFollowInTurnAndGrantEveryAchievement()
	{
		Restart(s => s.SavePathedDistanceSum(990));
		RunToResults(() => {
			// Counts set during the run unlock these achievements when it ends, which gives at
			// least the two names checked below.
			Mgr<AchieveMgr>().SetAchieveCnt(AchieveType.DRIFT_CNT, 1);
			Mgr<AchieveMgr>().SetAchieveCnt(AchieveType.JUMP_DOUBLE, 1);
		});
		List<AchieveUnlockData> unlocked = Mgr<AchieveMgr>().GetCurrentUnlockAchieve();
		Assert.True(unlocked.Count >= 2);
		Assert.True(Sub(ResultSubPanelEnum.ResultDirection).IsOpen);
		ResultDirectionBase[] directions = Sub(ResultSubPanelEnum.ResultDirection).GetComponentsInChildren<ResultDirectionBase>(true);
		// Single throws unless exactly one direction is active, so each step also checks that they
		// show one at a time.
		Func<ResultDirectionBase> shown = () => directions.Single(d => d.gameObject.activeInHierarchy);

		// Debris: its clip plays the bomb and the roar as it fades in; a tap before it settles does nothing.
		AudioSource se = Mgr<SoundEffectMgr>().GetComponent<AudioSource>();
		int sounds = se.playCount;
		Do("wait 0.3", "click Next", "wait 1");
		Assert.IsType<ResultDirectionGareki>(shown());
		Assert.Equal(sounds + 2, se.playCount);
		Do("click Next", "wait 0.6");

		// Achievements: one name at a time, 10 x its point each.
		Assert.IsType<ResultDirectionAchieve>(shown());
		Do("wait 1.1");
		Func<string> name = () => shown().GetComponentInChildren<AchieveText>().GetComponentInChildren<Text>().text;
		Assert.Equal(Mgr<LocalizeMgr>().GetWord(unlocked[0].nameKey), name());
		// No points were held before, so the total is ten times the point: a first achievement of
		// 3 points gives 30.
		Assert.Equal(unlocked[0].point * 10, LovePoint);
		Do("wait 1.5");
		Assert.Equal(Mgr<LocalizeMgr>().GetWord(unlocked[1].nameKey), name());
		Assert.Equal((unlocked[0].point + unlocked[1].point) * 10, LovePoint);
		// A tap grants the ones not yet shown when the direction has faded out.
		Do("click Next", "wait 0.6");
		Assert.Equal(unlocked.Sum(u => u.point) * 10, LovePoint);

		// Best score: this run's distance; the last tap closes the directions.
		Assert.IsType<ResultDirectionBestScore>(shown());
		Do("wait 1.2");
		Assert.Equal(F3(Mgr<ScoreMgr>().PathedDistance), string.Concat(shown().GetComponentsInChildren<Image>().Select(i => i.sprite.name)));
		Do("click Next", "wait 0.6");
		Assert.False(Sub(ResultSubPanelEnum.ResultDirection).IsOpen);
		Assert.Equal(ResultSubPanelEnum.Main, Result.GetCurrentSubPanel());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void NoDirectionWhenTheRunEarnedNothing()
	{
		// A best of 10000, which this run does not reach, and a saved jump count leave the run
		// nothing new to announce.
		Restart(s => { s.SaveBestScore(10000); s.SaveAchieveData(AchieveType.JUMP_CNT.ToString(), 5); });
		RunToResults();
		Do("wait 1");
		Assert.False(Sub(ResultSubPanelEnum.ResultDirection).IsOpen);
		Assert.Equal(ResultSubPanelEnum.Main, Result.GetCurrentSubPanel());
		Assert.Equal("10000.000", Number("BestDistance"));
		Do("click Title");
		Assert.Equal(GameState.Title, Mgr<GameMgr>().state);
		Assert.Equal(10000, Mgr<ScoreMgr>().GetBestScore());
	}

	[Fact]
	public void LovePointsCountUpAndAnotherButtonStopsIt()
	{
		RunToResults();
		SkipDirections();
		int before = LovePoint;
		AudioSource se = Mgr<SoundEffectMgr>().GetComponent<AudioSource>();
		Transform particles = Find<RectTransform>("LovePointAnim");

		// Half a second into a 100-point award the count is partway, 1 to 99 above the start, with
		// a looping sound and particles.
		Do("call ScoreMgr OnRewardLovePoint 100", "wait 0.5");
		int shownNow = int.Parse(Number("LovePoint"));
		Assert.InRange(shownNow, before + 1, before + 99);
		Assert.True(se.isPlaying && se.loop);
		Assert.True(particles.childCount > 0);
		// Three seconds later the count has reached the total and the sound has stopped.
		Do("wait 3");
		Assert.Equal((before + 100).ToString(), Number("LovePoint"));
		Assert.False(se.isPlaying);

		// A second award cut short by another button jumps to the total, stops the sound and
		// clears the particles.
		Do("call ScoreMgr OnRewardLovePoint 100", "wait 0.5", "click ShareVideo", "wait 0.1");
		Assert.Equal((before + 200).ToString(), Number("LovePoint"));
		Assert.False(se.isPlaying);
		Assert.Equal(0, particles.childCount);
	}

	[Fact]
	public void DueFreeGiftOpensThePrizeSceneAndGrants200OnClosing()
	{
		// A next-gift time 90.5 seconds in the past makes the gift due at the results.
		Restart(s => s.SaveNextFreeGiftTime(DateTime.Now.AddSeconds(-90.5).Ticks.ToString()));
		RunToResults();
		SkipDirections();
		Assert.Equal(Word(SOLLATRALocalize.LocalizeKey.RESULT_FREE_GIFT), Caption("FreeGift"));
		int before = LovePoint;

		Do("click FreeGift");
		Assert.True(Sub(ResultSubPanelEnum.Gatya).IsOpen);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<FreeGiftItem>());
		// Opening the gift sets the next one 15, 30 or 60 minutes ahead, and half a minute of
		// slack covers the test's own running time.
		double minutes = (new DateTime(long.Parse(Mgr<SaveMgr>().LoadNextFreeGiftTime())) - DateTime.Now).TotalMinutes;
		Assert.Contains(new[] { 15, 30, 60 }, m => Math.Abs(m - minutes) < 0.5);
		// The 200 points come only when the prize scene closes.
		Assert.Equal(before, LovePoint);

		Do("wait 2.5", "click GatyaTap", "wait 0.6");
		Assert.False(Sub(ResultSubPanelEnum.Gatya).IsOpen);
		Assert.True(Sub(ResultSubPanelEnum.Main).IsOpen);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<FreeGiftItem>());
		Assert.Equal(before + 200, LovePoint);
		Assert.False(Find<Button>("FreeGift").interactable);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DrawPays1000AndUnlocksABikeOrRider()
	{
		RunToResults();
		SkipDirections();
		Assert.False(Find<Button>("Gatya").interactable);
		// Below 1000 points the caption shows the shortfall: holding 340, it formats 660 into the
		// text.
		Assert.Equal(string.Format(Word(SOLLATRALocalize.LocalizeKey.RESULT_SR_GIFT_REMAIN), 1000 - LovePoint), Caption("Gatya"));

		Do("call ScoreMgr OnRewardLovePoint 1000");
		Assert.True(Find<Button>("Gatya").interactable);
		Assert.Equal(Word(SOLLATRALocalize.LocalizeKey.RESULT_SR_GIFT), Caption("Gatya"));
		int before = LovePoint;
		PlayerParamMgr param = Mgr<PlayerParamMgr>();
		Func<int> unlocks = () => Enumerable.Range(0, param.GetPlayerParamCount()).Count(Mgr<SaveMgr>().LoadPlayerUnlock)
			+ Enumerable.Range(0, param.GetHumanParamCount()).Count(Mgr<SaveMgr>().LoadDriverUnlock);
		int unlocked = unlocks();

		Do("click Gatya");
		// One draw costs exactly 1000 and unlocks exactly one more bike or rider.
		Assert.Equal(before - 1000, LovePoint);
		Assert.Equal(unlocked + 1, unlocks());
		// Bikes and riders placed beyond x = 500 are the prize on show.
		Func<Component[]> prize = () => UnityEngine.Object.FindObjectsOfType<Player>().Cast<Component>().Concat(UnityEngine.Object.FindObjectsOfType<PlayerHuman>())
			.Where(c => c.transform.position.x > 500).ToArray();
		Assert.NotEmpty(prize());

		Do("wait 2.5", "click GatyaTap", "wait 0.6");
		Assert.True(Sub(ResultSubPanelEnum.Main).IsOpen);
		Assert.Empty(prize());
		Assert.Equal((before - 1000).ToString(), Number("LovePoint"));
		// The balance was under 1000 before the 1000 was added, so after the draw it is under 1000
		// again and the button is off.
		Assert.False(Find<Button>("Gatya").interactable);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ReviewPromptOnFifthPlayHoldsTheDirections()
	{
		// The rule below gives no prompt at a count of 4, so this run's own play must bring the
		// count to the fifth.
		PlayCount(4);
		RunToResults();
		Assert.True(Sub(ResultSubPanelEnum.Review).IsOpen);
		// An interstitial shown as well holds the directions until it closes too.
		Result.PauseResultDirection();
		Do("wait 2");
		Assert.False(Sub(ResultSubPanelEnum.ResultDirection).IsOpen);

		int urls = Application.openedURLs.Count;
		Do("click Review", "wait 1");
		Assert.Equal(SaveMgr.ReviewState.Reviewed, Mgr<SaveMgr>().LoadReviewState());
		Assert.Equal(urls + 1, Application.openedURLs.Count);
		Assert.False(Sub(ResultSubPanelEnum.Review).IsOpen);
		Assert.False(Sub(ResultSubPanelEnum.ResultDirection).IsOpen);

		// Closing the interstitial releases the last hold, and the directions open a frame later.
		Mgr<AdMgr>().OnCloseInterstitial();
		Do("wait 0.1");
		Assert.True(Sub(ResultSubPanelEnum.ResultDirection).IsOpen);
	}

	[Fact]
	public void ReviewLaterWithNothingQueuedLeavesTheMainPage()
	{
		Restart(s => { s.SaveBestScore(10000); s.SaveAchieveData(AchieveType.JUMP_CNT.ToString(), 5); });
		PlayCount(14);
		RunToResults();
		Do("click Later");
		Assert.Equal(SaveMgr.ReviewState.AskLater, Mgr<SaveMgr>().LoadReviewState());
		Do("wait 1", "press Return");
		Assert.Equal(GameState.Title, Mgr<GameMgr>().state);
	}

	/// <summary>
	/// SavePlayCount is not public, so it is found by name. If it is renamed, GetMethod gives null
	/// and Invoke throws a NullReferenceException.
	/// </summary>
	static void PlayCount(int count) => typeof(SaveMgr).GetMethod("SavePlayCount", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Mgr<SaveMgr>(), new object[] { count });

	[Fact]
	public void ReviewPromptRule()
	{
		MethodInfo check = typeof(ResultPanel).GetMethod("checkShowReview", BindingFlags.Instance | BindingFlags.NonPublic);
		Func<SaveMgr.ReviewState, int, bool> shows = (state, count) => {
			Mgr<SaveMgr>().SaveReviewState(state);
			PlayCount(count);
			return (bool)check.Invoke(Result, null);
		};
		// None gives no prompt at 4 plays. AskLater gives none at 6 and a prompt at 25. NeverAsk
		// and Reviewed give none, here at 15.
		Assert.False(shows(SaveMgr.ReviewState.None, 4));
		Assert.False(shows(SaveMgr.ReviewState.AskLater, 6));
		Assert.True(shows(SaveMgr.ReviewState.AskLater, 25));
		Assert.False(shows(SaveMgr.ReviewState.NeverAsk, 15));
		Assert.False(shows(SaveMgr.ReviewState.Reviewed, 15));
	}

	[Fact]
	public void ShareSendsTheDistanceAndScreenshotAndTheRecording()
	{
		var log = new List<string>();
		Action<LogType, string> keep = (t, m) => log.Add(m);
		Host.Logged += keep;
		// The finally removes the handler even when a step throws, so later tests do not log into
		// this list.
		try {
			RunToResults();
			Do("wait 2", "click Share", "click ShareVideo");
		}
		finally { Host.Logged -= keep; }
		// Exactly one share message, which must hold the distance to two decimals and the
		// screenshot's path.
		string shared = log.Single(m => m.StartsWith("SocialConnector.Share"));
		Assert.Contains(Mgr<ScoreMgr>().PathedDistance.ToString("0.00"), shared);
		Assert.Contains(Mgr<ScreenShotMgr>().GetDefaultTexturePath(), shared);
		Assert.Contains(log, m => m.StartsWith("Everyplay: share the last recording"));
	}

	[Fact]
	public void MovieGiftAnswersNoRewardWithAdsOff()
	{
		RunToResults();
		SkipDirections();
		// With ads off the movie-gift button is hidden. It is made visible below only so that it
		// can be pressed.
		Assert.False(Find<Button>("MovieGift").isActiveAndEnabled);
		int before = LovePoint;
		Result.SetVisibleMovieGiftButton(true);
		Do("call ResultPanel OnPressMovieGiftButton");
		Assert.False(Find<Button>("MovieGift").interactable);
		Assert.Equal(before, LovePoint);

		// An interstitial that failed to load is asked for again at the next request.
		Assert.Equal(2, Logs("call AdmobMgr RequestInterstitial unit", "call AdmobMgr RequestInterstitial unit").Count(m => m.StartsWith("HandleInterstitialFailedToLoad")));
		Assert.Empty(Host.Errors);
	}
}
