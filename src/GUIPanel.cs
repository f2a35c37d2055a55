/*
 * Gives subclass panels a way to close themselves through GUIManagerEx.
 */
using UnityEngine;

[System.Serializable]
public class GUIPanel : GUIPanelBase
{
	protected void CloseSelf()
	{
		SingletonMonoBehaviour<GUIManagerEx>.Instance.Close( this );
	}
}
