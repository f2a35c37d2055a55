// Stand-in for the engine's assets and components: sprites, textures, text assets, particles, trails,
// cameras, renderers, the Animator (plays the clips the scene gives it and sends their events), GUILayout.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine {
	public partial class Sprite : Object { }

	public partial class Texture : Object { public int width, height; }
	public enum TextureFormat { RGB24 = 3 }
	public partial class Texture2D : Texture {
		[NonSerialized] Color32[] pixels;
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; pixels = new Color32[width * height]; }
		// The screen holds nothing drawn: reading it gives black, opaque pixels.
		public void ReadPixels(Rect source, int destX, int destY) {
			for (int y = 0; y < (int)source.height && y + destY < height; y++)
				for (int x = 0; x < (int)source.width && x + destX < width; x++) pixels[(y + destY) * width + x + destX] = new Color32(0, 0, 0, 255);
		}
		public void Apply() { }
		// A real PNG: 8-bit RGBA, one zlib stream, rows bottom-up as the engine stores them.
		public byte[] EncodeToPNG() {
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--) {
				raw.WriteByte(0);
				for (int x = 0; x < width; x++) { Color32 c = pixels[y * width + x]; raw.Write(new[] { c.r, c.g, c.b, c.a }); }
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new MemoryStream();
			WriteInt(ihdr, width); WriteInt(ihdr, height); ihdr.Write(new byte[] { 8, 6, 0, 0, 0 });
			Chunk(png, "IHDR", ihdr.ToArray()); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void WriteInt(Stream s, int v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
		static void Chunk(Stream s, string type, byte[] data) {
			byte[] td = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			WriteInt(s, data.Length); s.Write(td);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			WriteInt(s, (int)~crc);
		}
	}
	public partial struct Color32 {
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public partial class TextAsset : Object {
		readonly string content;
		public TextAsset(string text) { content = text; }
		public string text => content;
	}

	public partial class Renderer : Component { }

	public partial class TrailRenderer : Renderer {
		public float time = 5;
	}

	public partial class ParticleSystem : Component {
		public bool playOnAwake = true, loop = true;
		public float emissionRate = 10, duration = 5, startLifetime = 1;
		[NonSerialized] bool playing;
		[NonSerialized] float playedFor;
		public void Play() { playing = true; playedFor = 0; }
		public void Stop() { playing = false; }
		public void Clear() { }
		internal override void EngineEnable() { if (playOnAwake) Play(); }
		internal override void EngineDisable() { playing = false; }
		internal override void EngineUpdate() {
			if (!playing) return;
			playedFor += Time.deltaTime;
			if (!loop && playedFor >= duration) playing = false;
		}
	}

	public partial class Camera : Behaviour {
		public int cullingMask = -1;
	}
	public partial class AudioListener : Behaviour { }

	public enum WrapMode { Once = 1, Loop = 2 }
	[Serializable]
	public partial class AnimationEvent {
		public float time;
		public string functionName, stringParameter;
	}
	public partial class AnimationClip : Object {
		public float length = 1;
		public WrapMode wrapMode = WrapMode.Once;
		public List<AnimationEvent> events = new List<AnimationEvent>();
		public AnimationClip(string name, float length, params AnimationEvent[] events) { this.name = name; this.length = length; this.events.AddRange(events); }
	}

	/// <summary>
	/// Plays the clips the scene gives it: Play(name) plays the clip of that name, SetInteger(param, v)
	/// the clip named "param=v" where there is one. Each clip's events are sent to this object, as the
	/// engine's animation events are, when its time reaches them.
	/// </summary>
	public partial class Animator : Behaviour {
		public List<AnimationClip> clips = new List<AnimationClip>();
		public float speed = 1;
		[NonSerialized] AnimationClip current;
		[NonSerialized] float clipTime;
		[NonSerialized] Dictionary<string, int> parameters = new Dictionary<string, int>();
		public void Play(string state) => Play(state, -1, 0);
		public void Play(string state, int layer, float normalizedTime = 0) {
			AnimationClip c = clips.FirstOrDefault(x => x.name == state);
			if (c == null) { Debug.LogWarning("Animator.Play: no state " + state + " on " + name); return; }
			current = c; clipTime = normalizedTime * c.length;
			Fire(-1);
		}
		public void SetInteger(string name, int v) {
			bool changed = !parameters.TryGetValue(name, out int old) || old != v;
			parameters[name] = v;
			string clip = name + "=" + v;
			if (changed && clips.Any(c => c.name == clip)) Play(clip);
		}
		internal override void EngineUpdate() {
			if (current == null || !enabled) return;
			float before = clipTime;
			clipTime += Time.deltaTime * speed;
			AnimationClip playing = current;
			Fire(before);
			if (current == playing && clipTime >= current.length) {
				if (current.wrapMode == WrapMode.Loop) clipTime -= current.length; else current = null;
			}
		}
		// Sends the events whose time lies in (after, clipTime]; a clip starts with after = -1.
		void Fire(float after) {
			AnimationClip playing = current;
			foreach (AnimationEvent e in playing.events.ToList()) {
				if (current != playing) return;
				if (e.time > after && e.time <= clipTime)
					gameObject.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>Immediate-mode GUI: the labels of the buttons drawn in the last OnGUI pass, and the one a tap presses in the next.</summary>
	public static partial class GUILayout {
		public static readonly List<string> Drawn = new List<string>();
		public static string Pressed;
		public static void BeginArea(Rect r) { }
		public static void EndArea() { }
		public static void Label(string text, params object[] options) { }
		public static bool Button(string text, params object[] options) { Drawn.Add(text); return text == Pressed; }
	}
}
