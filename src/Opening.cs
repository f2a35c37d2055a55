using UnityEngine;

/// <summary>
/// The intro prefab: its animator's "Opening" state is held at the intro's progress.
/// </summary>
public class Opening : MonoBehaviour
{
	public void updateOpening(float t)
	{
		GetComponent<Animator>().Play("Opening", 0, t);
	}
}
