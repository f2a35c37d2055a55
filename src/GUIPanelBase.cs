/*
 * Base for panels: empty virtual open, close and back-key hooks for subclasses to override, plus a
 * shared button click sound.
 */
using UnityEngine;

public class GUIPanelBase : MonoBehaviour
{
	public virtual void OnOpen()
	{
	}

	public virtual void OnClose()
	{
	}
	public virtual void OnBackKeyDown()
	{
	}

	protected virtual void OnClickSound()
	{
		SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set( SEType.Button );
	}
}
