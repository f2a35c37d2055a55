using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts the game as the README's start does: a new world with its own save folder, the
/// scene built and a first frame run; typed commands go through the start's own reader.
/// </summary>
public abstract class SceneTest : IDisposable
{
	protected readonly string save = Path.Combine(Path.GetTempPath(), "bike-test-" + Guid.NewGuid().ToString("N"));

	protected SceneTest()
	{
		// The game asks a fixed address: no proxy of the machine's may carry that out of it.
		Environment.SetEnvironmentVariable("http_proxy", null);
		Environment.SetEnvironmentVariable("HTTP_PROXY", null);
		PurchaseManagerPQ.paidProducts.Clear();
		Start();
	}

	/// <summary>Starts the program again on the same save folder, with these start options.</summary>
	protected void Start(params string[] options)
	{
		Program.Start(options.Concat(new[] { "--data", DataDir, "--save", save }).ToArray());
		Host.Errors.Clear();
	}

	protected static string DataDir {
		get {
			for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "Game.slnx"))) return Path.Combine(d.FullName, "data");
			throw new DirectoryNotFoundException("data");
		}
	}

	protected static void Do(params string[] lines)
	{
		foreach (string line in lines) Program.Command(line);
	}

	/// <summary>Runs the commands and returns what was logged meanwhile.</summary>
	protected static List<string> Logs(params string[] commands)
	{
		var log = new List<string>();
		Action<LogType, string> add = (t, m) => log.Add(m);
		Host.Logged += add;
		try { Do(commands); }
		finally { Host.Logged -= add; }
		return log;
	}

	/// <summary>Ends the run with the debug panel's Dead button and runs frames up to the results.</summary>
	protected static void EndRunToResults()
	{
		Do("debug", "click DebugShow", "click Dead", "click DebugHide");
		for (int i = 0; i < 2000 && Mgr<GameMgr>().state != GameState.Result; i++) Host.Frame();
		Assert.Equal(GameState.Result, Mgr<GameMgr>().state);
	}

	protected static T Mgr<T>() where T : SingletonMonoBehaviour<T> => SingletonMonoBehaviour<T>.Instance;
	protected static T Panel<T>() where T : GUIPanel => Mgr<GUIManagerEx>().GetPanel<T>();

	public void Dispose()
	{
		if (Directory.Exists(save)) Directory.Delete(save, true);
	}
}
