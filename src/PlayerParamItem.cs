using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// One bike or rider in the pickers of DriverSubPanel, on the same object as its PickerItem.
/// </summary>
public class PlayerParamItem : PlayerParamGUI
{
	private const float FlashTime = 0.2f;

	#region Inspector

	[SerializeField]
	private Image thumbnail = null;

	[SerializeField]
	private Text nameText = null;

	// Speed, handling and riding levels.
	[SerializeField]
	private ParamRedLight[] paramLights = null;

	[SerializeField]
	private GameObject flash = null;

	#endregion

	public PlayerParamInfo info;

	public void SetInfo(PlayerParamInfo info)
	{
		this.info = info;
		ApplyInfo();
	}

	public void ApplyInfo()
	{
		thumbnail.sprite = info.Locked ? info.LockedSprite : info.Sprite;
		nameText.text = info.Name;
		paramLights[0].SetLight(info.SpeedLevel);
		paramLights[1].SetLight(info.HandlingLevel);
		paramLights[2].SetLight(info.RidingLevel);
	}

	public void StartFlash()
	{
		StartCoroutine(coroutineFlash());
	}

	private IEnumerator coroutineFlash()
	{
		flash.SetActive(true);
		yield return new WaitForSeconds(FlashTime);
		flash.SetActive(false);
	}
}
