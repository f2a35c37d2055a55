// Stands in for the standard assets' AutoCam rig: follows its target and turns to the target's heading.
using UnityEngine;

namespace UnityStandardAssets.Cameras {
	public class AutoCam : MonoBehaviour {
		[SerializeField] float moveSpeed = 3;
		[SerializeField] float turnSpeed = 1;
		Transform target;

		public Transform Target {
			get { return target; }
		}

		public void SetTarget(Transform newTransform) {
			target = newTransform;
		}

		void LateUpdate() {
			if (target == null) {
				return;
			}
			transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime * moveSpeed);
			Vector3 heading = target.forward;
			heading.y = 0;
			if (heading != Vector3.zero) {
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(heading), Time.deltaTime * turnSpeed);
			}
		}
	}
}
