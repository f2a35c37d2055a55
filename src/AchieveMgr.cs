/*
 * Loads achievement definitions from a text asset into an AchieveData at Start and forwards
 * counters from SetAchieveCnt to it, but only in the Title or InGame state. OnUnLockAchieve
 * records each unlock in a per-play list and reports it, including to the Steam manager at index
 * no - 1. It also bumps a running total that triggers PlayerMgr's SetQueryBikeUnLock once it
 * reaches PlayerMgr.QueryChanDroneUnLockAchieveNum. Counts are saved through AchieveData when play
 * ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AchieveMgr: ManagerBase <AchieveMgr> 
{
    /// <summary>
    /// Unlocks since the current play began; cleared in InitInGame and handed out by reference from
    /// GetCurrentUnlockAchieve, so callers see later changes.
    /// </summary>
    private List<AchieveUnlockData> currentUnLockedAchieve = new List<AchieveUnlockData>();

    [SerializeField]
    private TextAsset achieveDataCSV;

    private AchieveData achieveData;
    private string debugStr = string.Empty;

    private bool IsLoginSuccess = false;

    /// <summary>
    /// Never reset by InitInGame, so it totals unlocks across plays for as long as this manager
    /// lives.
    /// </summary>
    private int unlockedAchieve = 0;


    protected override void Start()
    {
        base.Awake();
		
        initAchieveData();
        initPlatform();

    }


    protected override void InitInGame()
    {
        base.InitInGame();
        currentUnLockedAchieve.Clear();
    }

    protected override void EndInGame()
    {
        base.EndInGame();
        achieveData.SaveAchieveCnt();
    }

    private void initAchieveData()
    {
        achieveData = new AchieveData();
        achieveData.Init(achieveDataCSV.text);
    }

    private void initPlatform()
    {
        Log("initPlatform");
    }

    private void ProcessAuthentication(bool success)
    {
        Log("Start Login Result " + success);
        IsLoginSuccess = success;
    }

    private void Log(string str)
    {
        debugStr += str + "\n";
        Debug.Log("DSS " + str);
    }



    public void OnUnLockAchieve(AchieveUnlockData data)
    {
        currentUnLockedAchieve.Add(data);
        ReportAchieve(data);
        unlockedAchieve += 1;
        // With >=, every unlock after the threshold calls SetQueryBikeUnLock again, not only the
        // one that reaches it.
        if (unlockedAchieve >= PlayerMgr.QueryChanDroneUnLockAchieveNum) {
            SingletonMonoBehaviour<PlayerMgr>.Instance.SetQueryBikeUnLock ();
        }
    }


    /// <summary>
    /// アチーブメントの解除を報告する
    /// </summary>
    /// <param name="data">Data.</param>
    private void ReportAchieve(AchieveUnlockData data)
    {
        string id = data.appStoreID;
        ReportAchieve(id, 100f);

        //steam
        SingletonMonoBehaviour<SteamAchieveMgr>.Instance.UnlockAchieveIndex(data.no - 1);
    }

    private void ReportAchieve(string id, float percent)
    {
        if(!IsLoginSuccess){
            return;
        }
    }


    /// <summary>
    /// Pass the num to the achievement.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="num">Number.</param>
    public void SetAchieveCnt(AchieveType type, int num)
    {
        if(SingletonMonoBehaviour<GameMgr>.Instance.state == GameState.Title || SingletonMonoBehaviour<GameMgr>.Instance.state == GameState.InGame)
            achieveData.CheckUnLockAchieve(type, num);
    }

    public void SetAchieveCnt(AchieveType type, float num)
    {
        // Truncates toward zero, e.g. 99.9 is counted as 99.
        SetAchieveCnt(type, (int)num);
    }

    /// <summary>
    /// Gets the current unlock achievements.
    /// </summary>
    /// <returns>The current unlock achieve.</returns>
    public List<AchieveUnlockData> GetCurrentUnlockAchieve()
    {
        return currentUnLockedAchieve;
    }


    /// <summary>
    /// Navigates to achievement UI.
    /// </summary>
    public void NavigateToAchieveUI()
    {
        Social.ShowAchievementsUI();
    }
}
