using UnityEngine;
using System.Collections;

public class Sound3DObject : PooledClassBase {

	AudioSource audioSource;

    protected override void Awake()
    {
        base.Awake();
        audioSource = GetComponent<AudioSource>();
    }
	
	/// <summary>
	/// The clip's settings must be applied before PlayOneShot so volume and pitch take effect.
	/// </summary>
	public void SetSound( SoundEffect3DClip clip)
    {
        initSoundByType(clip);
        audioSource.PlayOneShot(clip.audioClip);

        StartCoroutine( removeAtEnd(clip));

    }

    /// <summary>
    /// The object returns to the manager once the clip has played at its pitch: a pitch below 1
    /// plays longer than the clip length.
    /// </summary>
    IEnumerator removeAtEnd( SoundEffect3DClip clip)
    {
        yield return new WaitForSeconds(clip.audioClip.length / audioSource.pitch);
        SingletonMonoBehaviour<SoundEffect3DMgr>.Instance.Remove(this);
    }
	
	void initSoundByType( SoundEffect3DClip clip)
    {
        audioSource.volume = clip.volume;
        audioSource.pitch = UnityEngine.Random.Range(clip.randomPitchMin, clip.randomPitchMax);
    }
}
