// Stand-in for the engine's physics, plain: rigidbodies integrate forces and gravity, static colliders are
// floors, bounds overlaps send collision messages, joints carry their body and break past breakForce.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum RigidbodyConstraints { FreezeRotation = 112, FreezeAll = 126 }

	public partial class Rigidbody : Component {
		public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
		public bool useGravity = true, isKinematic;
		public Vector3 velocity, angularVelocity;
		public RigidbodyConstraints constraints;
		[NonSerialized] internal Vector3 force, torque;
		[NonSerialized] internal Vector3? moveTo;
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) => Add(f, mode, ref force, ref velocity);
		public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * f, mode);
		public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) => Add(t, mode, ref torque, ref angularVelocity);
		// A force or torque by its mode: to this step's push (per unit of mass or not) or at once to the speed.
		void Add(Vector3 v, ForceMode mode, ref Vector3 push, ref Vector3 speed) {
			switch (mode) {
				case ForceMode.Force: push += v / mass; break;
				case ForceMode.Acceleration: push += v; break;
				case ForceMode.Impulse: speed += v / mass; break;
				case ForceMode.VelocityChange: speed += v; break;
			}
		}
		public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force) => AddTorque(transform.rotation * t, mode);
		public void MovePosition(Vector3 p) => moveTo = p;
		internal IEnumerable<Collider> Colliders => gameObject.GetComponentsInChildren<Collider>().Where(c => c.attachedRigidbody == this);
	}

	public partial class Collider : Component {
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		// The axis-aligned box of a local box after rotation and scale.
		protected Bounds WorldBox(Vector3 center, Vector3 size) {
			Vector3 e = Vector3.Scale(size * 0.5f, transform.lossyScale);
			Vector3 ax = transform.rotation * new Vector3(e.x, 0, 0), ay = transform.rotation * new Vector3(0, e.y, 0), az = transform.rotation * new Vector3(0, 0, e.z);
			Vector3 ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return new Bounds(transform.TransformPoint(center), ext * 2);
		}
	}
	public partial class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds => WorldBox(center, size);
	}
	public partial class SphereCollider : Collider {
		public Vector3 center; public float radius = 0.5f;
		public override Bounds bounds { get { Vector3 s = transform.lossyScale; float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); return new Bounds(transform.TransformPoint(center), Vector3.one * r * 2); } }
	}
	public partial class CapsuleCollider : Collider {
		public Vector3 center; public float radius = 0.5f, height = 2; public int direction = 1;
		public override Bounds bounds { get { Vector3 size = Vector3.one * radius * 2; size[direction] = Math.Max(height, radius * 2); return WorldBox(center, size); } }
	}

	public partial struct ContactPoint {
		public Collider thisCollider, otherCollider;
	}

	public partial class Collision {
		public Collider collider;
		public GameObject gameObject => collider.gameObject;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public partial class Joint : Component {
		[NonSerialized] Rigidbody connected;
		[NonSerialized] internal bool captured;
		[NonSerialized] Vector3 relPos; [NonSerialized] Quaternion relRot;
		public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
		public Rigidbody connectedBody { get => connected; set { connected = value; captured = false; } }
		public Vector3 currentForce { get; private set; }

		// Keeps the body where it was against the connected body, unless that takes more than breakForce.
		internal void Carry(float dt) {
			Rigidbody self = GetComponent<Rigidbody>();
			if (connected == null || self == null || self.isKinematic) return;
			if (!captured) {
				relPos = Quaternion.Inverse(connected.rotation) * (self.position - connected.position);
				relRot = Quaternion.Inverse(connected.rotation) * self.rotation;
				captured = true;
				return;
			}
			Vector3 target = connected.position + connected.rotation * relPos;
			currentForce = (target - self.position) * self.mass / (dt * dt);
			// Only breakForce is checked here; breakTorque is never read, though Unity breaks the
			// joint on it too.
			if (currentForce.magnitude > breakForce) {
				gameObject.SendMessage("OnJointBreak", currentForce.magnitude, SendMessageOptions.DontRequireReceiver);
				Destroy(this);
				connected = null;
				return;
			}
			// This stub snaps the body to the held pose; Unity pulls it there through a constraint
			// solver.
			self.position = target;
			self.rotation = connected.rotation * relRot;
			self.velocity = connected.velocity;
			self.angularVelocity = connected.angularVelocity;
		}
	}
	public partial class FixedJoint : Joint { }
	public partial class HingeJoint : Joint { }

	public static partial class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int AllLayers = -1;
		public static float GroundFriction = 0.3f, Inertia = 0.1f;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static void Reset() { touching.Clear(); gravity = new Vector3(0, -9.81f, 0); }

		static IEnumerable<Collider> ActiveColliders => Host.ActiveObjects(typeof(Collider)).Cast<Collider>().Where(c => c.enabled);

		/// <summary>
		/// This stub tests each collider's axis-aligned bounds box, not its real shape as Unity
		/// does, so a rotated box or a sphere can count as hit near the corners of that box.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
			ActiveColliders.Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (c.bounds.ClosestPoint(position) - position).magnitude <= radius).ToArray();

		internal static void Step(float dt) {
			var bodies = Host.ActiveObjects(typeof(Rigidbody)).Cast<Rigidbody>().ToList();
			var statics = ActiveColliders.Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
			foreach (Rigidbody b in bodies) {
				if (b.isKinematic) {
					if (b.moveTo.HasValue) b.position = b.moveTo.Value;
				} else {
					b.velocity += ((b.useGravity ? gravity : Vector3.zero) + b.force) * dt;
					b.velocity /= 1 + b.drag * dt;
					b.angularVelocity = Vector3.ClampMagnitude((b.angularVelocity + b.torque * dt) / (1 + b.angularDrag * dt), b.maxAngularVelocity);
					RestOnFloors(b, statics, dt, false);
					// FreezeAll only stops rotation here and the body still moves, whereas in
					// Unity it also locks position.
					if (b.constraints == RigidbodyConstraints.FreezeRotation || b.constraints == RigidbodyConstraints.FreezeAll) b.angularVelocity = Vector3.zero;
					b.position += b.velocity * dt;
					float w = b.angularVelocity.magnitude;
					if (w > 1e-6f) b.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, b.angularVelocity) * b.rotation;
					RestOnFloors(b, statics, dt, true);
				}
				b.force = b.torque = Vector3.zero; b.moveTo = null;
			}
			foreach (Joint j in Host.ActiveObjects(typeof(Joint)).Cast<Joint>().ToList()) j.Carry(dt);
			SendCollisions();
		}

		// A collider on (or just above) the top of a static collider stands on it. Before the move the floor
		// stops the collider's lowest point from going into it, by an impulse there that also stops the body
		// turning into the floor (Inertia: turning inertia per mass; the impulses of all contacts are settled
		// together in a few rounds), and gives ground friction; after the move a collider that sank is lifted.
		static void RestOnFloors(Rigidbody b, List<Collider> statics, float dt, bool lift) {
			var contacts = new List<(Collider c, float top)>();
			foreach (Collider c in b.Colliders.Where(c => c.enabled && !c.isTrigger).ToList())
				foreach (Collider s in statics) {
					Bounds cb = c.bounds, sb = s.bounds;
					sb.extents += Vector3.one * 0.05f;
					if (cb.Intersects(sb) && cb.center.y >= s.bounds.max.y) contacts.Add((c, s.bounds.max.y));
				}
			foreach (var (c, top) in contacts)
				if (lift && c.bounds.min.y < top) b.position += new Vector3(0, top - c.bounds.min.y, 0);
			if (lift) return;
			for (int round = 0; round < 8; round++)
				foreach (var (c, top) in contacts) {
					Bounds cb = c.bounds;
					Vector3 r = new Vector3(cb.center.x, cb.min.y, cb.center.z) - b.position, arm = Vector3.Cross(r, Vector3.up);
					float down = (b.velocity + Vector3.Cross(b.angularVelocity, r)).y + (cb.min.y - top) / dt;
					if (down >= 0) continue;
					float j = -down / (1 + arm.sqrMagnitude / Inertia);
					b.velocity += Vector3.up * j;
					b.angularVelocity += arm * (j / Inertia);
				}
			float friction = GroundFriction * -gravity.y * dt;
			foreach (var (c, top) in contacts) {
				// A tumble (a turn not about the vertical) that drags the contact point along the floor is braked too.
				Bounds cb = c.bounds;
				Vector3 r = new Vector3(cb.center.x, cb.min.y, cb.center.z) - b.position;
				Vector3 drag = Vector3.Cross(b.angularVelocity - Vector3.up * b.angularVelocity.y, r);
				drag.y = 0;
				if (drag.magnitude > 1e-4f) b.angularVelocity -= Vector3.Cross(r, drag) * (Math.Min(1, friction / drag.magnitude) / r.sqrMagnitude);
				Vector3 flat = new Vector3(b.velocity.x, 0, b.velocity.z);
				b.velocity = Vector3.MoveTowards(flat, Vector3.zero, friction) + new Vector3(0, b.velocity.y, 0);
			}
		}

		static void SendCollisions() {
			// Triggers are left out of every pair, so this stub sends no trigger messages, unlike
			// Unity's OnTrigger calls.
			var all = ActiveColliders.Where(c => !c.isTrigger).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int k = i + 1; k < all.Count; k++) {
					Collider a = all[i], b = all[k];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					// Here a pair still gets messages when both bodies are kinematic; Unity sends
					// collision messages only when the pair has a non-kinematic body.
					if ((ra == null && rb == null) || ra == rb) continue;
					Bounds ba = a.bounds; ba.extents += Vector3.one * 0.01f;
					if (ba.Intersects(b.bounds)) now.Add((a, b));
				}
			foreach (var p in now) Send(p, touching.Contains(p) ? "OnCollisionStay" : "OnCollisionEnter");
			foreach (var p in touching.Where(p => !now.Contains(p)).ToList()) if (p.Item1 && p.Item2) Send(p, "OnCollisionExit");
			touching = now;
		}

		static void Send((Collider a, Collider b) p, string message) {
			SendTo(p.a, p.b, message);
			SendTo(p.b, p.a, message);
		}

		static void SendTo(Collider self, Collider other, string message) {
			Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
			var c = new Collision {
				collider = other,
				relativeVelocity = (rs ? rs.velocity : Vector3.zero) - (ro ? ro.velocity : Vector3.zero),
				contacts = new[] { new ContactPoint { thisCollider = self, otherCollider = other } },
			};
			self.gameObject.SendMessage(message, c, SendMessageOptions.DontRequireReceiver);
			if (rs && rs.gameObject != self.gameObject) rs.gameObject.SendMessage(message, c, SendMessageOptions.DontRequireReceiver);
		}
	}
}
