/*
 * Destroys its skid trail object once the trail has had its full lifetime to fade after
 * StartDestruct.
 */
using UnityEngine;

public class PlayerSkid : MonoBehaviour {
	[SerializeField]
	private TrailRenderer trail;

	/// <summary>
	/// -1 means no destruction has been scheduled.
	/// </summary>
	private float willDestroyTime = -1;

	public void StartDestruct() {
		willDestroyTime = Time.time + trail.time;
	}

	private void Update() {
		if (willDestroyTime == -1) {
			return;
		}

		if (Time.time >= willDestroyTime) {
			Destroy(gameObject);
		}
	}
}
