/*
 * Drives full runs with typed commands and then reads the scene's state. It covers the intro,
 * scoring, drifting, jumps and bomb launches, the grip break, the idle end, pause, give up, retry,
 * debris, pooled sounds and the head-mounted camera rig. Each test starts at the title that the
 * base class sets up, clicks Start and moves game time forward with "wait" commands or single
 * frames, so most assertions depend on the scene's timing. The helpers read managers through Mgr
 * and go through PlayerMgr again on every access, so they always see the current bike and rider.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Cameras;
using Xunit;

/// <summary>A run: intro, ride, drift, jumps, end, pause, retry, debris, sounds and the Oculus rig.</summary>
public class RunTests : SceneTest
{
	/// <summary>
	/// Bike is looked up again on each use, so after a retry it names the new bike. A reference
	/// kept from before compares equal to null once Unity destroys that object.
	/// </summary>
	static Player Bike => Mgr<PlayerMgr>().GetPlayer();
	static Rigidbody Rider => Mgr<PlayerMgr>().GetPlayerHuman().GetRigidbody();
	/// <summary>
	/// The achievement numbers unlocked in the current run. The tests check them by number.
	/// </summary>
	static List<int> Unlocked => Mgr<AchieveMgr>().GetCurrentUnlockAchieve().Select(a => a.no).ToList();
	/// <summary>
	/// Joins the sprite names of every Image under panel/name in hierarchy order, so a number shown
	/// with digit sprites reads back as text such as "123.500".
	/// </summary>
	static string Digits(string panel, string name) => string.Concat(GameObject.Find(panel).transform.Find(name).GetComponentsInChildren<UnityEngine.UI.Image>().Select(i => i.sprite.name));

	// Throws the rider off and runs until the results take taps.
	static void EndRun()
	{
		// Breaking both grips throws the rider off. The loop then polls every 0.5 s of game time,
		// at most 30 times, before it requires the results. The last 1.1 s lets the results accept
		// taps.
		Do("call PlayerHuman SetHandGrip 1 1");
		for (float t = 0; t < 15 && Mgr<GameMgr>().state == GameState.InGame; t += 0.5f) Do("wait 0.5");
		Assert.Equal(GameState.Result, Mgr<GameMgr>().state);
		Do("wait 1.1");
	}

	[Fact]
	public void IntroRunsAlongBothPathsThenGivesControlAndFollowCamera()
	{
		// Two seconds in, the intro is still running: the bike is kinematic and lies strictly
		// between the first and third points of the opening path, and the follow camera is off.
		Do("click Start", "wait 2");
		GameObject cam = Mgr<CameraMgr>().GetCurrentCamera();
		Vector3[] bikePath = iTweenPath.GetPath("OpeningPlayerPath");
		Assert.True(Bike.GetRigidbody().isKinematic);
		Assert.InRange(Bike.transform.position.z, bikePath[0].z + 1, bikePath[2].z - 1);
		Assert.InRange(cam.transform.position.x, 1, 8);
		Assert.NotNull(Object.FindObjectOfType<Opening>());
		Assert.False(cam.GetComponent<AutoCam>().enabled);

		// By five seconds the Opening object is gone, physics drives the bike, and AutoCam follows
		// the rider's rigidbody rather than the bike.
		Do("wait 3");
		Assert.Null(Object.FindObjectOfType<Opening>());
		Assert.False(Bike.GetRigidbody().isKinematic);
		Assert.True(cam.GetComponent<AutoCam>().enabled);
		Assert.Same(Rider.transform, cam.GetComponent<AutoCam>().Target);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RideCountsTheRidersPathAndShowsItWithSpeedAndBest()
	{
		// The best score is saved before Start so the HUD can show it at once, with three
		// decimals.
		Mgr<SaveMgr>().SaveBestScore(123.5f);
		// After 4.5 s control has just begun and the path distance is still 0, so the intro adds
		// nothing to it.
		Do("debug", "click DebugShow", "click AddLP500", "click DebugHide", "click Start", "wait 4.5");
		Assert.Equal(0, Mgr<ScoreMgr>().PathedDistance);
		Assert.Equal("123.500", Digits("GamePanel", "BestScore"));
		Assert.Equal("500", Digits("GamePanel", "LovePoint"));
		// On the straight the path counted is how far the rider's body went.
		Do("wait 0.5");
		Vector3 from = Bike.GetBodyTransform().position;
		float before = Mgr<ScoreMgr>().PathedDistance;
		Do("wait 1.5");
		float distance = Mgr<ScoreMgr>().PathedDistance, moved = Vector3.Distance(from, Bike.GetBodyTransform().position);
		// The allowed range is 2% below to 3% above the straight-line distance the body moved over
		// 1.5 s.
		Assert.InRange(distance - before, 0.98f * moved, 1.03f * moved);
		// The HUD distance equals the score written with "F3" under the invariant culture, so a
		// comma-decimal machine still shows a dot.
		Assert.Equal(distance.ToString("F3", System.Globalization.CultureInfo.InvariantCulture), Digits("GamePanel", "Distance"));
		Assert.NotEqual(0, GameObject.Find("SpeedNeedle").transform.localEulerAngles.z);

		// Steering with D gives a yaw between 3 and 90 degrees. The left arrow must then bring the
		// yaw at least 2 degrees back. DeltaAngle maps 350 to -10, so a turn past zero still falls
		// in the range.
		Do("hold D 0.3", "wait 0.5");
		float right = Bike.transform.eulerAngles.y;
		Assert.InRange(right, 3, 90);
		Do("hold LeftArrow 0.3", "wait 0.6");
		Assert.InRange(Mathf.DeltaAngle(0, Bike.transform.eulerAngles.y), -90, right - 2);
		// A second 500 during the run shows 1000, so love points are added to the count, not
		// replaced.
		Do("debug", "click DebugShow", "click AddLP500", "click DebugHide");
		Assert.Equal("1000", Digits("GamePanel", "LovePoint"));
	}

	[Fact]
	public void DriftAboveDriftSpeedPushesPedalsOutLaysSkidAndSmokeAndCounts()
	{
		// Space pressed at 4.2 s, before the bike is fast enough, starts no drift. After 1.5 s
		// more, holding the key does start one.
		Do("click Start", "wait 4.2", "press Space");
		Assert.False(Bike.IsDrifting());
		Do("wait 1.5");
		Host.SetKey(KeyCode.Space, true);
		Do("wait 0.5");
		PlayerSkidSpawner spawner = Bike.GetComponentInChildren<PlayerSkidSpawner>();
		PlayerSkid skid = spawner.GetComponentInChildren<PlayerSkid>();
		Assert.True(Bike.IsDrifting());
		// While drifting the pedal sits at x 0.3. When the drift ends it goes back to 0.25.
		Assert.Equal(0.3f, Bike.transform.Find("RightPedal").localPosition.x);
		Assert.NotNull(skid);
		Assert.True(spawner.GetComponent<AudioSource>().isPlaying);
		Assert.True(Bike.transform.Find("RearWheel/SlipSmoke").GetComponent<ParticleSystem>().emissionRate > 10);
		Assert.Contains(8, Unlocked); // drift once

		// Releasing Space detaches the skid mark from its spawner. Five seconds later the mark is
		// destroyed, so the Unity null comparison holds.
		Host.SetKey(KeyCode.Space, false);
		Do("wait 0.1");
		Assert.False(Bike.IsDrifting());
		Assert.Null(skid.transform.parent);
		Assert.Equal(0.25f, Bike.transform.Find("RightPedal").localPosition.x);
		Assert.False(spawner.GetComponent<AudioSource>().isPlaying);
		Do("wait 5");
		Assert.True(skid == null);
	}

	[Fact]
	public void RidingOffTheRaisedPartIsAJumpCountedWithItsDistance()
	{
		// The raised part is reached between 7 s and 9 s. EndRun then saves exactly one jump, with
		// a distance between 5 and 30.
		Do("click Start", "wait 7");
		Assert.DoesNotContain(1, Unlocked); // jump once
		Do("wait 2");
		Assert.Contains(1, Unlocked);
		EndRun();
		Assert.Equal(1, Mgr<SaveMgr>().LoadAchieveData("JUMP_CNT"));
		Assert.InRange(Mgr<SaveMgr>().LoadAchieveData("JUMP_DISTANCE"), 5, 30);
	}

	[Fact]
	public void BoostsMakeDoubleAndBackJumpsAndNearBombsLaunchTheRider()
	{
		Do("click Start", "wait 9.5");
		// A blast too far away arms nothing.
		Mgr<PlayerMgr>().SendBombPosition(Rider.position + Vector3.right * 5, true);
		Bike.GetRigidbody().AddForce(Vector3.up * 10, ForceMode.VelocityChange);
		Do("wait 3");
		Assert.DoesNotContain(24, Unlocked);
		Do("bomb", "wait 3");
		Assert.Contains(24, Unlocked); // blown away by a barrel
		// The landing spends the launch: an ordinary jump right after it is no bomb jump.
		Bike.GetRigidbody().AddForce(Vector3.up * 10, ForceMode.VelocityChange);
		// Logs collects only the messages written during the three seconds of this wait.
		Assert.DoesNotContain(Logs("wait 3"), m => m.StartsWith("bomb jumped"));
		Do("bomb gas", "wait 3");
		Assert.Contains(26, Unlocked); // by a gas tank

		// A boost must raise the speed by more than 10 within 0.1 s.
		float speed = Bike.GetRigidbody().velocity.magnitude;
		Do("boost", "wait 0.1");
		Assert.True(Bike.GetRigidbody().velocity.magnitude > speed + 10);
		Assert.DoesNotContain(6, Unlocked);
		// Two boosted jumps in a row unlock the double jump (6), and the boosted back jump unlocks
		// 7.
		Do("boost jump", "boost jump", "boost back");
		Assert.Contains(6, Unlocked); // double jump
		Assert.Contains(7, Unlocked); // back jump
		// The boosted grip holds the rider on.
		Do("wait 1");
		Assert.True(Bike.IsBikeControllable());
	}

	[Fact]
	public void TheRiderIsThrownOffWhenTheGripJointsBreak()
	{
		Do("click Start", "wait 5");
		GameObject rider = Mgr<PlayerMgr>().GetPlayerHuman().gameObject;
		// The rider holds the bike with two joints. Once both grips break, none remain, the bike
		// is no longer controllable, and its forward speed stays above 5.
		Assert.Equal(2, rider.GetComponentsInChildren<Joint>().Length);
		Do("call PlayerHuman SetHandGrip 1 1", "wait 1");
		Assert.Empty(rider.GetComponentsInChildren<Joint>());
		Assert.False(Bike.IsBikeControllable());
		Assert.True(Bike.GetRigidbody().velocity.z > 5);
	}

	[Fact]
	public void ThreeStillSecondsEndTheRunTenFramesLaterWithPlayCountAndScreenshot()
	{
		Do("click Start", "wait 5", "call PlayerHuman SetHandGrip 1 1");
		string shot = Mgr<ScreenShotMgr>().GetDefaultTexturePath();
		int frame = 0, lastMove = 0;
		// Steps one frame at a time until the screenshot file appears, with a cap of 1000 frames.
		// lastMove keeps the last frame in which the rider moved 0.02 units or more, so the gap is
		// the number of still frames, about 150.
		for (Vector3 at = Rider.position; !File.Exists(shot) && frame < 1000; at = Rider.position) {
			Host.Frame();
			if ((Rider.position - at).magnitude >= 0.02f) lastMove = frame;
			frame++;
		}
		Assert.InRange(frame - lastMove, 149, 152);
		// Pause is clicked on each pass. timeScale staying 1 shows that pause is refused by now,
		// and the run leaves InGame after 9 or 10 passes.
		for (frame = 0; Mgr<GameMgr>().state == GameState.InGame && frame < 20; frame++) {
			Do("click Pause");
			Assert.Equal(1, Time.timeScale);
		}
		Assert.InRange(frame, 9, 10);
		Assert.Equal(GameState.Result, Mgr<GameMgr>().state);
		Assert.Equal(1, Mgr<SaveMgr>().LoadPlayCount());
	}

	[Fact]
	public void PauseStopsTimeAndSoundAndResumesAfterTheCountdown()
	{
		// Pause during the intro, one second in, is ignored. Four seconds later it stops time and
		// the bike's sound.
		Do("click Start", "wait 1", "click Pause");
		Assert.Equal(1, Time.timeScale);
		Do("wait 4", "click Pause");
		AudioSource sound = Bike.GetComponent<AudioSource>();
		Vector3 at = Bike.transform.position;
		Assert.Equal(0, Time.timeScale);
		Assert.False(sound.isPlaying);
		Do("wait 1", "click Resume");
		// Exact equality holds because the bike cannot move while timeScale is 0.
		Assert.Equal(at, Bike.transform.position);
		// Resume starts a countdown from Count3. Time stays stopped through Count2 and runs again
		// about 3.3 s after Resume, with the pause panel gone and the sound back.
		Assert.True(GameObject.Find("Count3").activeInHierarchy);
		Do("wait 1");
		Assert.True(GameObject.Find("Count2").activeInHierarchy);
		Assert.Equal(0, Time.timeScale);
		Do("wait 2.3");
		Assert.Equal(1, Time.timeScale);
		Assert.Null(GameObject.Find("PausePanel"));
		Assert.True(sound.isPlaying);
		Do("wait 0.5");
		Assert.NotEqual(at, Bike.transform.position);
	}

	[Fact]
	public void GiveUpStopsTheBikeAndEndsTheRunWithoutPause()
	{
		// Give up leaves time running but makes the bike kinematic and blocks any further pause.
		// The results follow within 3.5 s.
		Do("click Start", "wait 5", "click Pause", "click GiveUp");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Bike.GetRigidbody().isKinematic);
		Assert.False(Mgr<GameMgr>().CheckCanPause());
		Do("wait 3.5");
		Assert.Equal(GameState.Result, Mgr<GameMgr>().state);
	}

	[Fact]
	public void RetryFromIntroPauseGameAndResultsStartsAFreshRunWithANewBike()
	{
		// Retry is tried in the intro, from the pause panel and during play. Each time the old
		// bike is destroyed and exactly one new one exists.
		Do("click Start", "wait 2", "click Retry", "wait 5");
		Assert.Null(Object.FindObjectOfType<Opening>());
		Assert.True(Bike.IsBikeControllable());
		Player first = Bike;
		Do("click Pause", "click PauseRetry", "wait 0.1");
		Assert.Equal(1, Time.timeScale);
		Assert.True(first == null);
		Assert.True(Bike.GetRigidbody().isKinematic);
		Player second = Bike;
		Do("wait 5", "click Retry", "wait 0.1");
		Assert.True(second == null);
		Assert.Single(Object.FindObjectsOfType<Player>());
		Player third = Bike;
		Do("wait 5");
		EndRun();
		// Retry from the results goes straight to InGame with a single rider, and the bike stands
		// on the opening path's first point.
		Do("click Retry");
		Assert.Equal(GameState.InGame, Mgr<GameMgr>().state);
		Assert.True(third == null);
		Assert.Single(Object.FindObjectsOfType<PlayerHuman>());
		Assert.Equal(iTweenPath.GetPath("OpeningPlayerPath")[0], Bike.transform.position);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EachRunStartHidesOneDebrisPerThousandOfTotalDistance()
	{
		// A total of 2500 hides floor(2500/1000) = 2 debris, so the first two of the five are
		// inactive.
		Mgr<SaveMgr>().SavePathedDistanceSum(2500);
		Do("click Start", "wait 0.6");
		Assert.Equal(new[] { false, false, true, true, true }, Mgr<GarekiMgr>().GarekiList.Select(g => g.activeSelf));
	}

	[Fact]
	public void HitsSoundThroughThePoolAndEffectsReturnToIt()
	{
		// The loop samples every 0.02 s until the bike passes z 125. Fewer distinct objects than
		// distinct positions means that pooled sound objects were moved and used again.
		var heard = new HashSet<Vector3>();
		var objects = new HashSet<Sound3DObject>();
		Do("click Start", "wait 5");
		while (Bike.transform.position.z < 125) {
			Do("wait 0.02");
			foreach (Sound3DObject s in Object.FindObjectsOfType<Sound3DObject>()) { objects.Add(s); heard.Add(s.transform.position); }
		}
		// The wood box sounds where it stands; the rock is a hard hit where the bike is.
		Vector3 box = GameObject.Find("WoodBox").transform.position;
		Assert.Contains(heard, p => p == box);
		Assert.Contains(heard, p => p.z > 118 && p.z < 124 && p.y < 1);
		Assert.True(objects.Count < heard.Count);

		// The effect turns itself off within 1.1 s. The next request for the same type returns
		// that same instance.
		EffectBase effect = Mgr<EffectMgr>().SetEffect<HitEffect>(Vector3.one);
		Do("wait 1.1");
		Assert.False(effect.gameObject.activeSelf);
		Assert.Same(effect, Mgr<EffectMgr>().SetEffect<HitEffect>(Vector3.zero));
	}

	[Fact]
	public void OculusRigFollowsTheEyesHidesTheRiderAndIsKeptAcrossRetries()
	{
		// The program restarts with the --oculus option on the same save folder.
		Start("--oculus");
		Do("click Start", "wait 1");
		GameObject rig = Mgr<CameraMgr>().GetCurrentCamera();
		Transform eyes = rig.transform.Find("Pivot/OVRCameraRig/TrackingSpace");
		// The GUI is parented to the center eye anchor, so it follows head tracking.
		Assert.Same(eyes.Find("CenterEyeAnchor"), Mgr<GUIManagerEx>().transform.parent);
		Do("wait 4");
		Camera left = eyes.Find("LeftEyeAnchor").GetComponent<Camera>();
		Assert.Equal(Bike.GetOculusEyeBase().transform.position, rig.transform.position);
		// While riding, the rig sits on the bike's eye base and the left eye's culling mask clears
		// the human body layer bit, so the rider's body is not drawn.
		Assert.Equal(0, left.cullingMask & (1 << Scene.HumanBodyLayer));

		// Once the rider is off the bike, the rig is a third person camera again.
		Do("call PlayerHuman SetHandGrip 1 1", "wait 1");
		Assert.True(rig.GetComponent<AutoCam>().enabled);
		Assert.NotEqual(0, left.cullingMask & (1 << Scene.HumanBodyLayer));

		Do("click Retry", "wait 5");
		// Retry keeps the same rig object and puts it back on the new bike's eye base.
		Assert.Same(rig, Mgr<CameraMgr>().GetCurrentCamera());
		Assert.Equal(Bike.GetOculusEyeBase().transform.position, rig.transform.position);
		Assert.Empty(Host.Errors);
	}
}
