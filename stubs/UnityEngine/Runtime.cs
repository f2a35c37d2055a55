// Stand-in for the engine's runtime services: time, input, log, application, screen, social.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static partial class Time {
		public static float time, unscaledTime, fixedTime, realtimeSinceStartup, timeSinceLevelLoad, unscaledDeltaTime;
		public static int frameCount;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 0.3333f;
		static float scaledDelta, scale = 1;
		public static float timeScale { get => scale; set => scale = Math.Max(0, value); }
		public static float deltaTime => Host.inFixedStep ? fixedDeltaTime : scaledDelta;
		public static float smoothDeltaTime => deltaTime;
		internal static void Reset() { time = unscaledTime = fixedTime = realtimeSinceStartup = timeSinceLevelLoad = unscaledDeltaTime = scaledDelta = 0; frameCount = 0; scale = 1; fixedDeltaTime = 0.02f; }
		internal static void Advance(float dt) {
			frameCount++;
			unscaledDeltaTime = dt; scaledDelta = dt * scale;
			unscaledTime += dt; realtimeSinceStartup += dt;
			time += scaledDelta; timeSinceLevelLoad += scaledDelta;
		}
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		LeftShift = 304, Mouse0 = 323, Mouse1, Mouse2,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3,
	}

	/// <summary>Input as the host drives it: keys held (Host.SetKey), the mouse as Mouse0.</summary>
	public static partial class Input {
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		internal static void BeginFrame() {
			down = new HashSet<KeyCode>(Host.held.Except(Host.heldBefore));
			up = new HashSet<KeyCode>(Host.heldBefore.Except(Host.held));
		}
		internal static void EndFrame() { Host.heldBefore = new HashSet<KeyCode>(Host.held); }
		public static bool GetKey(KeyCode k) => Host.held.Contains(k);
		public static bool GetKeyDown(KeyCode k) => down.Contains(k);
		public static bool GetKeyUp(KeyCode k) => up.Contains(k);
		public static bool anyKey => Host.held.Count > 0;
		public static bool anyKeyDown => down.Count > 0;
		public static bool GetMouseButton(int b) => GetKey(KeyCode.Mouse0 + b);
		public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
		public static bool GetMouseButtonUp(int b) => GetKeyUp(KeyCode.Mouse0 + b);
		// The project's input settings: the engine's default axes and buttons.
		static readonly Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]> {
			{ "Submit", new[] { KeyCode.Return, KeyCode.JoystickButton0 } }, { "Cancel", new[] { KeyCode.Escape, KeyCode.JoystickButton1 } },
			{ "Jump", new[] { KeyCode.Space, KeyCode.JoystickButton3 } }, { "Fire1", new[] { KeyCode.LeftShift, KeyCode.Mouse0 } },
		};
		public static bool GetButton(string name) => buttons.TryGetValue(name, out var ks) && ks.Any(GetKey);
		public static bool GetButtonDown(string name) => buttons.TryGetValue(name, out var ks) && ks.Any(GetKeyDown);
		public static bool GetButtonUp(string name) => buttons.TryGetValue(name, out var ks) && ks.Any(GetKeyUp);
		public static float GetAxisRaw(string name) {
			switch (name) {
				case "Horizontal": return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1 : 0);
				case "Vertical": return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1 : 0);
				default: return 0;
			}
		}
		public static float GetAxis(string name) => GetAxisRaw(name);
		public static int touchCount => 0;
		public static Touch GetTouch(int i) => default;
	}
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public partial struct Touch { public int fingerId; public Vector2 position, deltaPosition; public TouchPhase phase; }

	public static partial class Debug {
		public static void Log(object message) => Host.Log(LogType.Log, message?.ToString() ?? "Null");
		public static void Log(object message, Object context) => Log(message);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogWarning(object message) => Host.Log(LogType.Warning, message?.ToString() ?? "Null");
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Host.Log(LogType.Error, message?.ToString() ?? "Null");
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
		public static void LogException(Exception e) => Host.Log(LogType.Exception, e.ToString());
		public static void DrawLine(Vector3 a, Vector3 b, Color c = default, float d = 0) { }
		public static void DrawRay(Vector3 a, Vector3 b, Color c = default, float d = 0) { }
		public static bool isDebugBuild => true;
	}

	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, Vietnamese = 39, Unknown = 42 }
	public enum RuntimePlatform { LinuxPlayer = 13, Android = 11, IPhonePlayer = 8, WindowsPlayer = 2 }

	public static partial class Application {
		public static string persistentDataPath = ".";
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static bool isMobilePlatform => false;
		public static string version = "1.0";
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static readonly List<string> openedURLs = new List<string>();
		public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("OpenURL: " + url); }
		public static void Quit() { Host.QuitRequested = true; Debug.Log("Application.Quit"); }
	}

	public static partial class Screen {
		public static int width = 1920, height = 1080;
		public static bool fullScreen;
		public static int sleepTimeout;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static partial class Social {
		public static void ShowAchievementsUI() => Debug.Log("Social.ShowAchievementsUI");
	}
}
