using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests : SceneTest
{
	static PlayerMgr Players => Mgr<PlayerMgr>();
	static IEnumerable<string> RunUnlocks => Mgr<AchieveMgr>().GetCurrentUnlockAchieve().Select(a => a.nameKey);

	// Every value SaveMgr holds, read through its Load methods.
	static Dictionary<string, object> Saved()
	{
		SaveMgr s = Mgr<SaveMgr>();
		Dictionary<string, object> d = typeof(SaveMgr).GetMethods().Where(m => m.Name.StartsWith("Load") && m.GetParameters().Length == 0)
			.ToDictionary(m => m.Name, m => m.Invoke(s, null));
		for (int i = 0; i < 11; i++) { d["Player" + i] = s.LoadPlayerUnlock(i); d["Driver" + i] = s.LoadDriverUnlock(i); }
		foreach (string t in Enum.GetNames(typeof(AchieveType))) d[t] = s.LoadAchieveData(t);
		return d;
	}

	static void EndRun()
	{
		EndRunToResults();
		Do("wait 1");
	}

	// The values saved by the title, a run and the results, back at the title, then a restart.
	[Fact]
	public void EveryValueSurvivesARestartAfterLeavingTheResults()
	{
		Do("click Driver", "wait 3", "pick bike 1", "click DecideBike", "pick driver 1", "click DecideDriver", "click CloseDriver",
			"click Option", "click SEOff", "click BGMOff", "click Vietnamese", "click CloseOption",
			"call TitlePanel OnPressSubPanelOpenButton 5", "click RecOff", "click CloseEveryplay",
			"click Start", "wait 6", "hold W 3");
		EndRun();
		ResultPanel result = Panel<ResultPanel>();
		for (int i = 0; i < 5 && result.GetSubPanel(ResultSubPanelEnum.ResultDirection).IsOpen; i++) Do("wait 1.2", "click Next", "wait 0.6");
		Do("click Title", "wait 1");
		Assert.Equal(GameState.Title, Mgr<GameMgr>().state);

		Dictionary<string, object> before = Saved();
		Assert.True((float)before["LoadBestScore"] > 0);
		Assert.Equal(1, before["LoadLastUsedPlayer"]);
		Assert.Equal(1, before["LoadPlayCount"]);
		Start();
		Assert.Equal(before, Saved());
		Assert.Empty(Host.Errors);
	}

	// Counts summed or kept at their maximum by the table, unlocks reported to Steam, counts saved at the run's end.
	[Fact]
	public void AchievementsCountUnlockReportAndSaveAtRunEnd()
	{
		List<string> log = Logs("call AchieveMgr SetAchieveCnt JUMP_CNT 60", "call AchieveMgr SetAchieveCnt JUMP_CNT 60",
			"call AchieveMgr SetAchieveCnt JUMP_DISTANCE 60", "call AchieveMgr SetAchieveCnt JUMP_DISTANCE 60");
		Assert.Contains("ACHIEVE_02", RunUnlocks); // 60 + 60 jumps
		Assert.Contains("ACHIEVE_04", RunUnlocks); // 60 m
		Assert.DoesNotContain("ACHIEVE_05", RunUnlocks); // the longest stays 60 m
		Assert.Contains("unlock target:ACHIEVEMENT_2", log);
		Assert.Contains("StoreStats - success", log); // the Steam callback ran
		Assert.True(SteamworksAchieved("ACHIEVEMENT_2"));
		Assert.Equal(0, Mgr<SaveMgr>().LoadAchieveData("JUMP_CNT"));

		Do("click Start", "wait 6");
		Assert.Empty(RunUnlocks); // the list holds this run's unlocks only
		EndRun();
		Assert.True(Mgr<SaveMgr>().LoadAchieveData("JUMP_CNT") >= 120);
		Assert.True(Mgr<SaveMgr>().LoadAchieveData("JUMP_DISTANCE") >= 60);
	}

	static bool SteamworksAchieved(string name) => Steamworks.SteamUserStats.GetAchievement(name, out bool a) && a;

	// The 15th unlock brings the slot-10 bike, the statue the slot-10 rider; both saved at once.
	[Fact]
	public void FifteenUnlocksUnlockTheHiddenBikeAndTheStatueTheHiddenRider()
	{
		Do("click Driver", "wait 3", "call AchieveMgr SetAchieveCnt DRIFT_CNT 1000", "call AchieveMgr SetAchieveCnt RUN_DISTANCE 1000",
			"call AchieveMgr SetAchieveCnt TOTAL_DISTANCE 10000", "call AchieveMgr SetAchieveCnt WOODBOX_PUNCH_CNT 100");
		Assert.Equal(13, RunUnlocks.Count());
		Assert.False(Players.GetPlayerUnlock(PlayerMgr.QueryChanDroneIndex));
		Do("call AchieveMgr SetAchieveCnt PUNCHED_GUSTANK_DISTANCE 100");
		Assert.True(Players.GetPlayerUnlock(PlayerMgr.QueryChanDroneIndex));
		Do("call PlayerMgr SetQueryDriverUnLock");
		Assert.True(Players.GetDriverUnlock(PlayerMgr.QueryChanDriverIndex));
		Assert.Contains("ACHIEVE_30", RunUnlocks);

		Start();
		Do("click Driver", "wait 3");
		DriverSubPanel driver = (DriverSubPanel)Panel<TitlePanel>().GetSubPanel(TitlePanel.SubPanelEmum.Driver);
		Assert.Equal(2, driver.GetComponentsInChildren<PlayerParamItem>(true).Count(i => i.info.Index == 10));
		Assert.Empty(Host.Errors);
	}
}
