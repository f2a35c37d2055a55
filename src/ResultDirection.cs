/*
 * Plays result directions one after another. EnqueueDirection hands over a list of types, each of
 * which is an index into resultDirections. DequeueDirection starts the first one, and
 * OnEndDirection either starts the next or, once the list is empty, asks ResultPanel to close the
 * result direction. Presses are forwarded to whichever direction is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultDirection : SubPanelBase 
{
	#region Inspector

	[SerializeField]
	private ResultDirectionBase[] resultDirections = null;

	#endregion

	private ResultDirectionBase currentResultDirection = null;

	private List<ResultDirectionType> currentResultDirectionQueue;

	private void Awake()
	{
		initDirections();
	}

	private void initDirections()
	{
		foreach( ResultDirectionBase direction in resultDirections )
		{
			direction.transform.localPosition = Vector3.zero;
		}
	}

	private void SetVisibleDirection( ResultDirectionType type )
	{
		for( int i = 0; i < resultDirections.Length; i++ )
		{
			// Only the direction whose index equals the enum value stays active; all others are
			// hidden.
			resultDirections[i].gameObject.SetActive( i == (int)type );
		}
	}

	private void StartDirection( ResultDirectionType type )
	{
		SetVisibleDirection( type );

		currentResultDirection = resultDirections[(int)type];
		currentResultDirection.StartDirection();
	}

	/// <summary>
	/// With no queue ever set, this only clears the current direction and closes nothing.
	/// </summary>
	public void OnEndDirection()
	{
		currentResultDirection = null;

		if( currentResultDirectionQueue == null )
		{
			return;
		}

		if( currentResultDirectionQueue.Count <= 0 )
		{
			SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().CloseResultDirection();
		}
		else
		{
			DequeueDirection();
		}
	}

	public void OnPressResultDirection()
	{
		// Unity's bool conversion is false for both null and destroyed objects, so presses between
		// directions are ignored.
		if( currentResultDirection )
		{
			currentResultDirection.OnPressed();
		}
	}

	public void EnqueueDirection( List<ResultDirectionType> list )
	{
		this.currentResultDirectionQueue = list;
	}

	/// <summary>
	/// Expects EnqueueDirection to have supplied a list; the list itself is not checked for null
	/// here.
	/// </summary>
	public void DequeueDirection()
	{
		if( currentResultDirectionQueue.Count > 0 )
		{
			StartCoroutine( coroutineDequeueDirection() );
		}
	}

	private IEnumerator coroutineDequeueDirection()
	{
		SetDirectionPos( Vector3.zero );
		// Positions are reset and the direction starts one frame later. Removing the entry only
		// after starting means the queue count still includes the current direction until it
		// begins.
		yield return new WaitForEndOfFrame();

		StartDirection( currentResultDirectionQueue[0] );
		currentResultDirectionQueue.RemoveAt( 0 );
	}


	public bool HasDirection()
	{
		if( currentResultDirectionQueue == null )
		{
			return false;
		}
		return currentResultDirectionQueue.Count > 0;
	}

	/// <summary>
	/// Every frame, pins all directions to the local origin, so any movement applied elsewhere is
	/// undone.
	/// </summary>
	private void Update()
	{
		SetDirectionPos( Vector3.zero );
	}

	private void SetDirectionPos( Vector3 pos )
	{
		foreach( ResultDirectionBase direction in resultDirections )
		{
			direction.transform.localPosition = pos;
		}
	}
}
