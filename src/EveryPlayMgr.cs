/*
 * Wraps Everyplay screen recording and ties it to the game's state changes. The auto-record choice
 * is kept in `autoRecord`, loaded from SaveMgr at Start and saved again whenever `AutoRecord` is
 * set. Entering a race starts a recording when none is running and recording is wanted. Reaching
 * the results stops it one second later through a coroutine. A retry cancels that pending stop and
 * ends any running recording at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EveryPlayMgr : ManagerBase<EveryPlayMgr>
{
	//Declare
	public const float GameStartRemainTime = 0.5f;
	public const float ResultRecordingRemainTime = 1f;

	private bool autoRecord = true;
	public bool AutoRecord
	{
		get { return autoRecord; }
		set
		{
			autoRecord = value;
			// Each assignment is written through to SaveMgr, so the choice survives restarts.
			SingletonMonoBehaviour<SaveMgr>.Instance.SaveEveryplayAutoRecord(value);
		}
	}

	public bool WillRecord
	{
		// Recording happens only if the user wants it and Everyplay reports support on this
		// device.
		get { return autoRecord && IsSupported(); }
	}

	//Callback
	#region _Override_
	protected override void Awake()
	{
		base.Awake();
		// Subscribed in Awake so the readiness callback is hooked before any state change can
		// start a recording.
		Everyplay.ReadyForRecording += OnReadyRecording;
	}

	protected override void Start()
	{
		base.Start();
		// Replaces the default `true` with the saved value; this goes straight to the field, so
		// loading does not save again.
		autoRecord = SingletonMonoBehaviour<SaveMgr>.Instance.LoadEveryplayAutoRecord();
	}
	#endregion

	private void OnReadyRecording(bool enable)
	{
		// Only the failure case is reported; a ready signal needs no action.
		if (!enable)
		{
			Debug.Log("Cannnot ready recording");
		}
	}


	//User Method
	#region _Public_
	public void StartRecording()
	{
		if (Everyplay.IsRecordingSupported())
		{
			Everyplay.StartRecording();
			Debug.Log("Start Recording");
		}
		else
		{
			Debug.Log("Recording UnSupported");
		}
	}

	public void StopRecording()
	{
		if (Everyplay.IsRecordingSupported())
		{
			Debug.Log("Stop Recording");
			Everyplay.StopRecording();
		}
		else
		{
			Debug.Log("Recording UnSupported");
		}
	}

	public void ShowShareModal()
	{
		// Plays back the most recent recording through Everyplay.
		Everyplay.PlayLastRecording();
	}

	public bool IsRecording()
	{
		return Everyplay.IsRecording();
	}

	public bool IsSupported()
	{
		return Everyplay.IsSupported();
	}

	public bool IsRecordingSupported()
	{
		return Everyplay.IsRecordingSupported();
	}

	public void SetDistanceMetaData(float distance)
	{
		// Attaches the distance to the recording under the "Score" metadata key.
		Everyplay.SetMetadata("Score", distance);
	}
	#endregion

	#region _Override_
	protected override void InitInGame()
	{
		base.InitInGame();
		// Skips starting when a recording is already running.
		if (!IsRecording() && WillRecord)
		{
			StartRecording();
		}
	}

	protected override void InitRetry()
	{
		base.InitRetry();
		// A stop still pending from the results would cut the next race's recording.
		StopAllCoroutines();
		if (IsRecording()){
			StopRecording();
		}
	}

	protected override void InitResult()
	{
		base.InitResult();
		if (IsRecording()){
			// The delay keeps the first second of the results screen in the clip before recording
			// stops.
			StartCoroutine(coroutineStopRecordingLater(ResultRecordingRemainTime));
		}
	}
	#endregion

	private IEnumerator coroutineStopRecordingLater(float time)
	{
		yield return new WaitForSeconds(time);
		StopRecording();
	}
}
