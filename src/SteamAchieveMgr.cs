using UnityEngine;
using UnityEngine.UI;
using Steamworks;

/// <summary>
/// Singleton that mirrors achievement state from Steam and unlocks entries by index. Does nothing
/// while SteamManager is not initialized.
/// </summary>
public class SteamAchieveMgr : SingletonMonoBehaviour<SteamAchieveMgr> {
	public bool isDebug = false;

	/// <summary>
	/// The enum member names are sent to Steam as API names through ToString(), so renaming a
	/// member changes which Steam achievement it refers to.
	/// </summary>
	private enum Achievement : int {
		ACHIEVEMENT_1 =  0,
		ACHIEVEMENT_2 =  1,
		ACHIEVEMENT_3 =  2,
		ACHIEVEMENT_4 =  3,
		ACHIEVEMENT_5 =  4,
		ACHIEVEMENT_6 =  5,
		ACHIEVEMENT_7 =  6,
		ACHIEVEMENT_8 =  7,
		ACHIEVEMENT_9 =  8,
		ACHIEVEMENT_10 =  9,
		ACHIEVEMENT_11 =  10,
		ACHIEVEMENT_12 =  11,
		ACHIEVEMENT_13 =  12,
		ACHIEVEMENT_14 =  13,
		ACHIEVEMENT_15 =  14,
		ACHIEVEMENT_16 =  15,
		ACHIEVEMENT_17 =  16,
		ACHIEVEMENT_18 =  17,
		ACHIEVEMENT_19 =  18,
		ACHIEVEMENT_20 =  19,
		ACHIEVEMENT_21 =  20,
		ACHIEVEMENT_22 =  21,
		ACHIEVEMENT_23 =  22,
		ACHIEVEMENT_24 =  23,
		ACHIEVEMENT_25 = 24,
		ACHIEVEMENT_26 = 25,
		ACHIEVEMENT_27 = 26,
        ACHIEVEMENT_28 = 27,
        ACHIEVEMENT_29 = 28,
        ACHIEVEMENT_30 = 29,
	};

	/// <summary>
	/// Order matters: UnlockAchieveIndex uses the array position, and AchieveMgr passes data.no -
	/// 1, so entry N sits at index N-1. The Japanese texts are fallbacks that Steam's display
	/// attributes overwrite once stats arrive.
	/// </summary>
	private Achievement_t[] m_Achievements = new Achievement_t[] {
		new Achievement_t(Achievement.ACHIEVEMENT_1,  "初めてのジャンプ", "１回ジャンプする"),
        new Achievement_t(Achievement.ACHIEVEMENT_2,  "ジャンプ好き", "１００回ジャンプした"),
        new Achievement_t(Achievement.ACHIEVEMENT_3,  "ジャンプ大好き", "１０００回ジャンプした"),
        new Achievement_t(Achievement.ACHIEVEMENT_4,  "５０m級ジャンプ", "ジャンプで距離が５０mを超える"),
        new Achievement_t(Achievement.ACHIEVEMENT_5,  "１００m級ジャンプ", "ジャンプで距離が１００mを超える"),
        new Achievement_t(Achievement.ACHIEVEMENT_6,  "２段ジャンプ", "ジャンプ中にさらにジャンプ台に乗る"),
		new Achievement_t(Achievement.ACHIEVEMENT_7,  "バックジャンプ", "後ろ向きでジャンプする"),
		new Achievement_t(Achievement.ACHIEVEMENT_8, "初めてのドリフト", "１回ドリフトする"),
		new Achievement_t(Achievement.ACHIEVEMENT_9, "ドリフト好き", "１００回ドリフト"),
		new Achievement_t(Achievement.ACHIEVEMENT_10, "ドリフトマスター", "１０００回ドリフト"),
		new Achievement_t(Achievement.ACHIEVEMENT_11, "走行距離１００m", "１プレイの走行距離が１００mを超える"),
		new Achievement_t(Achievement.ACHIEVEMENT_12, "走行距離３００m", "１プレイの走行距離が３００m超える"),
		new Achievement_t(Achievement.ACHIEVEMENT_13, "走行距離５００m", "１プレイの走行距離が５００m超える"),
		new Achievement_t(Achievement.ACHIEVEMENT_14, "走行距離１０００m", "１プレイの走行距離が１０００m超える"),
		new Achievement_t(Achievement.ACHIEVEMENT_15, "入門ライダー", "累計の走行距離が１０００mを超える"),
		new Achievement_t(Achievement.ACHIEVEMENT_16, "初級ライダー", "累計の走行距離が３０００mを超える"),
		new Achievement_t(Achievement.ACHIEVEMENT_17, "中級ライダー", "累計の走行距離が５０００mを超える"),
		new Achievement_t(Achievement.ACHIEVEMENT_18, "上級ライダー", "累計の走行距離が１００００mを超える"),
		new Achievement_t(Achievement.ACHIEVEMENT_19, "電柱倒し", "電柱を倒す"),
		new Achievement_t(Achievement.ACHIEVEMENT_20, "電柱ぶら下がり", "電柱にぶら下がる"),
		new Achievement_t(Achievement.ACHIEVEMENT_21, "木箱好き", "木箱を１０個吹っ飛ばす"),
		new Achievement_t(Achievement.ACHIEVEMENT_22, "木箱大好き", "木箱を１００個吹っ飛ばす"),
		new Achievement_t(Achievement.ACHIEVEMENT_23, "消火栓アタック", "消火栓を破裂する"),
		new Achievement_t(Achievement.ACHIEVEMENT_24, "ドラム缶爆発", "ドラム缶に吹っ飛ばされる"),
		new Achievement_t(Achievement.ACHIEVEMENT_25, "ドラム缶大爆発", "ドラム缶で１００m吹っ飛ばされる"),
		new Achievement_t(Achievement.ACHIEVEMENT_26, "ガスタンク爆発", "ガスタンクに吹っ飛ばされる"),
		new Achievement_t(Achievement.ACHIEVEMENT_27, "ガスタンク大爆発", "ガスタンクで１００m吹っ飛ばされる"),
        new Achievement_t(Achievement.ACHIEVEMENT_28, "トラックとの思い出", "トラックに轢かれる"),
        new Achievement_t(Achievement.ACHIEVEMENT_29, "トラック乗車", "トラックに乗る"),
        new Achievement_t(Achievement.ACHIEVEMENT_30, "クエリちゃんを発見", "クエリちゃん像に体当たりする"),
    };

	/// <summary>
	/// Holds this app's ID. Callbacks compare against it to drop results that belong to other
	/// games.
	/// </summary>
	private CGameID m_GameID;

	/// <summary>
	/// Stays false until RequestCurrentStats succeeds, and Update keeps retrying every frame until
	/// then.
	/// </summary>
	private bool m_bRequestedStats;

	/// <summary>
	/// These references must be kept; if they are dropped, the registered Steam callbacks stop
	/// firing.
	/// </summary>
	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	protected Callback<UserStatsStored_t> m_UserStatsStored;
	protected Callback<UserAchievementStored_t> m_UserAchievementStored;


	void Awake() {
		// A duplicate from a reloaded scene destroys itself, so only the first instance survives
		// scene loads.
		if (this != SingletonMonoBehaviour<SteamAchieveMgr>.Instance) {
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
	}


	void OnEnable() {
		// Without Steam, the game ID and callbacks stay unset, and every later Steam call path
		// returns early.
		if (!SteamManager.Initialized) {
			return;
		}

		m_GameID = new CGameID(SteamUtils.GetAppID());
		Debug.Log("GameID:" + m_GameID);
		m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
		m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

		// These need to be reset to get the stats upon an Assembly reload in the Editor.
		m_bRequestedStats = false;
	}

	/// <summary>
	/// Requests stats once per enable. The result arrives later through OnUserStatsReceived, not
	/// from this call.
	/// </summary>
	private void Update() {
		if (!SteamManager.Initialized) {
			return;
		}

		if (!m_bRequestedStats) {
							// This inner check can never be true here, because the outer guard
							// already returned when Steam is uninitialized.
							if (!SteamManager.Initialized) {
							m_bRequestedStats = true;
							return;
							}

							bool bSuccess = SteamUserStats.RequestCurrentStats();
				Debug.Log("RequestCurrentStats:" + bSuccess);

							// If this failed, we never sent anything to the server, try
							// again later.
							m_bRequestedStats = bSuccess;
		}
	}


	//-----------------------------------------------------------------------------
	// Purpose: We have stats data from Steam. It is authoritative, so update
	//			our data with those results now.
	//-----------------------------------------------------------------------------
	private void OnUserStatsReceived(UserStatsReceived_t pCallback) {
		Debug.Log("->callback OnUserStatsReceived() started.\n");
		if (!SteamManager.Initialized) {
			return;
		}

		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID) {
		  if (EResult.k_EResultOK == pCallback.m_eResult) {
		    Debug.Log("Received stats and achievements from Steam\n");

									foreach (Achievement_t ach in m_Achievements) {
									  // Fills m_bAchieved in place through the out argument. If
									  // the API name is unknown on Steam, ret is false and the
									  // local texts stay as they are.
									  bool ret = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved);
									  if (ret) {
									    ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
										Debug.Log("name:" + ach.m_strName);
									    ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
										Debug.Log("desc" + ach.m_strDescription);
									  }
									  else {
									    Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
									  }
									}
									} else {
									    Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
				}
		}
	}


	//-----------------------------------------------------------------------------
	// Purpose: Our stats data was stored!
	//-----------------------------------------------------------------------------
	private void OnUserStatsStored(UserStatsStored_t pCallback) {
		Debug.Log("->callback OnUserStatsStored() started.\n");
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID) {
		  // Only a matching game ID is handled, and a failing result is only logged.
		  if (EResult.k_EResultOK == pCallback.m_eResult) {
								Debug.Log("StoreStats - success");
		  } else if (EResult.k_EResultInvalidParam == pCallback.m_eResult) {
		    // One or more stats we set broke a constraint. They've been reverted, 
		    // and we should re-iterate the values now to keep in sync.
								Debug.Log("StoreStats - some failed to validate");
		    // Fake up a callback here so that we re-load the values.
		    UserStatsReceived_t callback = new UserStatsReceived_t();
		    // The fake callback must carry OK and this game's ID, or OnUserStatsReceived would
		    // ignore it.
		    callback.m_eResult = EResult.k_EResultOK;
		    callback.m_nGameID = (ulong)m_GameID;
		    OnUserStatsReceived(callback);
		  } else {
								Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
									}
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: An achievement was stored
	//-----------------------------------------------------------------------------
	private void OnAchievementStored(UserAchievementStored_t pCallback) {
		Debug.Log("->callback OnAchievementStored() started.\n");
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID) {
			// Steam reports zero max progress for a full unlock and nonzero for a progress
			// notification.
			if (0 == pCallback.m_nMaxProgress) {
								Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
			} else {
								Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
			}
		}
	}


	//-----------------------------------------------------------------------------
	// Purpose: Unlock this achievement
	//-----------------------------------------------------------------------------
	private void UnlockAchievement(Achievement_t achievement) {
	  // Marks the flag locally right away, even if the Steam calls below fail.
	  achievement.m_bAchieved = true;
		Debug.Log("unlock target:" + achievement.m_eAchievementID.ToString());

	  // mark it down
	  SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());

	  // Store stats
	  SteamUserStats.StoreStats();
	}

        /// <summary>
        /// Called every GUI event. It draws only when isDebug is set.
        /// </summary>
        void OnGUI()
        {
		Render();
	}
        public void Render()
        {
		if (isDebug) {

			if (!SteamManager.Initialized) {
			GUILayout.Label("Steamworks not Initialized");
			    return;
			  }
		    // A 200px-wide column pinned to the right edge of the screen.
		    GUILayout.BeginArea(new Rect(Screen.width - 200, 0, 200, 720));

			// Resets both stats and achievements (true), then re-requests so the local flags
			// refresh via the callback.
			if (GUILayout.Button("実績をリセットする")) {
			      SteamUserStats.ResetAllStats(true);
			      SteamUserStats.RequestCurrentStats();
			    }
		    GUILayout.EndArea();
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: Unlock the achievement at this index
	//-----------------------------------------------------------------------------
	public void UnlockAchieveIndex(int idx) {
	  if (!SteamManager.Initialized) {
	    return;
	  }
	  UnlockAchievement(m_Achievements[idx]);
	}

	//-----------------------------------------------------------------------------
	// Purpose: Achievement information.
	//-----------------------------------------------------------------------------
	private class Achievement_t {
	  public Achievement m_eAchievementID;
	  public string m_strName;
	  public string m_strDescription;
	  public bool m_bAchieved;

	  /// <summary>
	  /// Creates an Achievement. You must also mirror the data provided here in https://partner.steamgames.com/apps/achievements/yourappid
	  /// </summary>
	  /// <param name="achievementID">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
	  /// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
	  /// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
	  public Achievement_t(Achievement achievementID, string name, string desc) {
	    m_eAchievementID = achievementID;
	    m_strName = name;
	    m_strDescription = desc;
	    m_bAchieved = false;
	  }
	}
}
