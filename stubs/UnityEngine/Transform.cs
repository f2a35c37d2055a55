// Stand-in for the engine's transforms: parent/child hierarchy with local position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public partial class Transform : Component, IEnumerable {
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal void CopyFrom(Transform o) {
			localPosition = o.localPosition; localRotation = o.localRotation; localScale = o.localScale;
			parentT = o.parentT; children = o.children;
			foreach (Transform c in children) c.parentT = this;
			if (parentT != null) parentT.children[parentT.children.IndexOf(o)] = this;
		}

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		/// <summary>
		/// Enumerates a copy of the children, while Unity's enumerator reads the live children by
		/// index.
		/// </summary>
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) {
			bool was = go.activeInHierarchy;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays) {
				position = pos; rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			bool now = go.activeInHierarchy;
			if (was != now) Host.HierarchyActiveChanged(go, now);
		}
		/// <summary>
		/// A root object gives 0 here, while Unity gives its index among the scene's root objects.
		/// </summary>
		public int GetSiblingIndex() => parentT == null ? 0 : parentT.children.IndexOf(this);

		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.children.FirstOrDefault(c => c.go.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);

		// This object and its descendants, depth first; inactive ones only when asked.
		internal IEnumerable<GameObject> Walk(bool includeInactive) {
			if (!includeInactive && !go.activeInHierarchy) yield break;
			yield return go;
			foreach (Transform c in children.ToList())
				foreach (GameObject g in c.Walk(includeInactive)) yield return g;
		}

		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public Quaternion rotation {
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 position {
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p) { Vector3 s = lossyScale; Vector3 l = Quaternion.Inverse(rotation) * (p - position); return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z); }
		public Vector3 TransformVector(Vector3 v) => rotation * Vector3.Scale(lossyScale, v);
		public Vector3 InverseTransformVector(Vector3 v) { Vector3 s = lossyScale; Vector3 l = Quaternion.Inverse(rotation) * v; return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z); }

		public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		public void LookAt(Vector3 target) => LookAt(target, Vector3.up);
		public void LookAt(Vector3 target, Vector3 worldUp) => rotation = Quaternion.LookRotation(target - position, worldUp);
	}
}
