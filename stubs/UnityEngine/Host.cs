// Stand-in for the engine's player loop: the world of objects, the frame loop, coroutines, cloning and
// destruction. The start (example/) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static partial class Host {
		/// <summary>
		/// Every frame advances the clock by this fixed amount, where the engine uses the real time
		/// the frame took.
		/// </summary>
		public static float FrameTime = 0.02f;
		internal static string[] layers = new string[32];
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
		internal static bool inFixedStep;
		static float fixedAccumulator;
		static int phase; // 0 update, 1 end of frame
		public static bool QuitRequested;
		public static List<string> Errors = new List<string>();
		public static event Action<LogType, string> Logged;

		/// <summary>A new, empty world; the save folder becomes Application.persistentDataPath.</summary>
		public static void Reset(string persistentDataPath) {
			// Old objects are only flagged as destroyed: unlike the engine unloading a scene, this
			// sends no OnDisable or OnDestroy.
			foreach (GameObject g in objects.ToList()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear(); taps.Clear(); coroutines.Clear(); destroyQueue.Clear(); held.Clear(); heldBefore.Clear(); Errors.Clear();
			Time.Reset(); fixedAccumulator = 0; QuitRequested = false;
			Physics.Reset();
			// Each world starts from the same seed, so runs repeat; the engine seeds its generator
			// differently at each launch.
			Random.InitState(1);
			layers = new string[32];
			new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" }.CopyTo(layers, 0);
			Directory.CreateDirectory(persistentDataPath);
			Application.persistentDataPath = persistentDataPath;
		}

		/// <summary>Gives a user layer (8..31) its name, as the project's tag manager does.</summary>
		public static void SetLayerName(int layer, string name) => layers[layer] = name;
		public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		static List<Action> taps = new List<Action>();
		/// <summary>A tap on the UI: the event system hands it on in the next frame's Update, as the engine's does.</summary>
		public static void Tap(Action a) => taps.Add(a);
		public static IEnumerable<GameObject> Roots => objects.Where(g => !g.destroyed && g.transform.parent == null);

		public static void Run(float seconds) { for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / FrameTime)); i < n; i++) Frame(); }

		/// <summary>One frame: starts, fixed steps with physics, Update, coroutines, LateUpdate, OnGUI, end of frame, destroys.</summary>
		public static void Frame() {
			Time.Advance(FrameTime);
			Input.BeginFrame();
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f) {
				fixedAccumulator -= Time.fixedDeltaTime;
				inFixedStep = true;
				ForEachBehaviour(b => Send(b, "FixedUpdate"));
				Physics.Step(Time.fixedDeltaTime);
				ResumeCoroutines(c => c.wait is WaitForFixedUpdate);
				inFixedStep = false;
			}
			RunStarts();
			phase = 0;
			foreach (Action a in taps.ToList()) { taps.Remove(a); Call(() => { a(); return null; }); }
			ForEachBehaviour(b => Send(b, "Update"));
			ResumeCoroutines(c => c.Ready());
			foreach (Component c in ActiveObjects(typeof(Component)).ToList()) if (c.destroyed == false && !(c is MonoBehaviour)) c.EngineUpdate();
			ForEachBehaviour(b => Send(b, "LateUpdate"));
			GUILayout.Drawn.Clear();
			// One OnGUI pass per frame, with Pressed taking effect in it; the engine calls OnGUI
			// several times a frame, once per GUI event such as layout and repaint.
			ForEachBehaviour(b => Send(b, "OnGUI"));
			GUILayout.Pressed = null;
			phase = 1;
			ResumeCoroutines(c => c.wait is WaitForEndOfFrame);
			phase = 0;
			foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList()) { destroyQueue.Remove(d); DestroyNow(d.obj); }
			Input.EndFrame();
		}

		static void RunStarts() {
			ForEachBehaviour(b => { if (!b.started) { b.started = true; Send(b, "Start"); } }, false);
		}

		// The frame's messages go to started behaviours only: Start comes before a script's first update.
		static void ForEachBehaviour(Action<MonoBehaviour> a, bool startedOnly = true) {
			foreach (GameObject g in objects.ToList()) {
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToList())
					if (c is MonoBehaviour b && !b.destroyed && b.enabled && b.awakened && (b.started || !startedOnly) && g.activeInHierarchy) a(b);
			}
		}

		internal static IEnumerable<Component> ActiveObjects(Type t) {
			foreach (GameObject g in objects.ToList())
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToList())
						if (!c.destroyed && t.IsInstanceOfType(c)) yield return c;
		}

		#region messages
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name) {
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		internal static void Send(MonoBehaviour b, string name, object arg = null) {
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return;
			object ret = Call(() => m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }));
			if (ret is IEnumerator e) b.StartCoroutine(e);
		}

		// As in the engine, an exception in a script is logged and the frame goes on.
		internal static object Call(Func<object> f) {
			try { return f(); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		internal static void Log(LogType type, string message) {
			if (type == LogType.Error || type == LogType.Exception) Errors.Add(message);
			Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
			Logged?.Invoke(type, message);
		}
		#endregion

		#region life cycle
		internal static void Register(GameObject g) => objects.Add(g);

		internal static void Activate(Component c) {
			if (!(c is MonoBehaviour b)) { c.EngineEnable(); return; }
			if (!b.awakened) { b.awakened = true; Send(b, "Awake"); }
			if (b.enabled && !b.destroyed && b.go.activeInHierarchy) Send(b, "OnEnable");
		}

		internal static void HierarchyActiveChanged(GameObject root, bool nowActive) {
			foreach (GameObject g in root.transform.Walk(true).ToList()) {
				if (nowActive ? !g.activeInHierarchy : !g.activeSelf) continue;
				foreach (Component c in g.components.ToList()) {
					if (c.destroyed) continue;
					if (nowActive) { if (g.activeInHierarchy) Activate(c); }
					else if (c is MonoBehaviour b) {
						coroutines.RemoveAll(k => k.owner == (object)b);
						if (b.awakened && b.enabled) Send(b, "OnDisable");
					}
					else c.EngineDisable();
				}
			}
		}


		internal static void QueueDestroy(Object o, float t) => destroyQueue.Add((o, Time.time + t));

		/// <summary>
		/// A Transform falls through to the last branch and is only flagged destroyed; the engine
		/// refuses to destroy a Transform and logs an error.
		/// </summary>
		internal static void DestroyNow(Object o) {
			if (o.destroyed) return;
			if (o is GameObject g) {
				foreach (GameObject x in g.transform.Walk(true).Reverse().ToList()) {
					foreach (Component c in x.components.ToList()) DestroyComponent(c);
					x.destroyed = true;
					objects.Remove(x);
				}
				g.transform.parentT?.children.Remove(g.transform);
			}
			else if (o is Component c && !(o is Transform)) { DestroyComponent(c); c.go.components.Remove(c); }
			else o.destroyed = true;
		}

		static void DestroyComponent(Component c) {
			if (c.destroyed) return;
			if (c is MonoBehaviour b) {
				if (b.awakened && b.enabled && b.go.activeInHierarchy) Send(b, "OnDisable");
				if (b.awakened) Send(b, "OnDestroy");
				coroutines.RemoveAll(k => k.owner == (object)b);
			}
			else c.EngineDisable();
			c.destroyed = true;
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void ResumeCoroutines(Func<Coroutine, bool> ready) {
			foreach (Coroutine c in coroutines.ToList()) {
				if (c.done) { coroutines.Remove(c); continue; }
				if (c.madeInFrame == Time.frameCount && c.madeInPhase == phase && !(c.wait is WaitForFixedUpdate)) continue;
				if (ready(c)) Step(c);
			}
		}

		static void Step(Coroutine c) {
			while (c.stack.Count > 0) {
				IEnumerator top = c.stack.Peek();
				bool more = false;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.stack.Clear(); break; }
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.wait = y;
				c.madeInFrame = Time.frameCount; c.madeInPhase = phase;
				if (y is WaitForSeconds w) w.until = Time.time + w.seconds;
				return;
			}
			c.done = true;
			coroutines.Remove(c);
		}
		#endregion

		#region instantiate
		internal static Object Clone(Object original, Transform parent, Vector3? pos, Quaternion? rot) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (!(original is GameObject) && !(original is Component)) {
				Object o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(original.GetType());
				CopyFields(original, o, map, true);
				o.name = original.name + "(Clone)";
				return o;
			}
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = CloneTree(src, map);
			copy.building = true;
			foreach (var pair in map.ToList()) if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map, false);
			copy.name = src.name + "(Clone)";
			if (parent != null) copy.transform.SetParent(parent, false);
			if (pos.HasValue) { copy.transform.position = pos.Value; copy.transform.rotation = rot.Value; }
			copy.building = false;
			if (copy.activeInHierarchy) HierarchyActiveChanged(copy, true);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject s, Dictionary<object, object> map) {
			var g = new GameObject(s.name, s.transform.GetType()) { building = true, layer = s.layer, tag = s.tag };
			g.activeSelfFlag = s.activeSelfFlag;
			map[s] = g; map[s.transform] = g.transform;
			foreach (Component c in s.components.Skip(1)) if (!c.destroyed) map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in s.transform.children) {
				GameObject cg = CloneTree(child.gameObject, map);
				cg.transform.parentT = g.transform; g.transform.children.Add(cg.transform);
				cg.building = false;
			}
			g.building = false;
			return g;
		}

		static readonly Assembly engine = typeof(Host).Assembly;

		// The engine's serializer: a script keeps its public and [SerializeField] fields; engine parts keep all.
		static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all) {
			for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType) {
				bool engineType = t.Assembly == engine;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized) continue;
					if (!all && !engineType && (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || !Serializable(f.FieldType))) continue;
					f.SetValue(dst, CloneValue(f.GetValue(src), map));
				}
			}
		}

		static bool Serializable(Type t) {
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType
				|| t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
		}

		static object CloneValue(object v, Dictionary<object, object> map) {
			switch (v) {
				case null: return null;
				case Object o: return map.TryGetValue(o, out object m) ? m : o;
				case string _: return v;
				case Delegate d:
					return Delegate.Combine(d.GetInvocationList().Select(x => x.Target != null && map.TryGetValue(x.Target, out object nt)
						? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x).ToArray());
				case Array a: {
					Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) n.SetValue(CloneValue(a.GetValue(i), map), i);
					return n;
				}
			}
			Type t = v.GetType();
			if (t.IsValueType) return v;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CloneValue(e, map));
				return n;
			}
			if (!t.IsDefined(typeof(SerializableAttribute), false) || t.IsGenericType && t.GetGenericTypeDefinition() != typeof(List<>)) return v;
			object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			// All fields of a [Serializable] class are copied here, private ones too, where the
			// engine's serializer keeps only its public and [SerializeField] fields.
			CopyFields(v, copy, map, true);
			return copy;
		}
		#endregion
	}

	public partial class Component {
		internal virtual void EngineUpdate() { }
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal bool done;
		internal int madeInFrame, madeInPhase;
		internal bool Ready() {
			switch (wait) {
				case WaitForSeconds w: return Time.time >= w.until - 1e-5f;
				case WaitForEndOfFrame _: return false;
				case WaitForFixedUpdate _: return false;
				case Coroutine c: return c.done;
				default: return true;
			}
		}
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds, until; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
}
