/*
 * Plays pedal spark effects on fast contact and stops them 0.1 s after contact updates stop.
 */
using UnityEngine;

public class PlayerSpark : MonoBehaviour {
	[SerializeField]
	private ParticleSystem sparkEffectParent;
	private ParticleSystem[] effects;

	private float lastSparkUpdatedTime;

	private const float SparkStopTimeInterval = 0.1f;
	private const float SparkStartMag = 0.5f;

	private bool isSparking;

	void Start() {
		// Also includes the parent system itself.
		effects = sparkEffectParent.GetComponentsInChildren<ParticleSystem>();
		StopSpark ();
	}

	/// <summary>
	/// Sparks start only when the relative collision speed is at least 0.5.
	/// </summary>
	public void StartSpark(Vector3 velocity) {
		if (velocity.magnitude >= SparkStartMag) {
			foreach (var effect in effects) {
				effect.Play();
			}

			lastSparkUpdatedTime = Time.time;
			isSparking = true;
		}
	}

	public void UpdateSpark(Vector3 velocity) {
		if (velocity.magnitude >= SparkStartMag) {
			lastSparkUpdatedTime = Time.time;
		}
	}

	public void StopSpark() {
		foreach (var effect in effects) {
			effect.Stop();
		}

		isSparking = false;
	}

	/// <summary>
	/// Stops the sparks when no update with enough speed has arrived within 0.1 s.
	/// </summary>
	private void FixedUpdate() {
		if (isSparking && Time.time >= lastSparkUpdatedTime + SparkStopTimeInterval) {
			StopSpark();
		}
	}
}
