// Stand-in for the engine's audio (AudioSource, AudioClip, UnityEngine.Audio mixer): nothing is heard,
// but what plays, for how long, and the mixer's values are kept.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine {
	public partial class AudioClip : Object {
		public float length = 1;
		public int samples, channels = 1, frequency = 44100;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
	}

	public partial class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1, pitch = 1, spatialBlend, minDistance = 1, maxDistance = 500, time;
		public bool loop, mute, playOnAwake = true, ignoreListenerPause;
		public AudioMixerGroup outputAudioMixerGroup;
		[NonSerialized] bool playing;
		[NonSerialized] public int playCount;
		public bool isPlaying => playing;
		public void Play() { playing = clip != null; time = 0; playCount++; }
		public void Play(ulong delay) => Play();
		public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1);
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) playCount++; }
		public void Stop() { playing = false; time = 0; }
		public void Pause() { playing = false; }
		public void UnPause() { playing = clip != null; }
		internal override void EngineEnable() { if (playOnAwake && clip != null) Play(); }
		internal override void EngineDisable() { playing = false; }
		internal override void EngineUpdate() {
			if (!playing || !enabled) return;
			time += Time.deltaTime * Math.Abs(pitch);
			if (time >= clip.length) { if (loop) time -= clip.length; else Stop(); }
		}
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1) { }
	}
}

namespace UnityEngine.Audio {
	public partial class AudioMixer : Object {
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
		public AudioMixerGroup[] FindMatchingGroups(string path) => new[] { new AudioMixerGroup { name = path, audioMixer = this } };
	}
	public partial class AudioMixerGroup : Object { public AudioMixer audioMixer; }
}
