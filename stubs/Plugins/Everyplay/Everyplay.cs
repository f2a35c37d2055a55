// Stands in for the Everyplay plug-in: keeps the recording state; playing the last recording prints what would be shared.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Everyplay {
	public delegate void ReadyForRecordingDelegate(bool enabled);
	/// <summary>
	/// Never raised in this stub, though the plug-in raises it to report whether recording is
	/// available.
	/// </summary>
	public static event ReadyForRecordingDelegate ReadyForRecording;

	static bool recording, hasRecording;
	static readonly Dictionary<string, object> metadata = new Dictionary<string, object>();

	public static bool IsSupported() { return true; }
	public static bool IsRecordingSupported() { return true; }
	public static bool IsRecording() { return recording; }

	public static void StartRecording() {
		recording = true;
	}

	public static void StopRecording() {
		hasRecording |= recording;
		recording = false;
	}

	public static void SetMetadata(string key, object value) {
		metadata[key] = value;
	}

	public static void PlayLastRecording() {
		Debug.Log(hasRecording ? "Everyplay: share the last recording " + string.Join(", ", metadata.Select(m => m.Key + "=" + m.Value)) : "Everyplay: no recording");
	}
}
