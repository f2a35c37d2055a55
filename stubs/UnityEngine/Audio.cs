// Stand-in for the engine's audio (AudioSource, AudioClip, UnityEngine.Audio mixer): nothing is heard,
// but what plays, for how long, and the mixer's values are kept.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public partial class AudioClip : Object {
		/// <summary>
		/// Settable and 1 by default; the engine's length is read-only, from the clip's data.
		/// </summary>
		public float length = 1;
	}

	public partial class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1, pitch = 1, time;
		public bool loop, playOnAwake = true;
		[NonSerialized] bool playing;
		[NonSerialized] public int playCount;
		public bool isPlaying => playing;
		public void Play() { playing = clip != null; time = 0; playCount++; }
		public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1);
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) playCount++; }
		public void Stop() { playing = false; time = 0; }
		internal override void EngineEnable() { if (playOnAwake && clip != null) Play(); }
		internal override void EngineDisable() { playing = false; }
		internal override void EngineUpdate() {
			if (!playing || !enabled) return;
			time += Time.deltaTime * Math.Abs(pitch);
			if (time >= clip.length) { if (loop) time -= clip.length; else Stop(); }
		}
	}
}

namespace UnityEngine.Audio {
	public partial class AudioMixer : Object {
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		/// <summary>
		/// Takes any name; the engine returns false for a parameter the mixer doesn't expose.
		/// </summary>
		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
		public AudioMixerGroup[] FindMatchingGroups(string path) => new[] { new AudioMixerGroup { name = path, audioMixer = this } };
	}
	public partial class AudioMixerGroup : Object { public AudioMixer audioMixer; }
}
