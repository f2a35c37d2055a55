/*
 * Manages the chosen bike and driver through a race. It spawns both at the start of a timed intro
 * that moves the player and camera along preset paths, then hands control over when the intro
 * ends. It also tracks which slots are unlocked in SaveMgr, including purchases and random draws,
 * and holds a give-up flag. Bike and driver indices are kept separately and are used to pick
 * prefabs, thumbnails and parameters from parallel arrays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PlayerMgr : ManagerBase<PlayerMgr> {
	public const int QueryChanDroneIndex = 10;
	public const int QueryChanDriverIndex = 10;
	public const int QueryChanDroneUnLockAchieveNum = 15;

	/// <summary>
	/// Length of the intro in seconds.
	/// </summary>
	const float OpeningDurationTime = 4.0f;
	[SerializeField]
	private GameObject[] BikePrefabs;
	[SerializeField]
	private GameObject[] HumanPrefabs;
	/// <summary>
	/// The thumbnail arrays are indexed by the same slot numbers as the prefab arrays.
	/// </summary>
	[SerializeField]
	private Sprite[] BikeThumbs;
	[SerializeField]
	private Sprite[] BikeLockedThumbs;
	[SerializeField]
	private Sprite[] HumanThumbs;
	[SerializeField]
	private Sprite[] HumanLockedThumbs;
	[SerializeField]
	private Transform PlayerSpawnPos;

	/// <summary>
	/// Both indices start at slot 1 until InitTitle loads the last used ones.
	/// </summary>
	private int spawnBikePrefabIndex = 1;
	private int spawnHumanPrefabIndex = 1;

	private GameObject bikeParent;
	private GameObject humanParent;

	private Player currentPlayer;
	private PlayerHuman currentPlayerHuman;

	[SerializeField]
	private Opening openingPrefab; 
	private Opening currentOpening;

	private Vector3[] openingPlayerPath;
	private Vector3[] openingCameraPath;
	private float openingStartTime;
	private bool isOpeningPlaying;
	private bool isOpeningEnd;
	private bool isCurrentGiveUp;
	private Vector3 giveupPos;
	private Quaternion giveupRot;

	protected override void InitTitle()
	{
		base.InitTitle();

		//ダヤモドアンロック
		SingletonMonoBehaviour<SaveMgr>.Instance.SaveDriverUnlock(0,true);
		SingletonMonoBehaviour<SaveMgr>.Instance.SavePlayerUnlock(0,true);

		//保存したバイク、ドライバーを取得
		SetPlayerIndex(SingletonMonoBehaviour<SaveMgr>.Instance.LoadLastUsedPlayer());
		SetHumanIndex(SingletonMonoBehaviour<SaveMgr>.Instance.LoadLastUsedHuman());
	}

	protected override void EndTitle()
	{
		base.EndTitle();

		//バイク、ドライバーを保存
		SingletonMonoBehaviour<SaveMgr>.Instance.SaveLastUsedPlayer(GetPlayerIndex());
		SingletonMonoBehaviour<SaveMgr>.Instance.SaveLastUsedHuman(GetHumanIndex());
	}

	protected override void InitInGame()
	{
		base.InitInGame();
		// initOpening must come first: spawnPlayer reads `openingPlayerPath` for the start
		// position.
		initOpening();
		spawnPlayer();
		SingletonMonoBehaviour<CameraMgr>.Instance.spawnCamera();
		initGiveUP();
	}

	protected override void EndInGame()
	{
		base.EndInGame();
		// The player is not destroyed here; that happens in EndResult or InitRetry.
		currentPlayer.OnEndInGame();
		initGiveUP();
		// A retry during the intro ends the intro here, with its prefab.
		isOpeningPlaying = false;
		if (currentOpening) Destroy(currentOpening.gameObject);
	}

	private void onCompleteOpening()
	{
		// Runs once, when the intro finishes; the player leaves intro mode and starts normal play,
		// and the camera is told next.
		currentPlayer.EndOpening();
		currentPlayer.InitInGame();
		SingletonMonoBehaviour<CameraMgr>.Instance.OnEndOpening();
	}

	protected override void EndResult()
	{
		base.EndResult();
		deletePlayer();
	}


	protected override void InitRetry()
	{
		base.InitRetry();
		deletePlayer();
	}


	public void OnPause() {
		currentPlayer.OnPause();
	}

	public void OnEndPause() {
		currentPlayer.OnEndPause();
	}

	private void FixedUpdate()
	{
		// The intro is driven from the physics step, so it moves the rigidbody in step with
		// physics.
		if (isOpeningPlaying)
		{
			openingUpdate();
		}
		if (isCurrentGiveUp)
		{
			updateGiveup();
		}
	}

	public void SetPlayerIndex(int playerIndex)
	{
		spawnBikePrefabIndex = playerIndex;
	}

	public void SetHumanIndex(int humanIndex)
	{
		spawnHumanPrefabIndex = humanIndex;
	}

	public int GetPlayerIndex()
	{
		return spawnBikePrefabIndex;
	}

	public int GetHumanIndex()
	{
		return spawnHumanPrefabIndex;
	}


	public bool GetPlayerUnlock(int index)
	{
		// Slot 0 is always unlocked, whatever the save holds.
		if (index == 0)
			return true;
		return SingletonMonoBehaviour<SaveMgr>.Instance.LoadPlayerUnlock(index);
	}

	public void SetPlayerUnlock(int index)
	{
		// Saves, flushes at once, then tells the driver sub panel of the title panel so its
		// display updates.
		SingletonMonoBehaviour<SaveMgr>.Instance.SavePlayerUnlock(index, true);
		SingletonMonoBehaviour<SaveMgr>.Instance.FlushSave();
		DriverSubPanel subPanel = (DriverSubPanel)SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<TitlePanel>().GetSubPanel(TitlePanel.SubPanelEmum.Driver);
		subPanel.OnUnLockBike(index);
	}

	public bool GetDriverUnlock(int index)
	{
		if (index == 0)
			return true;
		return SingletonMonoBehaviour<SaveMgr>.Instance.LoadDriverUnlock(index);
	}

	public void SetDriverUnlock(int index)
	{
		SingletonMonoBehaviour<SaveMgr>.Instance.SaveDriverUnlock(index, true);
		SingletonMonoBehaviour<SaveMgr>.Instance.FlushSave();

		DriverSubPanel subPanel = (DriverSubPanel)SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<TitlePanel>().GetSubPanel(TitlePanel.SubPanelEmum.Driver);
		subPanel.OnUnLockDriver(index);
	}


	public bool GetQueryDriverUnlock()
	{
		return SingletonMonoBehaviour<SaveMgr>.Instance.LoadDriverUnlock(QueryChanDriverIndex);
	}


	public void SetQueryDriverUnLock()
	{
		SetDriverUnlock(PlayerMgr.QueryChanDriverIndex);
		SingletonMonoBehaviour<AchieveMgr>.Instance.SetAchieveCnt(AchieveType.FIND_QUERY,1);
	}


	public bool GetQueryDroneUnlock()
	{
		return SingletonMonoBehaviour<SaveMgr>.Instance.LoadPlayerUnlock(QueryChanDroneIndex);
	}

	public void SetQueryBikeUnLock()
	{
		SetPlayerUnlock(QueryChanDroneIndex);
	}

	public void PurchasedBikeOrDriver(string productID)
	{
		// Bikes are checked first and the first matching product ID wins; an ID that matches
		// nothing unlocks nothing.
		for (var i = 0; i < SingletonMonoBehaviour<PlayerParamMgr>.Instance.GetPlayerParamCount(); i++)
		{
			PlayerParam player = SingletonMonoBehaviour<PlayerParamMgr>.Instance.GetPlayerParam(i);
			string iapItemID = player.purchaseProductID;
			if (iapItemID == productID)
			{
				SetPlayerUnlock(i);
				return;
			}
		}

		for (var i = 0; i < SingletonMonoBehaviour<PlayerParamMgr>.Instance.GetHumanParamCount(); i++)
		{
			HumanParam human = SingletonMonoBehaviour<PlayerParamMgr>.Instance.GetHumanParam(i);
			string iapItemID = human.purchaseProductID;
			if (productID == iapItemID)
			{
				SetDriverUnlock(i);
				return;	
			}
		}
	}


	#region Player
	private void spawnPlayer()
	{
		GameObject bikePrefab = BikePrefabs[spawnBikePrefabIndex];
		GameObject humanPrefab = HumanPrefabs[spawnHumanPrefabIndex];

		Vector3 startPos = getPlayerSpawnPos();

		// Bike and driver are spawned as separate objects at the same position and rotation and
		// then linked to each other below.
		bikeParent = Instantiate(bikePrefab, startPos, PlayerSpawnPos.rotation);
		humanParent = Instantiate(humanPrefab, startPos, PlayerSpawnPos.rotation);

		PlayerParam bikeParam = SingletonMonoBehaviour<PlayerParamMgr>.Instance.GetPlayerParam(spawnBikePrefabIndex);
		HumanParam humanParam = SingletonMonoBehaviour<PlayerParamMgr>.Instance.GetHumanParam(spawnHumanPrefabIndex);

		currentPlayer = bikeParent.GetComponentInChildren<Player>();
		currentPlayer.Init(humanParent);

		currentPlayerHuman = humanParent.GetComponentInChildren<PlayerHuman>();
		currentPlayerHuman.Init(currentPlayer);

		currentPlayer.SetPlayerHuman(currentPlayerHuman);

		currentPlayer.SetPlayerParams(bikeParam, humanParam);
	}

	private void deletePlayer()
	{
		// Destroy takes effect at the end of the frame, and only the root objects are destroyed.
		Destroy(bikeParent);
		Destroy(humanParent);
		currentPlayer = null;
	}

	public Player GetPlayer()
	{
		if(currentPlayer == null){
			Debug.LogError("Player is Null");
		}
		return currentPlayer;
	}


	public PlayerHuman GetPlayerHuman()
	{
		return currentPlayerHuman;
	}

	public void SendBombPosition(Vector3 bombPos, bool isBarrel)
	{
		currentPlayerHuman.SetBombPosition(bombPos, isBarrel);
	}

	public bool IsInPlayer(Transform tran, float distance, bool playerForwardPos = true)
	{
		return IsInPlayer(tran.position, distance, playerForwardPos);
	}

	public bool IsInPlayer(Vector3 pos, float distance, bool playerForwardPos = true)
	{
		Vector3 playerPos;
		if (currentPlayerHuman == null || currentPlayer == null) {
			// Before a player exists, the spawn point and its forward direction stand in for the
			// player.
			playerPos = PlayerSpawnPos.position + (playerForwardPos ? PlayerSpawnPos.forward * distance * 0.25f : Vector3.zero);
		} else {
			Transform t = currentPlayerHuman.GetRigidbody().transform;
			playerPos = t.position + (playerForwardPos ? currentPlayer.GetRigidbody().transform.forward * distance * 0.25f : Vector3.zero);
		}
		Vector3 offset = playerPos - pos;
		// Only horizontal distance counts; height is ignored, and squared values avoid a square
		// root.
		float length = offset.x * offset.x + offset.z * offset.z;
		// The circle's centre is pushed forward by a quarter of the radius; with distance 20, it
		// sits 5 units ahead and any point within 20 units of that centre in x and z counts.
		return length <= distance * distance;
	}

	#region Gatya
	public GatyaUnlockData GetAndUnlockBikeOrDriver()
	{
		List<int> drawPlayerIndexes = GetDrawPlayersIndex();
		List<int> drawHumanIndexes = GetDrawHumansIndex();
		// One draw over both lists combined, so each eligible slot has the same chance; with 5
		// bikes and 4 drivers, rand is 0 to 8, and 6 picks driver list entry 1.
		int rand = UnityEngine.Random.Range(0, drawPlayerIndexes.Count+drawHumanIndexes.Count);
		GatyaUnlockData data = new GatyaUnlockData();
		if (drawPlayerIndexes.Count > rand)
		{
			Debug.Log("Unlock Player " + rand);
			int index = drawPlayerIndexes[rand];
			SetPlayerUnlock(index);
			data.isBike = true;
			data.bikePrefab = BikePrefabs[index];
			return data;
		}
		// Shifts rand into the driver list's range.
		rand -= drawPlayerIndexes.Count;
		Debug.Log("Unlock Human " + rand);
		int unlockIndex = drawHumanIndexes[rand];
		SetDriverUnlock(unlockIndex);
		data.isBike = false;
		data.humanPrefab = HumanPrefabs[unlockIndex];
		return data;
	}

	/// <summary>
	/// Every bike slot except 0, 1 and the slot-10 bike, whatever its lock state.
	/// </summary>
	private List<int> GetDrawPlayersIndex()
	{
		List<int> drawPlayers = new List<int>();
		int num = SingletonMonoBehaviour<PlayerParamMgr>.Instance.GetPlayerParamCount();
		for (int i=0; i<num; i++)
		{
			//初期とクエリドローンは除外
			if (i == 0 || i == 1 || i == QueryChanDroneIndex)
				continue;
			drawPlayers.Add(i);
		}
		return drawPlayers;
	}

	/// <summary>
	/// Same rule as for bikes: slots 0, 1 and QueryChanDriverIndex are never drawn.
	/// </summary>
	private List<int> GetDrawHumansIndex()
	{
		List<int> drawHumans = new List<int>();
		int num = SingletonMonoBehaviour<PlayerParamMgr>.Instance.GetHumanParamCount();
		for (int i=0; i<num; i++)
		{
			//初期とクエリドローンは除外
			if (i == 0 || i == 1 || i == QueryChanDriverIndex)
				continue;
			drawHumans.Add(i);
		}
		return drawHumans;
	}
	#endregion

	#endregion


	public Sprite GetPlayerThumb(int index)
	{
		return BikeThumbs[index];
	}

	public Sprite GetPlayerLockedThumb(int index)
	{
		return BikeLockedThumbs[index];
	}

	public Sprite GetHumanThumb(int index)
	{
		return HumanThumbs[index];
	}

	public Sprite GetHumanLockedThumb(int index)
	{
		return HumanLockedThumbs[index];
	}

	private void initOpening(){
		// Both paths are looked up by name through iTweenPath.
		openingPlayerPath = iTweenPath.GetPath("OpeningPlayerPath");
		openingCameraPath = iTweenPath.GetPath("OpeningCameraPath");
		isOpeningEnd = false;
		// The coroutine waits a physics step first, by which time InitInGame has already spawned
		// the player.
		StartCoroutine(coroutineStartOpeningLater());

		currentOpening = Instantiate (openingPrefab);
		currentOpening.transform.position = Vector3.zero;
		currentOpening.transform.rotation = Quaternion.identity;
	}

	public bool IsCurrentOpening() {
		// True from initOpening until the intro ends, including the short wait before it starts
		// moving.
		return !isOpeningEnd;
	}

	private IEnumerator coroutineStartOpeningLater()
	{
		yield return new WaitForFixedUpdate();
		currentPlayer.InitOpening();
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		// The clock starts only after three physics steps, so the player's intro setup has taken
		// effect first.
		openingStartTime = Time.time;
		isOpeningPlaying = true;
	}

	private void openingUpdate()
	{
		float endTime = openingStartTime + OpeningDurationTime;
		float currentDuration = Time.time - openingStartTime;
		// Progress from 0 to 1; for example 2 seconds into the 4-second intro gives 0.5.
		float time = currentDuration / OpeningDurationTime;
		if (Time.time <= endTime)
		{
			tweenUpdateOpening(time);
		}
		else
		{
			// Both flags are set before completion runs, so the intro update stops and pausing
			// becomes possible again.
			isOpeningPlaying = false;
			isOpeningEnd = true;
			tweenCompleteOpening();
		}
	}

	private void tweenUpdateOpening(float value)
	{
		GameObject cam = SingletonMonoBehaviour<CameraMgr>.Instance.GetCurrentCamera();
		cam.transform.position = iTween.PointOnPath(openingCameraPath, value);
		Rigidbody rigid = currentPlayer.GetRigidbody();
		// MovePosition moves the rigidbody through physics rather than setting the transform
		// directly.
		rigid.MovePosition(iTween.PointOnPath(openingPlayerPath, value));
		cam.transform.LookAt(rigid.transform.position);

		currentOpening.updateOpening(value);
	}

	private void tweenCompleteOpening()
	{
		Destroy(currentOpening.gameObject);
		onCompleteOpening();
	}

	private Vector3 getPlayerSpawnPos()
	{
		// The start of the player path, so the spawn matches the intro's first frame.
		return iTween.PointOnPath(openingPlayerPath, 0);
	}

	#region GiveUp
	private void initGiveUP()
	{
		isCurrentGiveUp = false;
	}

	public bool IsCurrentGiveup()
	{
		return isCurrentGiveUp;
	}

	public void StartGiveup()
	{
		isCurrentGiveUp = true;
		giveupPos = currentPlayer.transform.position;
		giveupRot = currentPlayer.transform.rotation;
		// Making the rigidbody kinematic stops physics from moving the player further.
		currentPlayer.GetRigidbody().isKinematic = true;
	}

	private void updateGiveup()
	{
	}
	#endregion
	
	public void DEBUG_ForceMovePlayer(float distance)
	{
		// Gives the driver an upward velocity scaled by the argument and then enters the give-up
		// state.
		currentPlayerHuman.GetRigidbody().velocity = Vector3.up * distance;
		StartGiveup();
	}
}

/// <summary>
/// Result of a random unlock; `isBike` tells which of the two prefab fields was filled.
/// </summary>
public class GatyaUnlockData
{
	public bool isBike;
	public GameObject bikePrefab;
	public GameObject humanPrefab;
}
