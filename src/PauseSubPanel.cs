/*
 * Shows the pause menu and handles its three choices. Resume hides the menu and runs a countdown;
 * the pause only ends in GameMgr once the countdown finishes. Retry and give-up end the pause at
 * once. The countdown chains itself: each iTween tween calls back into nextCount by name until the
 * count runs out.
 */
using UnityEngine;

public class PauseSubPanel : SubPanelBase
{
	/// <summary>
	/// The countdown indexes CountText from 3 down to 0, so CountText needs at least four entries.
	/// </summary>
	private const int countStart = 3;

	#region Inspector

	[SerializeField]
	private GameObject PauseParent = null;

	[SerializeField]
	private GameObject CountDownParent = null;

	[SerializeField]
	private GameObject[] CountText = null;

	#endregion

	private int count = 0;

	private GameObject currentCountObject = null;

	public override void OnOpen()
	{
		base.OnOpen();

		CountDownParent.SetActive( false );
		PauseParent.SetActive( true );
	}

	public void OnPressResumeButton()
	{
		InitCountDown();
		OnClickSound();
	}

	public void OnPressRetry()
	{
		OnClose();
		SingletonMonoBehaviour<GameMgr>.Instance.EndPause();
		SingletonMonoBehaviour<GameMgr>.Instance.RetryInGame();
		OnClickSound();
	}

	public void OnPressGiveUP()
	{
		SingletonMonoBehaviour<PlayerMgr>.Instance.StartGiveup();

		OnClickSound();

		endPause();
	}

	private void endPause()
	{
		SingletonMonoBehaviour<GameMgr>.Instance.EndPause();
		OnClose();
	}

	private void InitCountDown()
	{
		PauseParent.SetActive( false );
		CountDownParent.SetActive( true );

		count = countStart;
		foreach( GameObject countObj in CountText )
		{
			countObj.SetActive( false );
		}

		nextCount();
	}


	/// <summary>
	/// Each call shows CountText[count] and decrements count, so the sequence shows 3, 2, 1, 0. The
	/// fifth call finds count at -1 and ends the pause, about 3.2 seconds after resume.
	/// </summary>
	private void nextCount()
	{
		if( count >= 0 )
		{
			if( currentCountObject != null )
			{
				currentCountObject.SetActive( false );
			}
			currentCountObject = CountText[count];

			currentCountObject.SetActive( true );
			// Resets the scale to 1 before the tween starts, so the new digit does not appear at
			// its previous size.
			updateCount( 0.0f );
			count--;

			// The tween ignores time scale, so the countdown runs while the game is paused. The
			// callbacks are looked up by method name, so renaming updateCount or nextCount breaks
			// the chain.
			iTween.ValueTo(gameObject,
				iTween.Hash("from",0,
					"to",1,
					"time",0.8f, 
					"easetype",iTween.EaseType.easeInOutSine,
					"ignoretimescale",true, 
					"onupdate","updateCount",
					"oncomplete","nextCount"));
		}
		else
		{
			currentCountObject = null;
			endPause();
		}
	}


	private void updateCount(float val)
	{
		// Grows the digit from scale 1.0 to 1.7 as val goes from 0 to 1; at val 0.5 the scale is
		// 1.35.
		float scaleCenter = 0.7f * val + 1.0f;
		currentCountObject.transform.localScale = Vector3.one * scaleCenter;
	}
}
