/*
 * Shows the achievements unlocked this run, one text at a time. StartDirection fetches the list,
 * and SetFixedPosition resets the index and shows the first one. StartNextTextAnim advances
 * through the list and rewards each achievement as it is shown. At fade-out, the remaining unshown
 * achievements are rewarded at once, so the total reward is the same whether or not the player
 * waits.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultDirectionAchieve : ResultDirectionBase
{
	#region Inspector

	[SerializeField]
	private GameObject achievePos = null;

	[SerializeField]
	AchieveText achieveTextPrefab = null;

	#endregion

	private List<AchieveUnlockData> unlockedAchieveList;

	private int nextAchieveIndex = 0;

	AchieveText currentAchieveText = null;

	public override void StartDirection()
	{
		base.StartDirection();

		unlockedAchieveList = SingletonMonoBehaviour<AchieveMgr>.Instance.GetCurrentUnlockAchieve();
	}
		
	public override void SetFixedPosition()
	{
		base.SetFixedPosition();

		nextAchieveIndex = 0;
		// Relies on StartDirection having already filled unlockedAchieveList.
		StartNextTextAnim();
	}



	public override void OnFadeOutComplete()
	{
		base.OnFadeOutComplete();

		if( currentAchieveText != null )
		{
			Destroy( currentAchieveText.gameObject );
			currentAchieveText = null;
		}
		// Pays out whatever was not shown. For example, with points 2, 5 and 1 and only the first
		// shown, 20 has been paid so far and this loop adds 50 and 10, for a total of 80.
		for( int i = nextAchieveIndex; i < unlockedAchieveList.Count; i++ )
		{
			SingletonMonoBehaviour<ScoreMgr>.Instance.OnRewardLovePoint( unlockedAchieveList[i].point * 10 );
		}


	}


	public void StartNextTextAnim()
	{
		if( nextAchieveIndex >= unlockedAchieveList.Count )
		{
			return;
		}

		AchieveUnlockData data = unlockedAchieveList[nextAchieveIndex];
		nextAchieveIndex++;
		startOneTextAnim( SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord( data.nameKey ) );


		SingletonMonoBehaviour<ScoreMgr>.Instance.OnRewardLovePoint( data.point * 10 );
	}

	public bool HasNext()
	{
		return nextAchieveIndex < unlockedAchieveList.Count;
	}



	private void startOneTextAnim( string textStr )
	{
		// Only one achievement text exists at a time; the previous one is destroyed before the
		// next is created.
		if( currentAchieveText != null )
		{
			Destroy( currentAchieveText.gameObject );
			currentAchieveText = null;
		}
		AchieveText achieveText = Instantiate( achieveTextPrefab );
		achieveText.GetComponent<RectTransform>().SetParent( achievePos.transform, false );
		achieveText.transform.localScale = Vector3.one;
		achieveText.transform.localPosition = Vector3.zero;
		achieveText.SetText( textStr );

		achieveText.StartAnim(this);
		currentAchieveText = achieveText;
	}


}
