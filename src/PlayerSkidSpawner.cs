/*
 * Spawns a skid trail that follows this object while a drift lasts, then detaches it to fade in
 * place, with looping skid audio.
 */
using UnityEngine;

public class PlayerSkidSpawner : MonoBehaviour {
	[SerializeField]
	private PlayerSkid trailPrefab;
	private PlayerSkid currentSkid;

	private AudioSource skidAudio;

	private void Start() {
		skidAudio = GetComponent<AudioSource>();
	}

	public void StartSkid() {
		currentSkid = Instantiate (trailPrefab, transform.position, transform.rotation);

		currentSkid.transform.parent = transform;

		skidAudio.Play();
	}

	public void EndSkid() {
		// Requires an earlier StartSkid, since it uses the skid that call created.
		currentSkid.transform.parent = null;

		currentSkid.StartDestruct();

		skidAudio.Stop();
	}
}
