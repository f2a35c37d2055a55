// Stands in for the Steamworks.NET plug-in: achievements kept in memory, callbacks dispatched as each call completes.
using System;
using System.Collections.Generic;

namespace Steamworks {
	public enum EResult { k_EResultOK = 1, k_EResultInvalidParam = 8 }

	public struct UserStatsReceived_t {
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t {
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t {
		public ulong m_nGameID;
		public string m_rgchAchievementName;
		public uint m_nCurProgress;
		public uint m_nMaxProgress;
	}

	public struct CGameID {
		readonly ulong id;
		public CGameID(uint appID) { id = appID; }
		public static explicit operator ulong(CGameID gameID) { return gameID.id; }
		public override string ToString() { return id.ToString(); }
	}

	public static class SteamUtils {
		/// <summary>
		/// Always 0 here; Steam returns the running game's app ID.
		/// </summary>
		public static uint GetAppID() { return 0; }
	}

	public class Callback<T> {
		static readonly List<Callback<T>> registered = new List<Callback<T>>();
		readonly Action<T> func;

		Callback(Action<T> func) { this.func = func; }

		public static Callback<T> Create(Action<T> func) {
			Callback<T> callback = new Callback<T>(func);
			registered.Add(callback);
			return callback;
		}

		// A handler whose object was destroyed (an old world) is dropped, as Steam drops a callback
		// once nothing holds it.
		internal static void Dispatch(T param) {
			registered.RemoveAll(c => c.func.Target is UnityEngine.Object owner && owner == null);
			foreach (Callback<T> callback in registered.ToArray()) {
				callback.func(param);
			}
		}
	}

	public static class SteamUserStats {
		static readonly HashSet<string> achieved = new HashSet<string>();
		static readonly List<string> unstored = new List<string>();

		static ulong GameID {
			get { return (ulong)new CGameID(SteamUtils.GetAppID()); }
		}

		public static bool RequestCurrentStats() {
			// The callback runs inside this call; Steam delivers it later, from
			// SteamAPI.RunCallbacks.
			Callback<UserStatsReceived_t>.Dispatch(new UserStatsReceived_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
			return true;
		}

		public static bool GetAchievement(string name, out bool achievedNow) {
			achievedNow = achieved.Contains(name);
			return true;
		}

		// No display texts are held here.
		public static string GetAchievementDisplayAttribute(string name, string key) {
			return "";
		}

		/// <summary>
		/// Any name is accepted; Steam returns false for an achievement the app does not define.
		/// </summary>
		public static bool SetAchievement(string name) {
			if (achieved.Add(name)) {
				unstored.Add(name);
			}
			return true;
		}

		public static bool StoreStats() {
			Callback<UserStatsStored_t>.Dispatch(new UserStatsStored_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
			foreach (string name in unstored.ToArray()) {
				Callback<UserAchievementStored_t>.Dispatch(new UserAchievementStored_t { m_nGameID = GameID, m_rgchAchievementName = name });
			}
			unstored.Clear();
			return true;
		}

		public static bool ResetAllStats(bool achievementsToo) {
			if (achievementsToo) {
				achieved.Clear();
				unstored.Clear();
			}
			return true;
		}
	}
}
