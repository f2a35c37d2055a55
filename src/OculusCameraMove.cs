using UnityEngine;

/// <summary>
/// Keeps the Oculus rig on its target (the bike's eye base) after everything else has moved.
/// </summary>
public class OculusCameraMove : MonoBehaviour
{
	private Transform target;

	public void SetTarget(Transform t)
	{
		target = t;
	}

	public Transform GetTarget()
	{
		return target;
	}

	void LateUpdate()
	{
		// No target during the intro, whose path moves the rig.
		if (target == null) return;
		transform.position = target.position;
		transform.rotation = target.rotation;
	}
}
