using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Relays fade animation events to the gatya sub panel.
/// </summary>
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
