/*
 * Inspector entry pairing a Sound3DType with its clip, volume and pitch bounds.
 */
using UnityEngine;

[System.Serializable]
public class SoundEffect3DClip
{
	public Sound3DType type;
	public AudioClip audioClip;
	public float volume = 1;
	public float randomPitchMin = 1;
	public float randomPitchMax = 1;
}
