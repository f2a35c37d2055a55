/*
 * Lets the player enter a serial code and checks it with a web request. Send posts the code, and
 * the reply or failure is shown in the panel's dialog. A reply value of "1" unlocks driver and
 * player 1, and the dialog's OK button then returns to the option Main sub panel. Only one request
 * runs at a time, tracked by currentRequesting.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements.MiniJSON;
using System.Collections.Generic;

public class SerialIDSubPanel : SubPanelBase
{
	private const string URL = "http://203.0.113.10/public/api/dss/check_serial_code";

	private OptionSubPanel parentPanel = null;

	[SerializeField]
	private InputField serialIDInput = null;

	private bool currentRequesting = false;

	private System.Action onPressOKButton;
	[SerializeField]
	private GameObject Dialog;

	[SerializeField]
	private Text DialogText;

	public override void OnOpen()
	{
		base.OnOpen();

		// Throws InvalidCastException if TitlePanel's Option sub panel is not an OptionSubPanel.
		parentPanel = (OptionSubPanel)SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<TitlePanel>().GetSubPanel( TitlePanel.SubPanelEmum.Option );
		initDialog();
	}

	public void OnPressSendButton()
	{
		// Empty input and presses during a pending request are ignored.
		if( serialIDInput.text != string.Empty && !currentRequesting )
		{
			currentRequesting = true;
			requestSerialID( serialIDInput.text );
		}
	}


	private void requestSerialID( string id )
	{
		NKWWW nkWWW = new NKWWW(URL,this);
		nkWWW.AddField ("ID", id);
		// All three outcomes (reply, error, timeout) clear currentRequesting, so another code can
		// be sent afterwards.
		nkWWW.Request(
			cmpl =>
			{
				currentRequesting = false;
				onCompleteRequest( cmpl.text );
			},
			fail =>
			{
				currentRequesting = false;
				onFailRequest( fail );
			},
			() =>
			{
				currentRequesting = false;
				onFailRequest( "time out" );
			}
		);
	}

	private void onCompleteRequest( string jsonStr )
	{
		// Expects a JSON object with a "value" key; any value other than "1" counts as rejected.
		Dictionary<string,object> dict = Json.Deserialize( jsonStr ) as Dictionary<string,object>;
		string value = dict["value"].ToString();
		if( value == "1" )
		{
			UnLockOK();
		}
		else
		{
			UnLockNG();
		}
	}

	private void onFailRequest( string error )
	{
		// The error text is not shown; every failure shows the same localized message.
		CannnotConnect();
	}

	private void UnLockOK()
	{
		// Only the success dialog has an OK callback, so only it leaves the serial panel when OK
		// is pressed.
		ShowDialog(SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord(SOLLATRALocalize.LocalizeKey.SERIAL_OK),
			() => { CloseSelf(); })
		;
		SingletonMonoBehaviour<PlayerMgr>.Instance.SetDriverUnlock( 1 );
		SingletonMonoBehaviour<PlayerMgr>.Instance.SetPlayerUnlock( 1 );
	}

	private void UnLockNG()
	{
		ShowDialog(SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord(SOLLATRALocalize.LocalizeKey.SERIAL_NG));
	}

	private void CannnotConnect()
	{
		ShowDialog(SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord(SOLLATRALocalize.LocalizeKey.SERIAL_NOT_CONNECT));
	}

	private void initDialog()
	{
		Dialog.transform.localPosition = Vector3.zero;
		closeDialog();
	}
	private void ShowDialog(string str,System.Action OKCallback = null)
	{
		onPressOKButton = OKCallback;
		Dialog.SetActive( true );

		DialogText.text = str;
	}

	private void closeDialog()
	{
		Dialog.SetActive( false );
	}

	public void OnPressDialogOKButton()
	{
		closeDialog();

		// Dialogs without a callback just close, without the click sound.
		if( onPressOKButton != null )
		{
			onPressOKButton();
			OnClickSound();
		}
	}

	public void CloseSelf()
	{
		parentPanel.CloseSubPanel( (int)OptionSubPanel.OptionSubPanelEnum.SerialID );
		parentPanel.OpenSubPanel( (int)OptionSubPanel.OptionSubPanelEnum.Main );
	}
}
