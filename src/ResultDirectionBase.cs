using UnityEngine;

/// <summary>
/// One result direction: fades in, settles, and fades out on a tap; AnimEventTrigger relays the
/// animation events. A child of the ResultDirection sub panel.
/// </summary>
public class ResultDirectionBase : MonoBehaviour
{
	#region Inspector

	[SerializeField]
	private Animator anim = null;

	#endregion

	// A tap fades out only once the fade-in has settled.
	private bool isFixedPosition = false;

	public virtual void StartDirection()
	{
		isFixedPosition = false;
		anim.Play("FadeIn");
	}

	public void OnFadeInComplete()
	{
		SetFixedPosition();
	}

	public virtual void SetFixedPosition()
	{
		isFixedPosition = true;
	}

	public void OnPressed()
	{
		if (!isFixedPosition)
		{
			return;
		}
		isFixedPosition = false;
		anim.Play("FadeOut");
	}

	public virtual void OnFadeOutComplete()
	{
		GetComponentInParent<ResultDirection>().OnEndDirection();
	}
}
