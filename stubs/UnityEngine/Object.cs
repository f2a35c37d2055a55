// Stand-in for the engine's object and component model: objects, game objects, components, behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	/// <summary>
	/// This stub drops the type, and AddComponent never adds the required components; Unity adds
	/// them together with the component.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public partial class Object {
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objName;
		public virtual string name { get => objName; set => objName = value; }

		static bool IsNull(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object u ? this == u : o is null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// In this stub this gives only the name; Unity adds the type name in parentheses after it.
		/// </summary>
		public override string ToString() => name;

		public static void Destroy(Object o) => Destroy(o, 0);
		public static void Destroy(Object o, float t) { if (!IsNull(o)) Host.QueueDestroy(o, t); }
		public static void DestroyImmediate(Object o) { if (!IsNull(o)) Host.DestroyNow(o); }
		/// <summary>
		/// This does nothing in the stub; in Unity the object is kept when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }

		public static T Instantiate<T>(T original) where T : Object => (T)Host.Clone(original, null, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Host.Clone(original, parent, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Host.Clone(original, null, position, rotation);

		public static Object FindObjectOfType(Type t) => FindObjectsOfType(t).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type t) => Host.ActiveObjects(t).ToArray();
		public static T[] FindObjectsOfType<T>() where T : Object => Host.ActiveObjects(typeof(T)).Cast<T>().ToArray();
	}

	public sealed partial class GameObject : Object {
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelfFlag = true;
		[NonSerialized] internal bool building;
		public int layer;
		public string tag = "Untagged";
		public bool isStatic;

		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] types) {
			this.name = name;
			Type tt = types.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
			Attach((Component)Activator.CreateInstance(tt, true));
			Host.Register(this);
			foreach (Type t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}
		public override string name { get => base.name; set => base.name = value; }
		public GameObject gameObject => this;
		public Transform transform => (Transform)components[0];
		public bool activeSelf => activeSelfFlag;
		public bool activeInHierarchy => !destroyed && activeSelfFlag && !building && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		internal Component Attach(Component c) {
			c.go = this;
			components.Add(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t) {
			Component c = (Component)Activator.CreateInstance(t, true);
			if (c is Transform && components.Count > 0) { // a RectTransform replaces the plain Transform
				Transform old = transform; Transform nt = (Transform)c;
				nt.CopyFrom(old);
				components[0] = nt; nt.go = this;
				return nt;
			}
			Attach(c);
			if (activeInHierarchy) Host.Activate(c);
			return c;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type t) => components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => transform.Walk(includeInactive).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.Walk(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		public T GetComponentInParent<T>() { for (Transform t = transform; t != null; t = t.parent) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; } return default; }

		public void SetActive(bool value) {
			if (activeSelfFlag == value) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			bool now = activeInHierarchy;
			if (was != now) Host.HierarchyActiveChanged(this, now);
		}

		public void SendMessage(string method) => SendMessage(method, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, object value) => SendMessage(method, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, object value, SendMessageOptions options) {
			bool found = false;
			foreach (Component c in components.ToArray()) {
				if (c.destroyed || !(c is MonoBehaviour mb)) continue;
				MethodInfo m = Host.FindMethod(c.GetType(), method);
				if (m == null) continue;
				found = true;
				object ret = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
				if (ret is IEnumerator e) mb.StartCoroutine(e);
			}
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver! (" + name + ")");
		}

		public static GameObject Find(string name) => Host.ActiveObjects(typeof(Transform)).Cast<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
	}

	public partial class Component : Object {
		[NonSerialized] internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
	}

	public partial class Behaviour : Component {
		bool enabledFlag = true;
		public bool enabled {
			get => enabledFlag;
			set {
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (go != null && go.activeInHierarchy && this is MonoBehaviour mb && mb.awakened) Host.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled => enabled && go != null && go.activeInHierarchy;
	}

	public partial class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool awakened, started;
		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
		// A finished coroutine is never stepped again, and the next resume pass drops it.
		public void StopAllCoroutines() { foreach (Coroutine c in Host.coroutines) if (c.owner == this) c.done = true; }
	}

	public partial class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type t) { var s = (ScriptableObject)Activator.CreateInstance(t, true); s.name = t.Name; return s; }
	}
}
