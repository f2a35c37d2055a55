/*
 * Base for pooled objects: Init is the per-spawn reset hook, and ResetRigidbody stops motion kept
 * from an earlier use.
 */
using UnityEngine;

public class PooledClassBase : MonoBehaviour {

	public virtual void Init() {
	}

	protected virtual void Awake () {
	}

	protected virtual void Start() {
 	}

	protected virtual void Update () {
	
	}

	protected void ResetRigidbody(Rigidbody r) {
		r.velocity = Vector3.zero;
		r.angularVelocity = Vector3.zero;
	}
}
