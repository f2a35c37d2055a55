/*
 * Manages the option screen's sub panels. Opening it resets every sub panel to hidden and then
 * shows Main; other code opens or closes one sub panel by index.
 */
using UnityEngine;

public class OptionSubPanel : SubPanelBase
{
	#region Enum

	/// <summary>
	/// The values serve as indices into subPanels, so the inspector array must follow this order.
	/// </summary>
	public enum OptionSubPanelEnum
	{
		Main,
		SerialID,
		Credit,
	}

	#endregion

	#region Inspector

	[SerializeField]
	private SubPanelBase[] subPanels = null;

	#endregion

	public override void OnOpen()
	{
		base.OnOpen();

		initSubPanels();
	}

	private void initSubPanels()
	{
		foreach( SubPanelBase subPanel in subPanels )
		{
			subPanel.OnOpenParentPanel();
		}
		OpenSubPanel( (int)OptionSubPanelEnum.Main );
	}

	public void OpenSubPanel( int index )
	{
		SubPanelBase subPanel = subPanels[index];
		subPanel.OnOpen();
	}

	public void CloseSubPanel( int index )
	{
		SubPanelBase subPanel = subPanels[index];
		subPanel.OnClose();
	}
}
