/*
 * Drives a decide button's look from its state. SetButtonState hides all four visuals and then
 * shows the one that matches the new state. The state is recorded in the read-only property for
 * other code to query, and the button starts as Unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerDecideButton : MonoBehaviour
{
	#region Inspector

	[SerializeField]
	private Text buttonText = null;

	[SerializeField]
	private GameObject lockedCannotBuy = null;

	[SerializeField]
	private Image SelectableImage = null;


	[SerializeField]
	private Image DecidedImage = null;

	#endregion

	public DecideButtonState state{ get; private set; }

	void Start()
	{
		SetButtonState( DecideButtonState.Unlocked );
	}

	public void SetText( string str )
	{
		buttonText.text = str;
	}

	public void SetButtonState( DecideButtonState nextState )
	{
		// Hiding everything first means only one visual is ever on after a call. A state with no
		// case below leaves all four hidden.
		buttonText.gameObject.SetActive( false );
		lockedCannotBuy.gameObject.SetActive( false );
		SelectableImage.gameObject.SetActive( false );
		DecidedImage.gameObject.SetActive( false );

		switch( nextState )
		{
		case DecideButtonState.LockedCanBuy:
			buttonText.gameObject.SetActive( true );
			break;
		case DecideButtonState.LockedCannnotBuy:
			lockedCannotBuy.gameObject.SetActive( true );
			break;
		case DecideButtonState.Unlocked:
			SelectableImage.gameObject.SetActive( true );
			break;
		case DecideButtonState.Decided:
			DecidedImage.gameObject.SetActive( true );
			break;
		}
		state = nextState;
	}
}
