/*
 * Drives a physics bike that carries a separate ragdoll rider. Init wires up the rider body and
 * rest data with the rigidbody kinematic, and InitInGame releases it. FixedUpdate then applies
 * forward force, lean steering and stabilizing torque while the rear wheel touches ground. Drift,
 * boost and jump each keep their own timers and flags that feed back into that loop, and the time
 * a drift ends shapes later slip damping and stabilizing. Singleton managers supply game state,
 * input and stage height, and receive speed, achievements and the end-of-run signal, which fires
 * once when bike and rider stop moving.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	/// <summary>
	/// Minimum local forward speed for canStartDrift to allow a drift.
	/// </summary>
	private const float DriftStartableSpeed = 4f;
	/// <summary>
	/// Smoke emission rises by the add rate per second while drifting and falls by the sub rate
	/// otherwise, capped at the max: from zero it reaches 80 after 1.6 s, and from 80 it fades out
	/// in 1 s.
	/// </summary>
	private const float DriftSmokeEmissionRateMax = 80f;
	private const float DriftSmokeEmissionRateAdd = 50f;
	private const float DriftSmokeEmissionRateSub = 80f;
	/// <summary>
	/// Local x offset each pedal is moved outward to while drifting, negative on the left.
	/// </summary>
	private const float DriftingPedalPosX = 0.3f;
	/// <summary>
	/// Seconds after a drift ends over which the sideways slip divisor ramps from 1 to 2.
	/// </summary>
	private const float DriftEndSlipLerpTime = 2.2f;
	/// <summary>
	/// Seconds after a drift ends during which the stabilize ratio ramps up from 0.5.
	/// </summary>
	private const float DriftEndStabilizeTime = 1f;

	/// <summary>
	/// Boost acceleration is applied once along the boost direction 0.1 s after a pad hit, and
	/// rider grip is multiplied by 8 for 4 s.
	/// </summary>
	private const float boostPower = 1500f;
	private const float boostHandGripMod = 8f;
	private const float boostHandGripDuration = 4f;
	private const float boostStartDelay = 0.1f;

	/// <summary>
	/// The run ends after 3 s in which the rider and the bike do not both move at least 0.02 units
	/// in one physics tick.
	/// </summary>
	private const float gameEndConfirmTime = 3f;
	private const float gameEndConfirmMag = 0.02f;

	/// <summary>
	/// Greatest bike-to-rider distance at which steering, stabilizing and drift start still work.
	/// </summary>
	private const float BikeControllableMag = 3f;

	private const float HitSoundInterval = 0.4f;

	/// <summary>
	/// Extra radius added to the rear wheel collider for the ground overlap test.
	/// </summary>
	private const float groundCheckMargin = 0.1f;

	/// <summary>
	/// A jump needs the bike at least 0.5 above the stage ground top, and it scores only if it
	/// covers at least 1 unit horizontally.
	/// </summary>
	private const float jumpAllowPosY = 0.5f;
	private const float jumpAllowDistance = 1f;


	private PlayerParam playerParam = new PlayerParam();

	// humanParam
	private HumanParam humanParam = new HumanParam();

	private Rigidbody rigid;
	private GameObject humanBody;
	private PlayerHuman playerHuman;

	/// <summary>
	/// Base side torque for left or right input, before the tilt term is added.
	/// </summary>
	private float sidePowerBase = 140f;

	private LayerMask WheelLayerMask;

	[SerializeField]
	private SphereCollider RearWheel;

	[SerializeField]
	protected GameObject frondWheelModel;
	[SerializeField]
	protected GameObject rearWheelModel;

	[SerializeField]
	protected bool IsWheelSpinReverse;

	[SerializeField]
	private PlayerSpark leftPedal;
	[SerializeField]
	private PlayerSpark rightPedal;
	private Vector3 leftPedalStartPos;
	private Vector3 rightPedalStartPos;

	private bool isDrifting;
	private float driftEndTime;

	[SerializeField]
	private PlayerSkidSpawner skidSpawner;

	[SerializeField]
	private ParticleSystem rearWheelSlipSmoke;

	/// <summary>
	/// Velocities captured at the start of each physics tick, restored by SetDriftImpact.
	/// </summary>
	private Vector3 lastFrameVelocity;
	private Vector3 lastFrameTorque;

	[SerializeField]
	private Transform NormalCameraPos;
	[SerializeField]
	private Transform OculusCameraPos;

	[SerializeField]
	private GameObject OculusEyeBase;

	[SerializeField]
	private AudioSource bikeAudio;
	[SerializeField]
	private AudioClip bikeIdleClip;
	[SerializeField]
	private AudioClip bikeDriveClip;

	/// <summary>
	/// Collider tags that never make the spark pedals spark.
	/// </summary>
	private string[] SparkIgnoreTag = { "PlayerBody" };

	private bool gameIsEnd;
	private bool isGatyaMode;

	/// <summary>
	/// Scales the roll torque in getStabilizeTorque, and is reset each steering tick by
	/// updateStabilizeRatio.
	/// </summary>
	private float currentStabilizeRatio;

	private float nextBoostEndTime;
	private float boostStartTime;
	private Vector3 boostDirection;
	private bool isBoosting;
	private bool isBoostStarted;
	[SerializeField]
	private ParticleSystem[] boostEffects;

	/// <summary>
	/// Last pad or ramp that triggered a boost, cleared when the boost ends so the same source can
	/// fire again.
	/// </summary>
	private GameObject lastBoostSourceObj;
	private bool lastBoostSourceIsJump;

	/// <summary>
	/// Positions from the previous physics tick, used for idle detection, speed display and engine
	/// pitch.
	/// </summary>
	private float lastMovedTime;
	private Vector3 humanBodyLastPos;
	private Vector3 bikeLastPos;

	/// <summary>
	/// Per-tick cache so that several ground checks in one FixedUpdate share a single overlap
	/// query.
	/// </summary>
	private float lastIsGroundCheckTime = 0f;
	private bool lastIsGroundCheckResult;

	private float nextAllowedHitSoundTime;

	private bool isCurrentJump = false;
	private Vector3 jumpStartPos;

	/// <summary>
	/// Must run before InitInGame and SetPlayerParams, which use the rigidbody it fetches.
	/// playerHuman is not set here, so SetPlayerHuman must also be called before InitOpening or
	/// SetPlayerParams.
	/// </summary>
	virtual public void Init(GameObject human) {
		// Ground checks only look at the Default layer.
		WheelLayerMask = (1 << LayerMask.NameToLayer("Default"));

		rigid = GetComponent<Rigidbody>();
		rigid.isKinematic = true;

		// turn off smoke
		if (rearWheelSlipSmoke) {
			rearWheelSlipSmoke.emissionRate = 0;
		}

		SetHumanBody (human);

		initParamData();
		initDriftData();
		setBikeIdleSound();
		initJumpData();
		isGatyaMode = false;
	}

	/// <summary>
	/// Gatya mode makes FixedUpdate return at once, so no physics, input or sound handling runs for
	/// this bike.
	/// </summary>
	public void InitGatya() {
		isGatyaMode = true;
		// turn off smoke
		if (rearWheelSlipSmoke) {
			rearWheelSlipSmoke.emissionRate = 0;
		}
	}

	public void InitOpening() {
		playerHuman.InitOpening ();
		setBikeDriveSound ();
	}

	public void EndOpening() {
		playerHuman.EndOpening ();
	}

	/// <summary>
	/// Enables physics and resets the idle timer and stored positions, so checkEnd measures from
	/// this moment.
	/// </summary>
	virtual public void InitInGame() {
		rigid.isKinematic = false;

		gameIsEnd = false;

		initCheckEnd ();
	}

	virtual public void OnEndInGame() {
		// Ending the drift here restores the pedals and detaches the skid trail.
		if (isDrifting)
			onEndDrift ();
		
		stopBikeSound ();
	}

	virtual public void OnPause() {
		stopBikeSound ();
	}

	virtual public void OnEndPause() {
		setBikeDriveSound ();
	}

	public void SetHumanBody(GameObject human) {
		// Uses the first Rigidbody found in the rider hierarchy as the body whose position is
		// tracked.
		humanBody = human.GetComponentInChildren<Rigidbody>().gameObject;
	}

	public void SetPlayerHuman (PlayerHuman _playerHuman) {
		playerHuman = _playerHuman;
	}

	virtual protected void Update() {
	
	}

	virtual protected void FixedUpdate() {
		if (isGatyaMode) {
			return;
		}

		// Captured before any force is applied this tick, so SetDriftImpact can roll back to it.
		lastFrameVelocity = rigid.velocity;
		lastFrameTorque = rigid.angularVelocity;

		// Wheel spin, smoke and boosting run in every game state; everything after the state check
		// runs only InGame.
		updateTireModel();

		updateBooster ();

		if (SingletonMonoBehaviour<GameMgr>.Instance.state != GameState.InGame) {
			return;
		}

		// ゲーム中は自動で鳴る音を変更をする
		updateBikeDriveSound ();

		// Speed display and engine pitch read the previous tick's positions, so both must run
		// before checkEnd overwrites them.
		updatePlayerSpeed();

		checkEnd();

		if (isGrounded()) {
			Vector3 forwardPower = new Vector3();
			Vector3 rightLeftPower = new Vector3();
			
			bool driftKey = SingletonMonoBehaviour<InputMgr>.Instance.GetKey (InputKey.Drift);
			bool leftKey = SingletonMonoBehaviour<InputMgr>.Instance.GetKey (InputKey.Left);
			bool rightKey = SingletonMonoBehaviour<InputMgr>.Instance.GetKey (InputKey.Right);

			// 進行方向への移動処理
			forwardPower.z = calcForwardPower();

			// 左右移動の処理
			if (IsBikeControllable()) {
				float tilt = getTilt();
				if (leftKey) {
					// Left keeps only a non-negative tilt and right only a non-positive one, so
					// the other sign clamps to 0. With sidePower 5, left at tilt 10 gives z = 140
					// + 50 = 190. If both keys are held, the right branch wins: tilt 20 clamps to
					// 0, so z is -140.
					tilt = Mathf.Clamp(tilt, 0, tilt);
					rightLeftPower.z = sidePowerBase + humanParam.sidePower * tilt;
				}
				if (rightKey) {
					tilt = Mathf.Clamp(tilt, tilt, 0);
					rightLeftPower.z = -sidePowerBase + humanParam.sidePower * tilt;
				}
			} else {
				// The rider is too far from the bike, so any drift is ended.
				if (isDrifting) {
					onEndDrift ();
				}
			}

			// バイクを安定させる
			rightLeftPower = getTiltTorque(rightLeftPower);
			rightLeftPower = getStabilizeTorque(rightLeftPower, leftKey, rightKey);

			rigid.AddRelativeForce(forwardPower, ForceMode.Acceleration);
			rigid.AddRelativeTorque(rightLeftPower, ForceMode.Acceleration);

			// A drift begins only when none is active and forward speed is at least 4; releasing
			// the key ends it.
			if (driftKey) { // ドリフト周り
				if (!isDrifting) {
					if (canStartDrift()) {
						onStartDrift();
					}
				}
			} else {
				if (isDrifting) {
					onEndDrift();
				}
			}

			// ドリフト時と通常時で横に滑る量を変更する
			if (!isDrifting) {
				Vector3 relativeVelocity = rigid.velocity;
				Vector3 vec = transform.InverseTransformVector(relativeVelocity);
				vec.x /= calcSideSlipMod();
				relativeVelocity = transform.TransformVector(vec);
				rigid.velocity = relativeVelocity;
			} else {
				Vector3 torque = new Vector3(-40f, 0f ,0f);
				rigid.AddRelativeTorque(torque, ForceMode.Acceleration);
			}
		} else {
			// Leaving the ground ends a drift.
			if (isDrifting) {
				onEndDrift();
			}
		}

		// Runs on airborne ticks too, which is how landings are detected.
		updateJump ();
	}

	/// <summary>
	/// Gives full forwardPower up to maxSpeed and then falls off in inverse proportion. With
	/// maxSpeed 10, a speed of 20 gives half power. Zero or reverse speed clamps the divisor to 1,
	/// and the divisor is capped at 100.
	/// </summary>
	private float calcForwardPower() {
		float v = getRelativeVelocity().z;
		float basePow = playerParam.forwardPower;
		float maxSpd = playerParam.maxSpeed;

		float oneSpdPow = 1f/maxSpd;
		float resultPow = basePow / Mathf.Clamp(v * oneSpdPow, 1f, 100f);

		return resultPow;
	}

	/// <summary>
	/// Yaw torque is proportional to lean only while the lean is within 60 degrees either way; past
	/// that, y keeps its incoming value.
	/// </summary>
	private Vector3 getTiltTorque(Vector3 currentTorque) {
		float tilt = getTilt();
		if (tilt <= 60 && tilt >= -60) {
			currentTorque.y = tilt * playerParam.tiltTorque;
		}
		return currentTorque;
	}

	/// <summary>
	/// Converts euler z in [0,360) to a negated signed angle: 30 gives -30 and 330 gives 30, while
	/// exactly 0 or 180 give 0.
	/// </summary>
	private float getTilt () {
		float tilt = transform.eulerAngles.z;
		
		float result = 0;
		
		if (tilt > 0 && tilt < 180) {
			result = -tilt;
		} else if (tilt < 360 && tilt > 180) {
			result = -(tilt - 360);
		}
		
		return result;
	}

	// 横に滑る影響の値を計算する
	private float calcSideSlipMod() {
		float time = (Time.time - driftEndTime)/DriftEndSlipLerpTime;
		float result = Mathf.Lerp(1, 2, time);

		result = Mathf.Clamp(result, 1, 2);

		return result;
	}

	/// <summary>
	/// Adds roll torque of tilt * stabilizerTorque * ratio. Because getTilt is negated, a positive
	/// stabilizerTorque pushes against the lean. Nothing is added while the rider is off the bike.
	/// </summary>
	private Vector3 getStabilizeTorque(Vector3 currentTorque, bool leftKey, bool rightKey) {
		if (!IsBikeControllable())
			return currentTorque;

		float tilt = getTilt();
		updateStabilizeRatio (leftKey || rightKey);

		currentTorque.z += tilt * humanParam.stabilizerTorque * currentStabilizeRatio;

		return currentTorque;
	}

	/// <summary>
	/// The ratio is 0.3 while drifting without steering. Otherwise, within 1 s of a drift end it
	/// ramps from 0.5 to 1.5, so 0.5 s after the end gives 1.0. At all other times it is 0.5.
	/// </summary>
	private void updateStabilizeRatio(bool leftOrRightKey) {
		if (!leftOrRightKey && isDrifting) {
			currentStabilizeRatio = 0.3f;
		} else if (Time.time <= driftEndTime + DriftEndStabilizeTime) {
			float time = (Time.time - driftEndTime)/DriftEndStabilizeTime;
			currentStabilizeRatio = 0.5f + 1 * time;
		} else {
			currentStabilizeRatio = 0.5f;
		}
	}

	/// <summary>
	/// Records the pedals' rest positions so onEndDrift can restore them.
	/// </summary>
	private void initDriftData () {
		isDrifting = false;
		leftPedalStartPos = leftPedal.transform.localPosition;
		rightPedalStartPos = rightPedal.transform.localPosition;
		driftEndTime = 0;
	}

	private bool canStartDrift() {
		if (DriftStartableSpeed <= getRelativeVelocity().z) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Spreads the pedals outward, starts a skid trail and counts one drift achievement.
	/// </summary>
	private void onStartDrift() {
		if (isDrifting)	
			return;
		if (!IsBikeControllable())
			return;

		isDrifting = true;

		Vector3 lPos = leftPedal.transform.localPosition;
		lPos.x = -DriftingPedalPosX;

		leftPedal.transform.localPosition = lPos;

		Vector3 rPos = rightPedal.transform.localPosition;
		rPos.x = DriftingPedalPosX;

		rightPedal.transform.localPosition = rPos;

		skidSpawner.StartSkid();


		SingletonMonoBehaviour<AchieveMgr>.Instance.SetAchieveCnt(AchieveType.DRIFT_CNT, 1);
	}

	/// <summary>
	/// Recording driftEndTime starts the slip-damping and stabilize ramps. The isDrifting guard
	/// keeps EndSkid from running without an active skid.
	/// </summary>
	private void onEndDrift() {
		if (!isDrifting)
			return;

		isDrifting = false;

		leftPedal.transform.localPosition = leftPedalStartPos;

		rightPedal.transform.localPosition = rightPedalStartPos;

		driftEndTime = Time.time;

		skidSpawner.EndSkid();
	}

	/// <summary>
	/// Velocity in the bike's local axes, so z is forward speed.
	/// </summary>
	protected Vector3 getRelativeVelocity() {
		Vector3 velocity = rigid.velocity;
		Vector3 relativeVelocity = transform.InverseTransformVector(velocity);
		return relativeVelocity;
	}

	public bool IsDrifting() {
		return isDrifting;
	}

	/// <summary>
	/// Restores the velocities captured at the start of the latest FixedUpdate, discarding any
	/// change made since.
	/// </summary>
	public void SetDriftImpact() {
		rigid.velocity = lastFrameVelocity;
		rigid.angularVelocity = lastFrameTorque;
	}

	public void SetBooster(Vector3 direction, GameObject boostSourceObj, bool jumpBoost = false) {
		// Repeat calls from the current source are ignored until updateBooster clears it.
		if (lastBoostSourceObj == boostSourceObj)
			return;// ずっと同じ板に乗って自動で加速するバグの回避
		// 前向きのジャンプ板の上に乗ったときは反応しない
		if (jumpBoost) {
			// Reads the previous boost's end time and jump flag, so it must run before those
			// fields are overwritten below. A ramp hit while an earlier jump boost is still within
			// its 4 s window counts as a double jump.
			checkDoubleJump ();
			// checks only back jump
			checkBackJump (boostSourceObj, false);
		}

		// ジャンプ台の上に乗ったとき前方向の板の上に乗っていたら反応しない
		// これを取り除くと進行方向への加速板の上に乗ったときも反応しなくなる
		if (!jumpBoost && checkBackJump (boostSourceObj, true))
			return;
		

		lastBoostSourceObj = boostSourceObj;
		lastBoostSourceIsJump = jumpBoost;

		// Raises the rider joints' break limits eightfold until updateBooster restores them after
		// 4 s.
		playerHuman.SetHandGrip(humanParam.handGripForce * boostHandGripMod, humanParam.handGripTorque * boostHandGripMod);
		boostDirection = direction;
		nextBoostEndTime = Time.time + boostHandGripDuration;
		boostStartTime = Time.time + boostStartDelay;

		isBoostStarted = false;
		isBoosting = true;

		foreach (var effect in boostEffects) {
			effect.Play();
		}
	}

	/// <summary>
	/// The force is applied once, on the first tick at or after the 0.1 s delay. At the end time,
	/// grip returns to normal and the source is cleared.
	/// </summary>
	private void updateBooster() {
		if (isBoosting) {
			if (!isBoostStarted && Time.time >= boostStartTime) {
				isBoostStarted = true;
				rigid.AddForce(boostDirection * boostPower, ForceMode.Acceleration);
			}
			if (Time.time >= nextBoostEndTime) {
				playerHuman.SetHandGrip(humanParam.handGripForce, humanParam.handGripTorque);
				isBoosting = false;
				lastBoostSourceObj = null;
			}
		}
	}

	private void checkDoubleJump () {
		if (Time.time <= nextBoostEndTime && lastBoostSourceIsJump) {
			SingletonMonoBehaviour<AchieveMgr>.Instance.SetAchieveCnt(AchieveType.JUMP_DOUBLE, 1);
		}
	}

	// check direction of boostSourceObj and this bike's forward vectir
	private bool checkBackJump (GameObject boostSourceObj, bool checkOnly = false) {
		// Adds the two forward unit vectors. Bike (0,0,1) and source (0,0,-1) sum to zero and
		// count as a back jump, while source (0,0,1) gives a component of 2 and does not.
		Vector3 frd1 = transform.GetComponent<Rigidbody> ().transform.forward;
		Vector3 frd2 = boostSourceObj.transform.forward;
		Vector3 sum = frd1 + frd2; // will be zero when vectors opposite
		// need to find max component, because vectors are not exactly opposite, 
		// but still could be (0.98, 1,03, -0.23)
		float maxComp = Mathf.Max (new float[] {Mathf.Abs(sum.x), Mathf.Abs(sum.y), Mathf.Abs(sum.z)});
		// With checkOnly false, a back jump also counts one achievement.
		if (maxComp <= 1f && !checkOnly)
			SingletonMonoBehaviour<AchieveMgr>.Instance.SetAchieveCnt(AchieveType.JUMP_BACK, 1);
		return maxComp <= 1f;
	}

	/// <summary>
	/// Spins each wheel model by twice the forward speed, in degrees per tick, with the sign
	/// flipped when IsWheelSpinReverse is set.
	/// </summary>
	virtual protected void updateTireModel() {
		Vector3 relVelocity = getRelativeVelocity();
		if (frondWheelModel) {
			frondWheelModel.transform.Rotate(Vector3.right, -relVelocity.z * 2f * (IsWheelSpinReverse ? -1 : 1));
		}
		if (rearWheelModel) {
			rearWheelModel.transform.Rotate(Vector3.right, -relVelocity.z * 2f * (IsWheelSpinReverse ? -1 : 1));
		}

		updateDriftRearWheelSmoke();
	}

	protected void updateDriftRearWheelSmoke() {
		if (rearWheelSlipSmoke) {
			float emissionRate = rearWheelSlipSmoke.emissionRate;

			emissionRate += isDrifting ? Time.deltaTime * DriftSmokeEmissionRateAdd : - Time.deltaTime * DriftSmokeEmissionRateSub;

			rearWheelSlipSmoke.emissionRate = Mathf.Clamp(emissionRate, 0, DriftSmokeEmissionRateMax);
		}
	}

	private void initCheckEnd() {
		humanBodyLastPos = humanBody.transform.position;
		bikeLastPos = transform.position;
		lastMovedTime = Time.time;
	}

	/// <summary>
	/// Latches after the first end, so endInGame fires once per run, and stored positions stop
	/// updating after that.
	/// </summary>
	private void checkEnd() {
		if (gameIsEnd)
			return;

		Vector3 humanMove = humanBodyLastPos - humanBody.transform.position;
		Vector3 bikeMove = bikeLastPos - transform.position;

		humanBodyLastPos = humanBody.transform.position;
		bikeLastPos = transform.position;

		if (humanMove.magnitude >= gameEndConfirmMag && bikeMove.magnitude >= gameEndConfirmMag) {
			lastMovedTime = Time.time;
		}

		if (gameEndConfirmTime <= (Time.time - lastMovedTime)) {
			endInGame();
			gameIsEnd = true;
		}
	}

	private void endInGame() {
		SingletonMonoBehaviour<GameMgr>.Instance.OnInitResult();
	}

	/// <summary>
	/// A rider body more than 3 units from the bike origin means the rider has come off.
	/// </summary>
	public bool IsBikeControllable() {
		Vector3 distanceVec = transform.position - humanBody.transform.position;
		return BikeControllableMag >= distanceVec.magnitude;
	}

	/// <summary>
	/// Overlap sphere at the rear wheel, with radius plus 0.1, against the Default layer; any hit
	/// counts as grounded.
	/// </summary>
	private bool isGrounded() {
		if (lastIsGroundCheckTime != Time.time) {
			var hits = Physics.OverlapSphere(RearWheel.transform.position, RearWheel.radius + groundCheckMargin, WheelLayerMask);
			lastIsGroundCheckResult = hits.Length > 0;
			lastIsGroundCheckTime = Time.time;
		}
		return lastIsGroundCheckResult;
	}

	// **************************
	// 速度表示に関わる記述
	// **************************
	private void updatePlayerSpeed () {
		float speed = GetPlayerSpeed();
		SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<GamePanel>().SetSpeed(speed);
	}	


	/// <summary>
	/// Rider body distance since the stored position, divided by deltaTime. It is only a per-tick
	/// speed while called before checkEnd updates that position.
	/// </summary>
	public float GetPlayerSpeed() {
		Vector3 movement = humanBodyLastPos - humanBody.transform.position;
		float displacement = Vector3.Distance(Vector3.zero, movement);
		float speed = displacement / Time.deltaTime;
		return speed;
	}

	//カメラの位置
	public Transform GetCameraPosition(PlayerCameraType cameraType) {
		Transform cameraPosition = null;

		switch (cameraType) {
			case PlayerCameraType.Normal:
				cameraPosition = NormalCameraPos;
				break;
			case PlayerCameraType.Oculus:
				cameraPosition = OculusCameraPos;
				break;
			default:
				Debug.LogError("Unknown CameraType");
				break;
		}

		return cameraPosition;
	}

	public Transform GetBodyTransform() {
		return humanBody.transform;
	}

	public GameObject GetOculusEyeBase() {
		return OculusEyeBase;
	}

	public Rigidbody GetRigidbody() {
		return rigid;
	}

	// paramデータの初期設定
	private void initParamData() {

	}

	/// <summary>
	/// Needs playerHuman and rigid set first. Each call multiplies the masses again, so repeated
	/// calls compound.
	/// </summary>
	public void SetPlayerParams(PlayerParam _param, HumanParam _humanParam) {
		playerParam = _param;
		humanParam = _humanParam;

		playerHuman.SetParam(_humanParam);
		playerHuman.SetWeight(humanParam.playerWeight);

		initWeight();
	}

	private void initWeight() {
		float bikeWeight = playerParam.bikeWeight;
		rigid.mass *= bikeWeight;
	}

	private void OnCollisionEnter(Collision collision) {
		// A contact on a SparkObject collider starts that collider's PlayerSpark unless the other
		// collider is tagged PlayerBody. An Untagged other collider plays the hard-hit sound.
		foreach (ContactPoint contact in collision.contacts) {
			if (contact.thisCollider.tag == "SparkObject"
				&& !checkIgnoreTag(contact.otherCollider.tag)) {
				contact.thisCollider.GetComponent<PlayerSpark>().StartSpark(collision.relativeVelocity);
			}

			// 岩、障害物に当たった時の音の処理
			if (contact.otherCollider.tag == "Untagged") {
				SetHitHardSound();
			}
		}
	}

	void OnCollisionStay(Collision collision)
	{
		// Keeps sparks alive; PlayerSpark stops itself 0.1 s after the last fast-enough refresh.
		foreach (ContactPoint contact in collision.contacts) {
			if (contact.thisCollider.tag == "SparkObject"
				&& !checkIgnoreTag(contact.otherCollider.tag)) {
				contact.thisCollider.GetComponent<PlayerSpark>().UpdateSpark(collision.relativeVelocity);
			}
		}
	}

	void OnCollisionExit(Collision collision)
	{
		foreach (ContactPoint contact in collision.contacts) {
			if (contact.thisCollider.tag == "SparkObject"
				&& !checkIgnoreTag(contact.otherCollider.tag)) {
				contact.thisCollider.GetComponent<PlayerSpark>().StopSpark();
			}
		}
	}

	private bool checkIgnoreTag(string targetTag) {
		for (int i = 0; i < SparkIgnoreTag.Length; i++) {
			if (targetTag == SparkIgnoreTag[i])
				return true;
		}
		return false;
	}

	private void SetHitHardSound() {
		// Plays at most once per 0.4 s.
		if (Time.time > nextAllowedHitSoundTime) {
			nextAllowedHitSoundTime = Time.time + HitSoundInterval;
			SingletonMonoBehaviour<SoundEffect3DMgr>.Instance.SetSound(Sound3DType.HardHit, transform.position);
		}
	}

	// **********************************
	// バイク音に関わる記述
	// **********************************
	private void setBikeIdleSound() {
		// Idle clip at normal pitch; the drive clip's pitch is set every InGame tick by
		// updateBikeDriveSound.
		bikeAudio.clip = bikeIdleClip;
		bikeAudio.Play();
		bikeAudio.pitch = 1;
	}

	private void setBikeDriveSound() {
		bikeAudio.clip = bikeDriveClip;
		bikeAudio.Play();
	}

	private void updateBikeDriveSound() {
		// Pitch is 0.3 plus the distance moved last tick, plus 0.2 while drifting: moving 0.1
		// units gives 0.4, or 0.6 while drifting.
		Vector3 movement = bikeLastPos - transform.position;
		float displacement = movement.magnitude;
		bikeAudio.pitch = 0.3f + displacement 
			+ (isDrifting?0.2f:0);
	}	

	private void stopBikeSound() {
		bikeAudio.Stop();
	}


	// **********************************
	// ジャンプに関わる処理
	// **********************************

	private void initJumpData() {
		isCurrentJump = false;
		jumpStartPos = Vector3.zero;
	}

	private void updateJump() {
		// A jump starts when the bike is not grounded and is at least 0.5 above the stage ground
		// top, and it ends on the first tick where either condition fails.
		float groundTopPosY = SingletonMonoBehaviour<StageMgr>.Instance.GetGroundTopPosY();

		bool isGround = isGrounded();
		float diffHeight = GetComponent<Rigidbody> ().transform.position.y - groundTopPosY;
		bool distanceCheck = diffHeight >= jumpAllowPosY;

		if (!isGround && distanceCheck) {
			// ジャンプ開始
			if (!isCurrentJump) {
				isCurrentJump = true;
				onStartJump();
			}
		} else {
			// ジャンプ終了
			if (isCurrentJump) {
				isCurrentJump = false;
				onEndJump();
			}
		}
	}

	private void onStartJump() {
		jumpStartPos = GetComponent<Rigidbody>().transform.position;
	}

	private void onEndJump() {
		Vector3 jumpEndPos = GetComponent<Rigidbody>().transform.position;
		// Measures only horizontal distance: a start at (0,3,0) and an end at (3,0,4) give 5,
		// which counts a jump and passes 5 to the distance achievement.
		float jumpDistance = Vector3.Distance(new Vector3(jumpEndPos.x, 0, jumpEndPos.z), new Vector3(jumpStartPos.x, 0, jumpStartPos.z));

		Debug.Log ("jump distance " + jumpDistance);

		if (jumpAllowDistance <= jumpDistance) {
			SingletonMonoBehaviour<AchieveMgr>.Instance.SetAchieveCnt(AchieveType.JUMP_DISTANCE, jumpDistance);
			SingletonMonoBehaviour<AchieveMgr>.Instance.SetAchieveCnt(AchieveType.JUMP_CNT, 1);
		}
	}
}
