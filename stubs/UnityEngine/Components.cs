// Stand-in for the engine's assets and components: sprites, textures, text assets, particles, trails,
// cameras, renderers, the Animator (plays the clips the scene gives it and sends their events), GUILayout.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine {
	public partial class Sprite : Object {
		public Texture2D texture;
		public Rect rect;
		public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) => new Sprite { texture = t, rect = r, name = t?.name };
	}

	public partial class Texture : Object { public int width, height; }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public partial class Texture2D : Texture {
		[NonSerialized] Color32[] pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; pixels = new Color32[width * height]; }
		public void SetPixel(int x, int y, Color c) => pixels[y * width + x] = c;
		public Color GetPixel(int x, int y) => pixels[y * width + x];
		// The screen holds nothing drawn: reading it gives black, opaque pixels.
		public void ReadPixels(Rect source, int destX, int destY) {
			for (int y = 0; y < (int)source.height && y + destY < height; y++)
				for (int x = 0; x < (int)source.width && x + destX < width; x++) pixels[(y + destY) * width + x + destX] = new Color32(0, 0, 0, 255);
		}
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) => ReadPixels(source, destX, destY);
		public void Apply() { }
		public bool LoadImage(byte[] data) => data != null && data.Length > 0;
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
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		public static implicit operator Color32(Color c) => new Color32((byte)(Mathf.Clamp01(c.r) * 255), (byte)(Mathf.Clamp01(c.g) * 255), (byte)(Mathf.Clamp01(c.b) * 255), (byte)(Mathf.Clamp01(c.a) * 255));
	}

	public partial class TextAsset : Object {
		readonly string content;
		public TextAsset(string text) { content = text; }
		public string text => content;
		public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(content);
	}

	public partial class Material : Object {
		public Color color = Color.white;
		public void SetColor(string property, Color c) => color = c;
	}
	public partial class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material(), sharedMaterial;
		public int sortingOrder;
		public Bounds bounds => new Bounds(transform.position, Vector3.one);
	}
	public partial class MeshRenderer : Renderer { }
	public partial class SkinnedMeshRenderer : Renderer { }
	public partial class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }

	public partial class TrailRenderer : Renderer {
		public float time = 5;
		public bool emitting = true;
		public void Clear() { }
	}

	public partial class ParticleSystem : Component {
		public bool playOnAwake = true, loop = true;
		public float emissionRate = 10, duration = 5, startLifetime = 1;
		[NonSerialized] bool playing;
		[NonSerialized] float playedFor;
		public bool isPlaying => playing;
		public bool isStopped => !playing;
		public bool isEmitting => playing && emissionRate > 0;
		public int particleCount { get; private set; }
		public void Play() { playing = true; playedFor = 0; }
		public void Play(bool withChildren) => Play();
		public void Stop() { playing = false; }
		public void Stop(bool withChildren) => Stop();
		public void Clear() { particleCount = 0; }
		public void Emit(int count) { particleCount += count; }
		internal override void EngineEnable() { if (playOnAwake) Play(); }
		internal override void EngineDisable() { playing = false; }
		internal override void EngineUpdate() {
			if (!playing) return;
			playedFor += Time.deltaTime;
			particleCount += (int)(emissionRate * Time.deltaTime);
			if (!loop && playedFor >= duration) playing = false;
		}
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public partial class Camera : Behaviour {
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth, orthographicSize = 5;
		public bool orthographic;
		public Color backgroundColor;
		public CameraClearFlags clearFlags;
		public int cullingMask = -1;
		public Rect rect = new Rect(0, 0, 1, 1);
		public static Camera main => Host.ActiveObjects(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 l = transform.InverseTransformPoint(p); return new Vector3(Screen.width / 2f + l.x * 100, Screen.height / 2f + l.y * 100, l.z); }
	}
	public partial class Light : Behaviour { public float intensity = 1; public Color color = Color.white; }
	public partial class AudioListener : Behaviour { }

	public enum WrapMode { Once = 1, Loop = 2, ClampForever = 8, Default = 0 }
	[Serializable]
	public partial class AnimationEvent {
		public float time;
		public string functionName, stringParameter;
		public int intParameter;
		public float floatParameter;
	}
	public partial class AnimationClip : Object {
		public float length = 1;
		public WrapMode wrapMode = WrapMode.Once;
		public List<AnimationEvent> events = new List<AnimationEvent>();
		public AnimationClip() { }
		public AnimationClip(string name, float length, params AnimationEvent[] events) { this.name = name; this.length = length; this.events.AddRange(events); }
	}

	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
	/// <summary>
	/// Plays the clips the scene gives it: Play(name) and SetTrigger(name) play the clip of that name,
	/// SetInteger(param, v) / SetBool(param, v) the clip named "param=v" where there is one. Each clip's
	/// events are sent to this object, as the engine's animation events are, when its time reaches them.
	/// </summary>
	public partial class Animator : Behaviour {
		public List<AnimationClip> clips = new List<AnimationClip>();
		public float speed = 1;
		public AnimatorUpdateMode updateMode;
		[NonSerialized] AnimationClip current;
		[NonSerialized] float clipTime;
		[NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
		public string CurrentClip => current?.name;
		public void Play(string state) => Play(state, -1, 0);
		public void Play(string state, int layer, float normalizedTime = 0) {
			AnimationClip c = clips.FirstOrDefault(x => x.name == state);
			if (c == null) { Debug.LogWarning("Animator.Play: no state " + state + " on " + name); return; }
			current = c; clipTime = normalizedTime * c.length;
			Fire(-1);
		}
		public void SetTrigger(string name) { parameters[name] = true; if (clips.Any(c => c.name == name)) Play(name); }
		public void ResetTrigger(string name) => parameters.Remove(name);
		public void SetInteger(string name, int v) => SetParameter(name, v);
		public void SetBool(string name, bool v) => SetParameter(name, v);
		public void SetFloat(string name, float v) => parameters[name] = v;
		public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
		public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
		void SetParameter(string name, object v) {
			bool changed = !parameters.TryGetValue(name, out object old) || !old.Equals(v);
			parameters[name] = v;
			string clip = name + "=" + (v is bool b ? (b ? "true" : "false") : v.ToString());
			if (changed && clips.Any(c => c.name == clip)) Play(clip);
		}
		internal override void EngineUpdate() {
			if (current == null || !enabled) return;
			float before = clipTime;
			clipTime += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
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

	public static partial class GUILayout {
		public static void BeginArea(Rect r) { }
		public static void EndArea() { }
		public static void Label(string text, params object[] options) { }
		public static bool Button(string text, params object[] options) => false;
	}
}
