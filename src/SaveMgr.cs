/*
 * Wraps a SaveSettingFile named savefile.txt with typed save and load pairs, one key per setting.
 * Awake must create the file object before any Save or Load is called. FlushSave asks it to write
 * out, and runs at the end of the title and result phases. Booleans are stored as 1 or 0 and enums
 * as their int value; per-item flags are stored under a prefix plus an index or key.
 */
using UnityEngine;

public class SaveMgr : ManagerBase<SaveMgr>
{
	#region 定数


	/// <summary>
	/// Each key pairs with a default that is returned when nothing is stored. The type of the
	/// default (int, float or string) selects which Load overload runs.
	/// </summary>
	private const string MuteBGMKey = "MuteBGM";
	private const int MuteBGMDefaultValue = 0;

	private const string MuteSEKey = "MuteSE";
	private const int MuteSEDefaultValue = 0;

	private const string PlayCountKey = "PlayCount";
	private const int PlayCountDefaultValue = 0;

	private const string ReviewStateKey = "ReviewState";
	private const int ReviewStateDefaultValue = 0;

	private const string LovePointKey = "LovePoint";
	private const int LovePointDefaultValue = 0;

	private const string BestScoreKey = "BestScore";
	private const float BestScoreDefaultValue = 0;

	private const string PathedDistanceSumKey = "PathedDistanceSum";
	private const float PathedDistanceSumDefaultValue = 0;

	private const string LastUsedPlayerKey = "LastUsedPlayer";
	private const int LastUsedPlayerDefaultValue = 0;

	private const string LastUsedHumanKey = "LastUsedHuman";
	private const int LastUsedHumanDefaultValue = 0;



	private const string NextFreeGiftTimeKey = "NextFreeGiftTime";
	private const string NextFreeGiftTimeDefaultValue = "";

	private const string AchievePrefixKey = "Achieve_";

	private const string DriverPrefixKey = "Driver_";
	private const string PlayerPrefixKey = "Player_";


	/// <summary>
	/// Defaults to 1, so auto recording reads as enabled until it is saved as off.
	/// </summary>
	private const string EveryplayAutoRecordKey = "EveryplayAutoRecord";
	private const int EveryplayAutoRecordDefaultValue = 1;

	/// <summary>
	/// -1 is returned when no language has been saved yet.
	/// </summary>
	private const string LanguageTypeKey = "LanguageType";
	private const int LanguageTypeDefaultValue = -1;

	#endregion

	/// <summary>
	/// Stored as its int value. LoadReviewState casts back without checking, so an unknown stored
	/// int yields an unnamed ReviewState.
	/// </summary>
	public enum ReviewState
	{
		None = 0,
		NeverAsk = 1,
		AskLater = 2,
		Reviewed = 3,
	}


	private SaveSettingFile settingSave;

	protected override void Awake()
	{
		base.Awake();

		//PlayerPrefs保存とは別に設定ファイルに保存
		settingSave = new SaveSettingFile("savefile.txt");
	}

	protected override void EndTitle()
	{
		base.EndTitle();
		FlushSave();
	}
	protected override void EndResult()
	{
		base.EndResult();
		FlushSave();
	}

	//検証用
	public void ResetSave()
	{
		settingSave.ResetSave();
	}

	//Saveの書き出しを行う
	public void FlushSave()
	{ 
		settingSave.Flush();
	}


	#region IsMuteBGM
	public void SaveMuteBGM(bool isMute)
	{
		settingSave.Save(MuteBGMKey, isMute ? 1 : 0);

	}

	public bool LoadMuteBGM()
	{
		// Only an exact 1 reads as true, and any other stored int reads as false. The other
		// boolean loads follow the same rule.
		return settingSave.Load(MuteBGMKey, MuteBGMDefaultValue) == 1;
	}
	#endregion

	#region IsMuteSE
	public void SaveMuteSE(bool isMute)
	{
		settingSave.Save(MuteSEKey, isMute ? 1 : 0);

	}

	public bool LoadMuteSE()
	{
		return settingSave.Load(MuteSEKey, MuteSEDefaultValue) == 1;
	}
	#endregion

	#region playCount
	public void CountUpAndSavePlayCount()
	{
		// Reads the current count and saves it plus one; with nothing stored, the count becomes 1.
		SavePlayCount(LoadPlayCount() + 1);
	}

	private void SavePlayCount(int num)
	{
		settingSave.Save(PlayCountKey, num);
	}

	public int LoadPlayCount()
	{
		return settingSave.Load(PlayCountKey, PlayCountDefaultValue);
	}
	#endregion

	#region Review
	public void SaveReviewState(ReviewState state)
	{
		settingSave.Save(ReviewStateKey, (int)state);
	}

	public ReviewState LoadReviewState()
	{
		return (ReviewState)settingSave.Load(ReviewStateKey, ReviewStateDefaultValue);
	}
	#endregion

	#region LovePoint
	public void SaveLovePoint(int num)
	{
		settingSave.Save(LovePointKey, num);

	}

	public int LoadLovePoint()
	{
		return settingSave.Load(LovePointKey, LovePointDefaultValue);
	}
	#endregion

	#region BestScore
	public void SaveBestScore(float num)
	{
		settingSave.Save(BestScoreKey, num);
	}
	public float LoadBestScore()
	{
		return settingSave.Load(BestScoreKey, BestScoreDefaultValue);
	}
	#endregion

	#region PathedDistanceSum
	/// <summary>
	/// only savefile
	/// </summary>
	/// <param name="num">Number.</param>
	public void SavePathedDistanceSum(float num)
	{
		settingSave.Save(PathedDistanceSumKey, num);
	}
	public float LoadPathedDistanceSum()
	{
		return settingSave.Load(PathedDistanceSumKey, PathedDistanceSumDefaultValue);
	}
	#endregion

	#region LastUsedPlayer

	public void SaveLastUsedPlayer(int num)
	{
		settingSave.Save(LastUsedPlayerKey, num);

	}

	public int LoadLastUsedPlayer()
	{
		return settingSave.Load(LastUsedPlayerKey, LastUsedPlayerDefaultValue);
	}
	#endregion

	#region LastUsedHuman

	public void SaveLastUsedHuman(int num)
	{
		settingSave.Save(LastUsedHumanKey, num);

	}

	public int LoadLastUsedHuman()
	{
		return settingSave.Load(LastUsedHumanKey, LastUsedHumanDefaultValue);
	}
	#endregion

	#region NextFreeGiftTime

	public void SaveNextFreeGiftTime(string str)
	{
		settingSave.Save(NextFreeGiftTimeKey, str);
	}

	public string LoadNextFreeGiftTime()
	{
		// Returns the empty default when no time was saved, which RewardMgr treats as unset.
		return settingSave.Load(NextFreeGiftTimeKey, NextFreeGiftTimeDefaultValue);
	}
	#endregion

	#region Achieve

	public void SaveAchieveData(string key, int num)
	{
		// The stored key is the prefix followed by the caller's key, and achievements that were
		// never saved read as 0.
		settingSave.Save(AchievePrefixKey + key, num);
	}

	public int LoadAchieveData(string key)
	{
		return settingSave.Load(AchievePrefixKey + key, 0);
	}
	#endregion

	#region UnlockFlag
	public void SaveDriverUnlock(int driverIndex, bool unlock)
	{
		// Flags are keyed by prefix and index, so driver 3 is stored under Driver_3. Indices that
		// were never saved load as locked (0).
		settingSave.Save(DriverPrefixKey + driverIndex, unlock ? 1 : 0);
	}
	public bool LoadDriverUnlock(int driverIndex)
	{
		return settingSave.Load(DriverPrefixKey + driverIndex, 0) == 1;
	}
	public void SavePlayerUnlock(int PlayerIndex, bool unlock)
	{
		settingSave.Save(PlayerPrefixKey + PlayerIndex, unlock ? 1 : 0);
	}
	public bool LoadPlayerUnlock(int PlayerIndex)
	{
		return settingSave.Load(PlayerPrefixKey + PlayerIndex, 0) == 1;
	}
	#endregion


	#region everyplay自動録画
	public void SaveEveryplayAutoRecord(bool isActive)
	{
		settingSave.Save(EveryplayAutoRecordKey, isActive ? 1 : 0);
	}

	public bool LoadEveryplayAutoRecord()
	{
		return settingSave.Load(EveryplayAutoRecordKey, EveryplayAutoRecordDefaultValue) == 1;
	}
	#endregion

	#region Language
	public void SaveLanguageType(int index)
	{
		settingSave.Save(LanguageTypeKey, index);

	}

	public int LoadLanguageType()
	{
		return settingSave.Load(LanguageTypeKey, LanguageTypeDefaultValue);
	}
	#endregion




}
