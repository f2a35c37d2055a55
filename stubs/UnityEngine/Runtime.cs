// Stand-in for the engine's runtime services: time, input, log, application, screen, social.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum LogType { Error, Warning, Log, Exception }

	public static partial class Time {
		public static float time, unscaledDeltaTime;
		public static int frameCount;
		public static float fixedDeltaTime = 0.02f;
		static float scaledDelta, scale = 1;
		public static float timeScale { get => scale; set => scale = Math.Max(0, value); }
		public static float deltaTime => Host.inFixedStep ? fixedDeltaTime : scaledDelta;
		internal static void Reset() { time = unscaledDeltaTime = scaledDelta = 0; frameCount = 0; scale = 1; fixedDeltaTime = 0.02f; }
		internal static void Advance(float dt) {
			frameCount++;
			unscaledDeltaTime = dt; scaledDelta = dt * scale;
			time += scaledDelta;
		}
	}

	public enum KeyCode {
		Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		LeftShift = 304, Mouse0 = 323, JoystickButton0 = 330, JoystickButton1, JoystickButton3 = 333,
	}

	/// <summary>Input as the host drives it: keys held (Host.SetKey), the mouse as Mouse0.</summary>
	public static partial class Input {
		static HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		internal static void BeginFrame() {
			down = new HashSet<KeyCode>(Host.held.Except(Host.heldBefore));
		}
		internal static void EndFrame() { Host.heldBefore = new HashSet<KeyCode>(Host.held); }
		public static bool GetKey(KeyCode k) => Host.held.Contains(k);
		public static bool GetKeyDown(KeyCode k) => down.Contains(k);
		public static bool GetMouseButton(int b) => GetKey(KeyCode.Mouse0 + b);
		// The project's input settings: the engine's default axes and buttons.
		static readonly Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]> {
			{ "Submit", new[] { KeyCode.Return, KeyCode.JoystickButton0 } }, { "Cancel", new[] { KeyCode.Escape, KeyCode.JoystickButton1 } },
			{ "Jump", new[] { KeyCode.Space, KeyCode.JoystickButton3 } }, { "Fire1", new[] { KeyCode.LeftShift, KeyCode.Mouse0 } },
		};
		/// <summary>
		/// An unknown button name gives false here, while Unity throws an ArgumentException for a
		/// button not set up.
		/// </summary>
		public static bool GetButtonDown(string name) => buttons.TryGetValue(name, out var ks) && ks.Any(GetKeyDown);
		public static float GetAxisRaw(string name) {
			switch (name) {
				case "Horizontal": return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1 : 0);
				case "Vertical": return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1 : 0);
				default: return 0;
			}
		}
	}
	public partial struct Touch { public Vector2 position; }

	public static partial class Debug {
		public static void Log(object message) => Host.Log(LogType.Log, message?.ToString() ?? "Null");
		public static void LogWarning(object message) => Host.Log(LogType.Warning, message?.ToString() ?? "Null");
		public static void LogError(object message) => Host.Log(LogType.Error, message?.ToString() ?? "Null");
		public static void LogException(Exception e) => Host.Log(LogType.Exception, e.ToString());
	}

	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Vietnamese = 39 }

	public static partial class Application {
		public static string persistentDataPath = ".";
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static readonly List<string> openedURLs = new List<string>();
		/// <summary>
		/// Only records and logs the URL, where Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("OpenURL: " + url); }
		/// <summary>
		/// Sets a flag and logs rather than closing the program as Unity's built player does.
		/// </summary>
		public static void Quit() { Host.QuitRequested = true; Debug.Log("Application.Quit"); }
	}

	public static partial class Screen {
		public static int width = 1920, height = 1080;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
	}

	public static partial class Social {
		public static void ShowAchievementsUI() => Debug.Log("Social.ShowAchievementsUI");
	}
}
