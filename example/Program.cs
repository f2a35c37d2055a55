// The start: builds the scene, then reads commands on standard input, one a line, running frames at the
// fixed step between them. Usage: Example [--data DIR] [--save DIR] [--oculus] [--debug]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Picker;

public static class Program
{
	public static int Main(string[] args)
	{
		Start(args);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null && Command(line)) { }
		return 0;
	}

	/// <summary>Builds the scene for the start's options, in any order, and runs its first frame: --oculus as the
	/// Oculus build's scene (CameraMgr's camera type), --debug as a tester's build (SteamAchieveMgr.isDebug).</summary>
	public static void Start(params string[] args)
	{
		string data = null, save = "save";
		bool oculus = false, debug = false;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else if (args[i] == "--save" && i + 1 < args.Length) save = args[++i];
			else if (args[i] == "--oculus") oculus = true;
			else if (args[i] == "--debug") debug = true;
		}
		Host.Reset(Path.GetFullPath(save));
		Scene.Build(data ?? Path.Combine(RepoRoot(), "data"), oculus, debug);
		Host.Frame();
	}

	/// <summary>Runs one typed command; false once the start should end (quit, or the game quit).</summary>
	public static bool Command(string line)
	{
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		Console.WriteLine("-- " + string.Join(" ", w));
		if (w[0] == "quit") return false;
		try { Run(w); }
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
			Console.WriteLine("bad command: " + e.Message);
		}
		return !Host.QuitRequested;
	}

	// The folder holding Game.slnx, from the current directory up.
	static string RepoRoot()
	{
		for (var d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
			if (File.Exists(Path.Combine(d.FullName, "Game.slnx"))) return d.FullName;
		return Directory.GetCurrentDirectory();
	}

	static void Run(string[] w)
	{
		switch (w[0]) {
			case "wait": Host.Run(Num(w[1])); break;
			case "press": Key(w[1], true); Host.Frame(); Key(w[1], false); Host.Frame(); break;
			case "hold": Key(w[1], true); Host.Run(Num(w[2])); Key(w[1], false); Host.Frame(); break;
			case "click": Click(w[1]); break;
			case "type": {
				InputField f = All().Select(g => g.GetComponent<InputField>()).FirstOrDefault(x => x != null && x.name == w[1] && x.isActiveAndEnabled);
				if (f == null) Console.WriteLine("no field " + w[1] + " shown");
				else f.text = string.Join(" ", w.Skip(2));
				break;
			}
			case "pick": Pick(w[1], int.Parse(w[2])); break;
			case "show": Show(); break;
			case "debug": SingletonMonoBehaviour<GUIManagerEx>.Instance.Open<DebugPanel>(); Host.Frame(); break;
			case "boost": {
				// A boost pad under the bike, facing its way (or the other way for "back").
				Player p = SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayer();
				var pad = new GameObject("BoostPad");
				pad.transform.rotation = p.transform.rotation * Quaternion.Euler(0, w.Length > 1 && w[1] == "back" ? 180 : 0, 0);
				p.SetBooster((p.transform.forward + Vector3.up).normalized, pad, w.Length > 1);
				Host.Frame();
				break;
			}
			case "bomb": {
				// A barrel (or a gas tank) going off beside the rider: it tells the rider, and its blast lifts the bike.
				PlayerMgr players = SingletonMonoBehaviour<PlayerMgr>.Instance;
				players.SendBombPosition(players.GetPlayerHuman().GetRigidbody().position + Vector3.right, w.Length < 2 || w[1] != "gas");
				players.GetPlayer().GetRigidbody().AddForce(Vector3.up * 10, ForceMode.VelocityChange);
				Host.Frame();
				break;
			}
			case "call": Call(w); Host.Frame(); break;
			default: Console.WriteLine("unknown command " + w[0]); break;
		}
	}

	static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);
	static void Key(string name, bool down) => Host.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true), down);

	// Every object of the scene, shown or not, depth first.
	static IEnumerable<GameObject> All() => Host.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject);

	// A tap on a button: only when it is shown and interactable; else on a GUI button of that label drawn in the last frame.
	static void Click(string name)
	{
		List<Button> found = All().Select(g => g.GetComponent<Button>()).Where(b => b != null && b.name.Equals(name, StringComparison.OrdinalIgnoreCase)).ToList();
		Button button = found.FirstOrDefault(b => b.isActiveAndEnabled && b.interactable);
		if (button != null) {
			Host.Tap(() => button.Press());
			Host.Frame();
		}
		else if (found.Count == 0 && GUILayout.Drawn.Contains(name)) {
			GUILayout.Pressed = name;
			Host.Frame();
		}
		else if (found.Count == 0) Console.WriteLine("no button " + name);
		else Console.WriteLine(name + (found.Any(b => b.isActiveAndEnabled) ? " is not interactable" : " is not shown"));
	}

	// A swipe of the bike or driver picker to the item of that index.
	static void Pick(string which, int index)
	{
		PickerScrollRect rect = All().Select(g => g.GetComponent<PickerScrollRect>())
			.FirstOrDefault(r => r != null && r.isActiveAndEnabled && r.name.StartsWith(which, StringComparison.OrdinalIgnoreCase));
		PlayerParamItem item = rect?.content.GetComponentsInChildren<PlayerParamItem>().FirstOrDefault(i => i.info.Index == index);
		if (item == null) { Console.WriteLine("no " + which + " " + index + " shown"); return; }
		rect.ScrollTo(item.GetComponent<PickerItem>(), false);
		Host.Run(0.5f);
	}

	// Calls a public method of the first component of that type, shown ones first: call TYPE METHOD [ARGS...]
	static void Call(string[] w)
	{
		Component c = All().OrderBy(g => !g.activeInHierarchy).Select(g => g.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == w[1]))
			.FirstOrDefault(x => x != null);
		MethodInfo m = c?.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.FirstOrDefault(x => x.Name == w[2] && x.GetParameters().Length == w.Length - 3);
		if (m == null) { Console.WriteLine("no " + w[1] + "." + w[2]); return; }
		object[] a = m.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, w[3 + i], true)
			: Convert.ChangeType(w[3 + i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		object r = m.Invoke(c, a);
		if (m.ReturnType != typeof(void)) Console.WriteLine(r ?? "null");
	}

	// What the screen holds: open panels and sub panels, texts, fields, numbers, lit lights, buttons, GUI buttons.
	public static void Show()
	{
		Console.WriteLine("state " + SingletonMonoBehaviour<GameMgr>.Instance.state);
		foreach (GUIPanel p in UnityEngine.Object.FindObjectsOfType<GUIPanel>())
			Console.WriteLine("panel " + p.name + " [" + string.Join(", ", p.GetComponentsInChildren<SubPanelBase>().Select(s => s.name)) + "]");
		var buttons = new List<string>();
		foreach (GameObject g in Shown()) {
			string name = g.transform.parent.name + "/" + g.name;
			Text t = g.GetComponent<Text>();
			if (t != null && t.text != "") Console.WriteLine("text " + name + ": " + t.text);
			NumericToImageUGUI n = g.GetComponent<NumericToImageUGUI>();
			if (n != null) Console.WriteLine("number " + name + ": " + string.Concat(n.GetComponentsInChildren<Image>().Select(i => i.sprite.name)));
			InputField f = g.GetComponent<InputField>();
			if (f != null) Console.WriteLine("field " + name + ": " + f.text);
			ParamRedLight l = g.GetComponent<ParamRedLight>();
			if (l != null) Console.WriteLine("lights " + name + ": " + l.Lights.Count(x => x.activeSelf && x.GetComponent<CanvasRenderer>().GetAlpha() > 0.5f) + "/" + l.Lights.Length);
			Button b = g.GetComponent<Button>();
			// A button not interactable shows in brackets, one tinted off (a toggle's other half) with a minus.
			if (b != null) buttons.Add(!b.interactable ? "(" + b.name + ")" : b.image.color != Color.white ? "-" + b.name : b.name);
		}
		Console.WriteLine("buttons " + string.Join(" ", buttons));
		if (GUILayout.Drawn.Count > 0) Console.WriteLine("gui buttons " + string.Join(" ", GUILayout.Drawn));
	}

	// The active UI under the Canvas; of a picker's items only the one in the middle is in view.
	static IEnumerable<GameObject> Shown()
	{
		var stack = new Stack<Transform>(new[] { SingletonMonoBehaviour<GUIManagerEx>.Instance.transform });
		while (stack.Count > 0) {
			Transform t = stack.Pop();
			if (!t.gameObject.activeInHierarchy) continue;
			PickerItem item = t.GetComponent<PickerItem>();
			if (item != null && Mathf.Abs(t.localPosition.x + t.parent.localPosition.x) >= 1) continue;
			yield return t.gameObject;
			for (int i = t.childCount - 1; i >= 0; i--) stack.Push(t.GetChild(i));
		}
	}
}
