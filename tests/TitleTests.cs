/*
 * Checks the title screen and its sub-panels by clicking controls by name. It covers entering the
 * title, starting a run, the bike and rider pickers with their level lights and decide buttons,
 * purchases, options, the serial code and web setting, Everyplay, achievements, quit, the debug
 * panel and the Steam reset button. The helpers search every child of TitlePanel, inactive ones
 * included, by name. Many tests call Start again on the same save folder to check what was
 * written. The web test runs a separate server process and points http_proxy at it, and
 * NewProgramStart clears a static load state first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Picker;
using SOLLATRALocalize;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

public class TitleTests : SceneTest
{
	static TitlePanel Title => Panel<TitlePanel>();
	/// <summary>
	/// First throws if no child has that name. Passing true includes inactive children, so closed
	/// sub-panels can be found.
	/// </summary>
	static T Find<T>(string name) where T : Component => Title.GetComponentsInChildren<T>(true).First(c => c.name == name);
	static string Label(string button) => Find<Button>(button).transform.Find("Label").GetComponent<Text>().text;
	static string Word(LocalizeKey key) => Mgr<LocalizeMgr>().GetWord(key);
	static bool IsOpen(string subPanel) => Find<SubPanelBase>(subPanel).IsOpen;
	static PlayerParamItem[] Items(string picker) => Find<PickerScrollRect>(picker).content.GetComponentsInChildren<PlayerParamItem>(true);
	static DecideButtonState Decide(string button) => Find<PlayerDecideButton>(button).state;
	/// <summary>
	/// Counts a light as lit only when it is active and its alpha is above 0.5, so a faded-out
	/// light counts as off.
	/// </summary>
	static int Lit(ParamRedLight l) => l.Lights.Count(x => x.activeSelf && x.GetComponent<CanvasRenderer>().GetAlpha() > 0.5f);
	/// <summary>
	/// Gives one lit count per ParamRedLight in hierarchy order. The tests compare these to the
	/// speed, handling and riding levels.
	/// </summary>
	static int[] Lights(Component c) => c.GetComponentsInChildren<ParamRedLight>(true).Select(Lit).ToArray();
	static PlayerMgr Players => Mgr<PlayerMgr>();

	[Fact]
	public void StartEntersTitleWithTitlePanelOpen()
	{
		Assert.Equal(GameState.Title, Mgr<GameMgr>().state);
		Assert.True(Mgr<GUIManagerEx>().IsOpen<TitlePanel>());
		Assert.False(Mgr<GUIManagerEx>().IsOpen<GamePanel>());
		Assert.True(IsOpen("Main"));
		AudioSource bgm = Mgr<BGMMgrEx>().GetComponent<AudioSource>();
		Assert.True(bgm.isPlaying);
		Assert.Equal("BGM_Title", bgm.clip.name);
		// A fresh save has slot 1 of both bike and rider unlocked and slot 2 locked.
		Assert.True(Players.GetPlayerUnlock(1) && Players.GetDriverUnlock(1));
		Assert.False(Players.GetPlayerUnlock(2) || Players.GetDriverUnlock(2));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TapOrReturnStartsARunRecordingWhenAutoRecordIsOn()
	{
		Everyplay.StopRecording(); // a recording left by an earlier test of this process
		Do("click Start");
		Assert.Equal(GameState.Title, Mgr<GameMgr>().state); // the recording gets half a second first
		Do("wait 0.6");
		Assert.Equal(GameState.InGame, Mgr<GameMgr>().state);
		Assert.True(Everyplay.IsRecording());

		// After a restart, the Return key starts a run as well.
		Start();
		Do("press Return", "wait 0.6");
		Assert.Equal(GameState.InGame, Mgr<GameMgr>().state);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PickerShowsLevelsSetsTheDecideButtonAndTheChoiceIsSavedOnLeavingTheTitle()
	{
		Do("click Driver", "wait 3");
		Assert.Equal(Enumerable.Range(0, 10), Items("BikePicker").Select(i => i.info.Index)); // slot 10 hidden
		Assert.Equal(Enumerable.Range(0, 10), Items("DriverPicker").Select(i => i.info.Index));
		LevelInfo bike3 = Mgr<PlayerParamMgr>().GetPlayerLevelInfo(3), rider0 = Mgr<PlayerParamMgr>().GetHumanLevelInfo(0);
		Assert.Equal(new[] { bike3.SpeedLevel, bike3.HandlingLevel, bike3.RidingLevel }, Lights(Items("BikePicker")[3]));
		// The item shown first is the current choice, so its decide button reads Decided.
		Assert.Equal(DecideButtonState.Decided, Decide("DecideBike"));

		// Bike 3 is locked but can be bought. The total lights add its levels to rider 0's levels,
		// because rider 0 is still the current rider.
		Do("pick bike 3", "wait 3");
		Assert.Equal(DecideButtonState.LockedCanBuy, Decide("DecideBike"));
		Assert.Equal(new[] { bike3.SpeedLevel + rider0.SpeedLevel, bike3.HandlingLevel + rider0.HandlingLevel, bike3.RidingLevel + rider0.RidingLevel },
			new[] { "SpeedTotal", "HandlingTotal", "RidingTotal" }.Select(n => Lit(Find<ParamRedLight>(n))));
		// An unlocked bike that is not chosen shows Unlocked. Deciding it turns the button to
		// Decided.
		Do("pick bike 1");
		Assert.Equal(DecideButtonState.Unlocked, Decide("DecideBike"));
		Do("click DecideBike", "pick driver 1", "click DecideDriver");
		Assert.Equal(DecideButtonState.Decided, Decide("DecideBike"));
		Assert.Equal(DecideButtonState.Decided, Decide("DecideDriver"));

		// Leaving the title writes the choice; the program then ends without another save.
		Do("click CloseDriver", "click Start", "wait 1");
		Start();
		Assert.Equal(1, Players.GetPlayerIndex());
		Assert.Equal(1, Players.GetHumanIndex());

		// The slot-10 rider, unlocked once the lists are built, is in them at the next open.
		Do("click Driver", "wait 3", "click CloseDriver", "call PlayerMgr SetDriverUnlock 10", "click Driver", "wait 3");
		Assert.Equal(Enumerable.Range(0, 11), Items("DriverPicker").Select(i => i.info.Index));
		Assert.Empty(Host.Errors);

		// The tables read alike where the machine's language writes decimals with a comma.
		float sidePower = Mgr<PlayerParamMgr>().GetHumanParam(0).sidePower;
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try {
			Start();
			Assert.Equal(sidePower, Mgr<PlayerParamMgr>().GetHumanParam(0).sidePower);
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	// The billing answers unpaid unless the store says the product is paid.
	[Fact]
	public void BuyingALockedItemUnlocksItOnlyWhenPaid()
	{
		// The price goes into a static table that the next test would see, so the finally block
		// removes it.
		PurchaseManagerPQ.prices["bike02"] = "$0.99";
		try {
			Start();
			Do("click Driver", "wait 3", "pick bike 2");
			Assert.Equal(DecideButtonState.LockedCanBuy, Decide("DecideBike"));
			Assert.Equal("$0.99", Find<PlayerDecideButton>("DecideBike").transform.Find("Price").GetComponent<Text>().text);
			// Buying while the store reports the product unpaid neither unlocks the bike nor
			// records a purchase.
			Do("click DecideBike");
			Assert.False(Players.GetPlayerUnlock(2));
			Assert.Null(Mgr<PurchaseMgr>().GetPurchaseInfo("bike02"));

			PurchaseManagerPQ.paidProducts.Add("bike02");
			PurchaseManagerPQ.paidProducts.Add("driver02");
			// Restoring reads the paid set, after which the purchase record exists and deciding
			// unlocks both items.
			Do("call PurchaseMgr RestoreProducts");
			Assert.NotNull(Mgr<PurchaseMgr>().GetPurchaseInfo("bike02"));
			Do("click DecideBike", "pick driver 2", "click DecideDriver");
			Assert.True(Players.GetPlayerUnlock(2) && Players.GetDriverUnlock(2));
			Assert.Equal(DecideButtonState.Unlocked, Decide("DecideBike"));
			Assert.Equal(0, Players.GetPlayerIndex()); // bought, not yet chosen

			Start();
			Assert.True(Players.GetPlayerUnlock(2) && Players.GetDriverUnlock(2));
			Assert.Empty(Host.Errors);
		}
		finally { PurchaseManagerPQ.prices.Remove("bike02"); }
	}

	[Fact]
	public void OptionsMuteAndLanguageApplyAtOnceAndAreRestored()
	{
		// The English label is read before the language changes.
		string english = Label("Start");
		Do("click Option", "click SEOff", "click BGMOff", "click Japanese");
		AudioMixer mixer = Mgr<AudioMixerMgr>().GetSEAudioMixerGroup().audioMixer;
		// Both mixer groups are muted at -80 dB.
		Assert.True(mixer.GetFloat("SEVolume", out float se) && se == -80);
		Assert.True(mixer.GetFloat("BGMVolume", out float bgm) && bgm == -80);
		AudioSource sound = Mgr<SoundEffectMgr>().GetComponent<AudioSource>();
		// The play count is kept here so later clicks can be shown to play no sound.
		int played = sound.playCount;
		Assert.Equal(LanguageType.Japanese, Mgr<LocalizeMgr>().CurrentLanguageType);
		Assert.Equal(Word(LocalizeKey.OPTION_CLOSE), Label("CloseOption"));
		// The enum key and its string name give the same word.
		Assert.Equal(Word(LocalizeKey.TITLE_TAP_TO_START), Mgr<LocalizeMgr>().GetWord("TITLE_TAP_TO_START"));

		Do("click OptionCredit");
		Assert.True(IsOpen("OptionCreditPanel") && !IsOpen("OptionMain"));
		Do("click CloseOptionCredit", "click CloseOption", "click Credit");
		Assert.NotEqual(english, Label("Start")); // updated when shown again
		Assert.True(IsOpen("CreditPanel"));
		Do("click CloseCredit");
		Assert.True(IsOpen("Main") && !IsOpen("CreditPanel"));
		Assert.Equal(played, sound.playCount); // SE off: the clicks were silent

		// Starting a run leaves the title. After the restart, mute and the chosen language are
		// back.
		Do("click Start", "wait 1");
		Start();
		mixer = Mgr<AudioMixerMgr>().GetSEAudioMixerGroup().audioMixer;
		Assert.True(mixer.GetFloat("SEVolume", out se) && se == -80);
		Assert.True(mixer.GetFloat("BGMVolume", out bgm) && bgm == -80);
		Assert.True(Mgr<BGMMgrEx>().GetIsMute() && Mgr<SoundEffectMgr>().GetIsMute());
		Assert.Equal(Word(LocalizeKey.TITLE_TAP_TO_START), Label("Start"));
		Assert.NotEqual(english, Label("Start"));

		// Entered muted, the title's music runs under the mixer, so BGM on makes it heard.
		Do("click Option", "click BGMOn");
		AudioSource music = Mgr<BGMMgrEx>().GetComponent<AudioSource>();
		Assert.True(mixer.GetFloat("BGMVolume", out bgm) && bgm == 0);
		// Both the title track and its EternalBGM child must be playing.
		Assert.True(music.isPlaying && music.clip.name == "BGM_Title" && music.transform.Find("EternalBGM").GetComponent<AudioSource>().isPlaying);
	}

	// The web server stand-in as its own process, reached through http_proxy.
	[Fact]
	public void SerialCodeAndWebSettingAskTheWebServer()
	{
		// The proxy in place before the test is restored in the finally block, where every started
		// server is also killed and disposed.
		string proxy = Environment.GetEnvironmentVariable("http_proxy");
		var servers = new List<Process>();
		// Starts the stand-in on a free port of this machine and points the game at it.
		Process Serve(string answers)
		{
			// Binding port 0 lets the system pick a free port. The listener is stopped so the
			// server can bind that port.
			var free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			// The server gets the port and its answers. From the asserts below, "7 ABC-123" means
			// the setting 7 and an accepted code ABC-123. Reading the first output line waits
			// until it is listening.
			Process started = Process.Start(new ProcessStartInfo("dotnet", "WebServer.dll " + port + " " + answers) { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true });
			servers.Add(started);
			started.StandardOutput.ReadLine(); // listening
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
			return started;
		}
		try {
			Process server = Serve("7 ABC-123");
			NewProgramStart();
			int setting = -1;
			// Assigning inside the callback and asserting right after requires GetInt to call back
			// before it returns.
			Mgr<SettingFromWebMgr>().GetInt(n => setting = n);
			Assert.Equal(7, setting);

			GameObject dialog = Find<Transform>("Dialog").gameObject;
			Do("click Option", "call OptionMainSubPanel OnPressSerialIDButton", "click Send", "wait 0.1");
			Assert.False(dialog.activeSelf); // an empty field sends nothing
			Do("type SerialInput WRONG", "click Send", "wait 0.1");
			Assert.Equal(Word(LocalizeKey.SERIAL_NG), Find<Text>("DialogText").text);
			Do("click OK");
			// Slot 1 is locked first, so an accepted code is visible as the unlock.
			Mgr<SaveMgr>().SavePlayerUnlock(1, false);
			Mgr<SaveMgr>().SaveDriverUnlock(1, false);
			Do("type SerialInput ABC-123", "click Send", "wait 0.1");
			Assert.Equal(Word(LocalizeKey.SERIAL_OK), Find<Text>("DialogText").text);
			Assert.True(Players.GetPlayerUnlock(1) && Players.GetDriverUnlock(1));
			Do("click OK");
			Assert.True(IsOpen("OptionMain") && !IsOpen("SerialIDPanel"));

			// Waiting for exit ensures the whole request log can be read.
			server.Kill();
			server.WaitForExit();
			Assert.Single(server.StandardOutput.ReadToEnd().Split('\n'), l => l.Contains("/RnD/DSS/")); // one settings request
			// With the server gone, the code cannot be checked and the web setting falls back to
			// 0.
			Do("call OptionMainSubPanel OnPressSerialIDButton", "type SerialInput ABC-123", "click Send", "wait 0.1");
			Assert.Equal(Word(LocalizeKey.SERIAL_NOT_CONNECT), Find<Text>("DialogText").text);
			NewProgramStart();
			Mgr<SettingFromWebMgr>().GetInt(n => setting = n);
			Assert.Equal(0, setting);

			// A body that is no number, such as an error page, gives 0 as well.
			Serve("<html></html>");
			NewProgramStart();
			setting = -1;
			Mgr<SettingFromWebMgr>().GetInt(n => setting = n);
			Assert.Equal(0, setting);
		}
		finally {
			Environment.SetEnvironmentVariable("http_proxy", proxy);
			foreach (Process started in servers) {
				if (!started.HasExited) started.Kill();
				started.Dispose();
			}
		}
	}

	// The web setting is asked once a process: a new program start forgets the answer.
	void NewProgramStart()
	{
		// The load state is static on the generic base, so it is set through reflection with a
		// null target.
		typeof(SettingFromWebMgrBase<SettingFromWebMgr>).GetProperty("state").SetValue(null, WebSettingLoadState.NotRequest);
		Start();
	}

	[Fact]
	public void EveryplayPanelTogglesAutoRecordWhichIsSaved()
	{
		Everyplay.StopRecording();
		// Sub-panel 5 is the Everyplay panel, which shows its Supported part here.
		Do("call TitlePanel OnPressSubPanelOpenButton 5");
		Assert.False(Find<Text>("NotSupported").gameObject.activeSelf);
		Assert.True(Find<Transform>("Supported").gameObject.activeSelf);
		Do("click RecOff");
		Assert.False(Mgr<EveryPlayMgr>().AutoRecord);
		// Share writes a log line beginning "Everyplay:". The page button opens a URL that
		// openedURLs records.
		Assert.Contains(Logs("click ShareRecording"), l => l.StartsWith("Everyplay:"));
		Do("click EveryplayPage");
		Assert.Equal("https://everyplay.example.com/", Application.openedURLs.Last());
		Do("click CloseEveryplay", "click Start", "wait 1");
		Assert.Equal(GameState.InGame, Mgr<GameMgr>().state);
		// With auto record off, starting a run does not record, and the setting survives a
		// restart.
		Assert.False(Everyplay.IsRecording());
		Start();
		Assert.False(Mgr<EveryPlayMgr>().AutoRecord);
	}

	[Fact]
	public void AchievementsButtonShowsSocialUIAndQuitQuits()
	{
		Assert.Contains("Social.ShowAchievementsUI", Logs("call TitlePanel OnPressAchieveButton"));
		Assert.False(Host.QuitRequested);
		Do("click Quit");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void DebugPanelTools()
	{
		// The debug panel adds 500 love points, unlocks every slot from 0 to 10 and switches to
		// Chinese. DeleteSave then clears the points and the unlocks.
		Do("debug", "click DebugShow", "click AddLP500", "click UnlockAll", "click DebugChinese");
		Assert.Equal(500, Mgr<ScoreMgr>().CurrentLovePoint);
		Assert.True(Enumerable.Range(0, 11).All(i => Players.GetPlayerUnlock(i) && Players.GetDriverUnlock(i)));
		Assert.Equal(LanguageType.Chinese, Mgr<LocalizeMgr>().CurrentLanguageType);
		Do("click DeleteSave");
		Assert.Equal(0, Mgr<ScoreMgr>().CurrentLovePoint);
		Assert.False(Players.GetPlayerUnlock(5));
		Do("click DebugHide");
		Assert.False(Mgr<GUIManagerEx>().IsOpen<DebugPanel>());

		// Dead puts the bike within 0.5 of (0, 3, 0), and Move1000 counts as giving up.
		Do("click Start", "wait 6", "debug", "click DebugShow", "click Dead");
		Assert.True(Vector3.Distance(Players.GetPlayer().transform.position, Vector3.up * 3) < 0.5f);
		Do("click Move1000");
		Assert.True(Players.IsCurrentGiveup());
		Assert.Empty(Host.Errors);
	}

	// A tester's build draws the reset of Steam's stats and achievements, and only it.
	[Fact]
	public void TestersBuildResetsSteamsAchievementsFromItsGuiButton()
	{
		// Without --debug nothing is drawn. The reset button is clicked by its label.
		Assert.Empty(GUILayout.Drawn);
		Start("--debug");
		// Unlocking index 0 sets ACHIEVEMENT_1. The reset logs the stats received from Steam and
		// clears that achievement.
		Do("call SteamAchieveMgr UnlockAchieveIndex 0");
		Assert.True(Steamworks.SteamUserStats.GetAchievement("ACHIEVEMENT_1", out bool achieved) && achieved);
		Assert.Contains("Received stats and achievements from Steam\n", Logs("click 実績をリセットする"));
		Steamworks.SteamUserStats.GetAchievement("ACHIEVEMENT_1", out achieved);
		Assert.False(achieved);
		Assert.Empty(Host.Errors);
	}
}
