/*
 * Runs the title screen. Opening it unlocks input, hides every sub panel except Main, and hides
 * two buttons. Sub-panel buttons open one sub panel and close the others, or close one and return
 * to Main. A tap on the title locks all buttons and starts the game, optionally after recording
 * begins and a delay.
 */
using System;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TitlePanel : GUIPanel
{
	#region Enum

	/// <summary>
	/// The values serve as indices into subPanels, so the inspector array must follow this order.
	/// </summary>
	public enum SubPanelEmum
	{
		Main,
		Achieve,
		Credit,
		Option,
		Driver,
		EveryPlay,
	}

	#endregion

	#region Inspector

	[SerializeField]
	private SubPanelBase[] subPanels = null;

	[SerializeField]
	private GameObject everyPlayButton = null;

	[SerializeField]
	private GameObject achievementButton = null;

	[SerializeField]
	private GameObject quitGameButton = null;

	#endregion

	private bool lockAllButtons = false;

	public override void OnOpen()
	{
		base.OnOpen();
		lockAllButtons = false;
		initAllSubPanel();

		initPCButtons();
	}

	private void initPCButtons()
	{
		everyPlayButton.SetActive( false );
		achievementButton.SetActive( false );
	}

	public void OnTapTitlePanel()
	{
		if( lockAllButtons )
		{
			return;
		}
		OnClickSound();
		// Stays locked until the next OnOpen, so repeated taps cannot start the game twice.
		lockAllButtons = true;
		StartCoroutine( coroutineStartGameLater());

	}

	private IEnumerator coroutineStartGameLater()
	{

		if( SingletonMonoBehaviour<EveryPlayMgr>.Instance.WillRecord )
		{
			SingletonMonoBehaviour<EveryPlayMgr>.Instance.StartRecording();
			// Waits EveryPlayMgr.GameStartRemainTime seconds after recording starts before
			// initialising the game.
			yield return new WaitForSeconds( EveryPlayMgr.GameStartRemainTime );
		}
		SingletonMonoBehaviour<GameMgr>.Instance.OnInitGame();
	}

	public void OnPressAchieveButton()
	{
		SingletonMonoBehaviour<AchieveMgr>.Instance.NavigateToAchieveUI();
	}


	public void OnPressQuitGame()
	{
		SingletonMonoBehaviour<GameMgr>.Instance.QuitGame();
	}


	public override void OnClose()
	{
		base.OnClose();
	}

	private void initAllSubPanel()
	{
		foreach( SubPanelBase sub in subPanels )
		{
			sub.OnOpenParentPanel();
		}

		SubPanelBase mainPanel = subPanels[(int)SubPanelEmum.Main];
		mainPanel.OnOpen();
	}

	public SubPanelBase GetSubPanel( SubPanelEmum subPanelType )
	{
		return subPanels[(int)subPanelType];
	}


	public void OnPressSubPanelOpenButton( int id )
	{
		if( lockAllButtons )
		{
			return;
		}
		subPanels[id].OnOpen();
		// Closes every other open sub panel, Main included. For example, id 3 (Option) opens
		// Option and closes Main.
		for( int i = 0; i < subPanels.Length; i++ )
		{
			if( i != id && subPanels[i].IsOpen )
			{
				subPanels[i].OnClose();
			}
		}
		OnClickSound();
	}

	public void OnPressCloseSubPanelButton( int id )
	{
		if( lockAllButtons )
		{
			return;
		}
		subPanels[id].OnClose();
		subPanels[id].gameObject.SetActive( false );

		SubPanelBase mainPanel = subPanels[(int)SubPanelEmum.Main];
		mainPanel.OnOpen();

		OnClickSound();
	}
}
