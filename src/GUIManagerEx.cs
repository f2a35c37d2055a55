/*
 * Opens the panel for each game state as the state begins and closes it as the state ends: Title,
 * InGame and Result each map to one panel. Each override calls the base hook first, then toggles
 * its panel.
 */
using UnityEngine;

public class GUIManagerEx : GUIManagerBase<GUIManagerEx>
{
	
	#region _Override_
	protected override void Start()
	{
		base.Start();
	}

	protected override void InitTitle()
	{
		base.InitTitle();
		Open<TitlePanel>();
	}

	protected override void EndTitle()
	{
		base.EndTitle();
		Close<TitlePanel>();
	}

	protected override void InitInGame()
	{
		base.InitInGame();
		Open<GamePanel>();
	}
	
	protected override void EndInGame()
	{
		base.EndInGame();
		Close<GamePanel>();
	}

	protected override void InitResult()
	{
		base.InitResult();
		Open<ResultPanel>();
	}

	protected override void EndResult()
	{
		base.EndResult();
		Close<ResultPanel>();
	}
	#endregion
	
}
