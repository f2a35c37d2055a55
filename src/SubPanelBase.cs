/*
 * Base for sub panels: IsOpen and the object's active state change together on open and close.
 * OnOpenParentPanel puts the panel into its hidden, closed and centred starting state.
 */
using UnityEngine;

public class SubPanelBase : MonoBehaviour
{
	public bool IsOpen{ get; private set; } 
	public virtual void OnOpenParentPanel()
	{
		IsOpen = false;
		gameObject.SetActive( false );
		transform.localPosition = Vector3.zero;
	}
	public virtual void OnCloseParentPanel(){}

	public virtual void OnOpen()
	{
		IsOpen = true;
		gameObject.SetActive( true );
	}
	public virtual void OnClose()
	{
		IsOpen = false;
		gameObject.SetActive( false );
	}

	protected void OnClickSound()
	{
		SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set( SEType.Button );
	}
}
