/*
 * Relays fade-in and fade-out completion calls to the serialized GatyaSubPanel director.
 */
using UnityEngine;
using UnityEngine.UI;

public class GatyaUIEventTrigger : MonoBehaviour {
	[SerializeField]
	private GatyaSubPanel director;

	public void OnEndFadeIn() {
		director.OnEndFadeIn();
	}

	public void OnEndFadeOut() {
		director.OnEndFadeOut();
	}
}
