using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns a pooled Sound3DObject (prefabs[0]) where a hit sounds; it returns itself through
/// Remove when its clip ends.
/// </summary>
public class SoundEffect3DMgr : PoolMgrBase<Sound3DObject, SoundEffect3DMgr>
{
	[SerializeField]
	public List<SoundEffect3DClip> SoundClips;

	private bool isMute = false;

	protected override void Start()
	{
		base.Start();
		isMute = SingletonMonoBehaviour<SaveMgr>.Instance.LoadMuteSE();
	}

	public void SetSound(Sound3DType type, Vector3 pos, Transform parent = null)
	{
		if (isMute) return;

		Sound3DObject sound = Set(0, pos, Quaternion.identity);
		if (parent != null)
		{
			sound.transform.parent = parent;
		}
		sound.SetSound(SoundClips.Find(c => c.type == type));
	}

	public void SetMute(bool mute)
	{
		isMute = mute;
	}
}
