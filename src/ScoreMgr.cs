using UnityEngine;

/// <summary>
/// This run's distance along the rider body's path, the distance of all runs, the best score and
/// the love points; the saved values are read and written through SaveMgr.
/// </summary>
public class ScoreMgr : ManagerBase<ScoreMgr>
{
	public float PathedDistance { get; private set; }

	public float PathedDistanceSum {
		get { return SingletonMonoBehaviour<SaveMgr>.Instance.LoadPathedDistanceSum(); }
	}

	public int CurrentLovePoint {
		get { return SingletonMonoBehaviour<SaveMgr>.Instance.LoadLovePoint(); }
	}

	private Vector3 lastBodyPos;
	private bool hasLastBodyPos;

	protected override void InitInGame()
	{
		base.InitInGame();
		PathedDistance = 0;
		hasLastBodyPos = false;
	}

	/// <summary>
	/// Runs while the state is still InGame, so AchieveMgr takes the counts.
	/// </summary>
	protected override void EndInGame()
	{
		base.EndInGame();
		SingletonMonoBehaviour<SaveMgr>.Instance.SavePathedDistanceSum(PathedDistanceSum + PathedDistance);
		SingletonMonoBehaviour<AchieveMgr>.Instance.SetAchieveCnt(AchieveType.RUN_DISTANCE, PathedDistance);
		SingletonMonoBehaviour<AchieveMgr>.Instance.SetAchieveCnt(AchieveType.TOTAL_DISTANCE, PathedDistanceSum);
	}

	protected override void InitResult()
	{
		base.InitResult();
		SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().SetDistance(PathedDistance);
	}

	protected override void EndResult()
	{
		base.EndResult();
		CheckBestScore(true);
	}

	protected override void Update()
	{
		base.Update();
		// The path counts only once the intro has ended.
		if (SingletonMonoBehaviour<GameMgr>.Instance.state != GameState.InGame || SingletonMonoBehaviour<PlayerMgr>.Instance.IsCurrentOpening())
			return;

		Vector3 pos = SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayer().GetBodyTransform().position;
		if (hasLastBodyPos)
		{
			PathedDistance += Vector3.Distance(lastBodyPos, pos);
			SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<GamePanel>().SetDistance(PathedDistance);
		}
		lastBodyPos = pos;
		hasLastBodyPos = true;
	}

	public float GetBestScore()
	{
		return SingletonMonoBehaviour<SaveMgr>.Instance.LoadBestScore();
	}

	/// <summary>
	/// Whether this run beats the best score; with save true it is also stored.
	/// </summary>
	public bool CheckBestScore(bool save)
	{
		bool isBest = PathedDistance > GetBestScore();
		if (isBest && save)
		{
			SingletonMonoBehaviour<SaveMgr>.Instance.SaveBestScore(PathedDistance);
		}
		return isBest;
	}

	public void OnRewardLovePoint(int point)
	{
		SingletonMonoBehaviour<SaveMgr>.Instance.SaveLovePoint(CurrentLovePoint + point);
		// On the results screen the points count up and the draw button follows the new total; in a run
		// the game panel shows the new total.
		if (SingletonMonoBehaviour<GameMgr>.Instance.state == GameState.Result)
		{
			ResultPanel panel = SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>();
			panel.SetLovePoint(CurrentLovePoint, point);
			panel.SetGatyaButtonVisible();
		}
		else if (SingletonMonoBehaviour<GameMgr>.Instance.state == GameState.InGame)
		{
			SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<GamePanel>().SetLovePoint(CurrentLovePoint);
		}
	}

	public void PayLovePoint(int point)
	{
		SingletonMonoBehaviour<SaveMgr>.Instance.SaveLovePoint(CurrentLovePoint - point);
	}
}
