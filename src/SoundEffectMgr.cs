using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays one-shot effects on its AudioSource; SoundClips holds one clip per SEType, in the enum's
/// order. The love point count-up sound loops on the same source until it is ended.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundEffectMgr : ManagerBase<SoundEffectMgr>
{
	[SerializeField]
	public List<AudioClip> SoundClips;

	[SerializeField]
	private AudioClip lovePointGainClip;

	private bool isMute = false;

	protected override void Start()
	{
		base.Start();
		isMute = SingletonMonoBehaviour<SaveMgr>.Instance.LoadMuteSE();
		if (isMute)
		{
			SingletonMonoBehaviour<AudioMixerMgr>.Instance.SetSEMute(true);
		}
	}

	public void Set(SEType type)
	{
		if (!isMute)
		{
			GetComponent<AudioSource>().PlayOneShot(SoundClips[(int)type]);
		}
	}

	public void StartLovePointGain()
	{
		if (!isMute)
		{
			AudioSource source = GetComponent<AudioSource>();
			source.clip = lovePointGainClip;
			source.loop = true;
			source.Play();
		}
	}

	public void EndLovePointGain()
	{
		GetComponent<AudioSource>().Stop();
	}

	public bool GetIsMute()
	{
		return isMute;
	}

	public void SetMute(bool mute)
	{
		isMute = mute;
		SingletonMonoBehaviour<AudioMixerMgr>.Instance.SetSEMute(isMute);
		SingletonMonoBehaviour<SaveMgr>.Instance.SaveMuteSE(mute);
	}
}
