/*
 * Relays fade-in and fade-out completion to the ResultDirectionBase set in the inspector, and
 * plays one result sound effect per method through SoundEffectMgr. Every method is public and
 * takes no arguments, so each can be wired up as an event target.
 */
using UnityEngine;

public class AnimEventTrigger : MonoBehaviour
{
	#region Inspector

	[SerializeField]
	private ResultDirectionBase directionBase;

	#endregion

	public void OnEndFadeInComplete()
	{
		directionBase.OnFadeInComplete();
	}

	public void OnFadeOutComplete()
	{
		directionBase.OnFadeOutComplete();
	}

	public void BanSound()
	{
		SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set( SEType.RESULT_BAN );
	}

	public void BombSound()
	{
		SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set( SEType.RESULT_BOMB );
	}

	public void ShuryuuDanSound()
	{
		SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set( SEType.RESULT_SHURYUU );
	}

	public void GogogoSound()
	{
		SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set( SEType.RESULT_GOGOGO );
	}
}
