/*
 * Hides rubble objects at the start of each race according to the total distance travelled so far.
 * Every 1000 units of summed distance from ScoreMgr hides one more object, taken in list order.
 * GetDistanceRemain reports how far it is to the next 1000 mark.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarekiMgr : ManagerBase<GarekiMgr>
{
	public const float DisableEveryDistance = 1000;
	/// <summary>
	/// Order matters: the first entries are the first to be hidden.
	/// </summary>
	public List<GameObject> GarekiList = new List<GameObject>();

	protected override void InitInGame()
	{
		base.InitInGame();
		disableGarekiByPathedDistance();
	}

	private void disableGarekiByPathedDistance()
	{
		float pathedDistance = SingletonMonoBehaviour<ScoreMgr>.Instance.PathedDistanceSum;

		int disableNum = GetCalcGarekiDisableNum(pathedDistance);

		for (int i = 0; i < disableNum; i++)
		{
			if(GarekiList.Count <= i)
				break;
			GarekiList[i].SetActive(false);
		}

	}

	public int GetCalcGarekiDisableNum(float distance)
	{
		// Whole thousands only; for example 2350 gives 2, which is then clamped to the list size.
		int disableNum = (int)(distance / DisableEveryDistance);
		disableNum = Mathf.Clamp(disableNum, 0, GarekiList.Count);
		return disableNum;
	}

	public float GetDistanceRemain()
	{
		float pathedDistance = SingletonMonoBehaviour<ScoreMgr>.Instance.PathedDistanceSum;
		// Distance left to the next multiple of 1000; for example 2350 gives 1000 - 350 = 650, and
		// exactly 2000 gives a full 1000.
		return DisableEveryDistance - (pathedDistance % DisableEveryDistance);
	}
}
