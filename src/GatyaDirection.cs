using UnityEngine;
using System.Collections;

/// <summary>
/// The prize scene behind the Gatya sub panel: shows the won bike or rider, or the free gift, then
/// fades the panel's UI in; a tap fades it out and ends the direction.
/// </summary>
public class GatyaDirection : MonoBehaviour
{
	private const float UIFadeInDelay = 1f;

	#region Inspector

	[SerializeField]
	private Transform prizePos = null;

	[SerializeField]
	private Rigidbody chair = null;

	[SerializeField]
	private FreeGiftItem freeGiftPrefab = null;

	#endregion

	private GatyaSubPanel panel;
	private GameObject currentPrize;
	private bool canTap;

	private void Start()
	{
		panel = SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().GetSubPanel(ResultSubPanelEnum.Gatya) as GatyaSubPanel;
		panel.SetGatyaDirector(this);
	}

	public void StartDirection(bool isGatya)
	{
		canTap = false;
		if (!isGatya)
		{
			currentPrize = Instantiate(freeGiftPrefab, prizePos.position, prizePos.rotation).gameObject;
		}
		else
		{
			GatyaUnlockData data = SingletonMonoBehaviour<PlayerMgr>.Instance.GetAndUnlockBikeOrDriver();
			if (data.isBike)
			{
				currentPrize = Instantiate(data.bikePrefab, prizePos.position, prizePos.rotation);
				currentPrize.GetComponentInChildren<Player>().InitGatya();
			}
			else
			{
				currentPrize = Instantiate(data.humanPrefab, prizePos.position, prizePos.rotation);
				currentPrize.GetComponentInChildren<PlayerHuman>().InitGatya(chair);
			}
		}
		// Later, since GatyaSubPanel.OnOpen hides its UI right after this call.
		StartCoroutine(coroutineStartUIFadeIn());
	}

	private IEnumerator coroutineStartUIFadeIn()
	{
		yield return new WaitForSeconds(UIFadeInDelay);
		panel.StartUIFadeIn();
	}

	public void OnEndUIFadeIn()
	{
		canTap = true;
	}

	public void OnTapScreen()
	{
		if (!canTap)
		{
			return;
		}
		canTap = false;
		panel.StartUIFadeOut();
	}

	public void OnEndUIFadeOut()
	{
		Destroy(currentPrize);
		panel.EndDirection();
	}
}
