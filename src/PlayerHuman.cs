/*
 * Holds the ragdoll rider on the bike through fixed and hinge joints that Init adds to the listed
 * objects, each connected to the bike's rigidbody. SetHandGrip sets the break force and torque of
 * those joints. While riding, FixedUpdate watches for launches after a nearby explosion and
 * reports the distance flown to achievements. Init must follow Player.Init, whose rigidbody it
 * connects to, and SetParam must come before EndOpening.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerHuman : MonoBehaviour {
	/// <summary>
	/// An explosion within 4 units arms a launch for 1.7 s. Rising more than 1 unit above the stage
	/// ground top within that window starts the launch.
	/// </summary>
	private const float BombJumpAllowDistance = 4f;
	private const float BombJumpAllowTime = 1.7f;
	private const float jumpAllowDistance = 1f;

	private Rigidbody rigid;

	[SerializeField]
	private GameObject[] fixJointObjects;
	private List<FixedJoint> handFixedJoints = new List<FixedJoint>();

	[SerializeField]
	private GameObject[] hingeJointObjects;
	private List<HingeJoint> handHingeJoints = new List<HingeJoint>();

	public bool reverseSpawnOnGatya;

	private HumanParam param;

	private bool isRideOnBike = true;

	private float lastBombTime;

	private enum BombType {
		NONE,
		BARREL,
		GUS_TANK,
	}

	private bool isJump = false;
	private Vector3 bombJumpStartPos;

	private BombType currentBombType;

	public void Init(Player bike) {
		initJoints (bike);
		initRigidbody ();

		isRideOnBike = true;
		initBombJumpData();
	}

	public void SetParam(HumanParam param) {
		this.param = param;
	}

	public void InitOpening() {
		// Infinite break limits keep the rider attached throughout the opening.
		SetHandGrip(float.PositiveInfinity, float.PositiveInfinity);
	}

	public void EndOpening() {
		SetHandGrip(param.handGripForce, param.handGripTorque);
	}


	virtual protected void FixedUpdate() {
		if (isRideOnBike) {
			updateBombJump();
		}
	}

	private void initJoints(Player bike) {
		Rigidbody bikeRigid = bike.GetRigidbody();

		foreach (var obj in fixJointObjects) {
			var joint = obj.AddComponent<FixedJoint>();
			joint.connectedBody = bikeRigid;
			handFixedJoints.Add(joint);
		}

		foreach (var obj in hingeJointObjects) {
			var joint = obj.AddComponent<HingeJoint>();
			joint.connectedBody = bikeRigid;
			handHingeJoints.Add(joint);
		}
	}

	/// <summary>
	/// Non-positive grip is ignored. Joints that have broken and been destroyed test false and are
	/// skipped.
	/// </summary>
	public void SetHandGrip(float gripForce, float gripTorque) {
		if (gripForce <= 0)
			return;

		foreach (var joint in handFixedJoints) {
			if (joint) {
				joint.breakForce = gripForce;
				joint.breakTorque = gripTorque;
			}
		}

		foreach (var joint in handHingeJoints) {
			if (joint) {
				joint.breakForce = gripForce;
				joint.breakTorque = gripTorque;
			}
		}
	}

	/// <summary>
	/// Multiplies every child rigidbody's mass, compounding on repeated calls.
	/// </summary>
	public void SetWeight(float weightMod) {
		var rigids = GetComponentsInChildren<Rigidbody>();
		foreach (var obj in rigids) {
			obj.mass *= weightMod;
		}
	}

	private void initRigidbody() {
		rigid = gameObject.GetComponentInChildren<Rigidbody>();
	}

	public Rigidbody GetRigidbody() {
		return rigid;
	}

	public void SetBombPosition (Vector3 pos, bool isBarrel) {
		float distance = Vector3.Distance(rigid.transform.position, pos);

		// Only explosions closer than 4 units arm a launch and set its bomb type; a farther one
		// changes neither.
		if (BombJumpAllowDistance > distance) {
			currentBombType = isBarrel ? BombType.BARREL : BombType.GUS_TANK;
			lastBombTime = Time.time;
		}
	}

	private void initBombJumpData() {
		// Set into the past so no launch is armed at start.
		lastBombTime = Time.time - BombJumpAllowTime;
		isJump = false;
		currentBombType = BombType.NONE;
	}

	/// <summary>
	/// For example, a blast at 10 s lets a rise above 1 unit start a launch until 11.7 s. The
	/// launch ends once the height drops below 1.
	/// </summary>
	private void updateBombJump() {
		float groundTopPosY = SingletonMonoBehaviour<StageMgr>.Instance.GetGroundTopPosY();
		float diffHeight = rigid.transform.position.y - groundTopPosY;

		if (!isJump) {
			if (lastBombTime + BombJumpAllowTime > Time.time && jumpAllowDistance < diffHeight) {
				isJump = true;
				onStartJump();
			}
		} else {
			if (jumpAllowDistance > diffHeight) {
				isJump = false;
				onEndJump();
			}
		}
	}

	private void onStartJump() {
		bombJumpStartPos = rigid.transform.position;
	}

	private void onEndJump() {
		// Distance is measured in 3D, so it includes any height change.
		float distance = Vector3.Distance(bombJumpStartPos, rigid.transform.position);

		// Pushes the time back, which disarms the explosion so one blast scores once.
		lastBombTime = Time.time - BombJumpAllowTime;

		Debug.Log ("bomb jumped " + distance);

		if (currentBombType == BombType.BARREL) {
			SingletonMonoBehaviour<AchieveMgr>.Instance.SetAchieveCnt(AchieveType.PUNCHED_BARREL_DISTANCE, distance);
		} else if (currentBombType == BombType.GUS_TANK) {
			SingletonMonoBehaviour<AchieveMgr>.Instance.SetAchieveCnt(AchieveType.PUNCHED_GUSTANK_DISTANCE, distance);
		}
	}

	/// <summary>
	/// Stops bomb-launch tracking and can turn the rider half a turn around y.
	/// </summary>
	public void InitGatya(Rigidbody chair) {
		isRideOnBike = false;

		if (reverseSpawnOnGatya) {
			Vector3 rot = transform.eulerAngles;
			rot.y += 180;
			transform.eulerAngles = rot;
		}
	}
}
