/*
 * Drives the screen layer of a presentation run by a GatyaDirection. SetGatyaDirector and
 * SetCurrentDirectionType must be called before OnOpen, which starts the director and hides the
 * animated UI. Fade and tap events are forwarded to the director. The Animator's integer "State"
 * goes 0 to hide, 1 to fade in and 2 to fade out. Closing after a run whose flag is false reports
 * a free gift to RewardMgr.
 */
using UnityEngine;

public class GatyaSubPanel : SubPanelBase
{
	/// <summary>
	/// Degrees per second about the z axis, applied each frame while fading in.
	/// </summary>
	private const float HikariRotSpeed = 30f;
	private GatyaDirection director = null;
	[SerializeField]
	private Animator anim = null;
	[SerializeField]
	private GameObject hikariImage = null;
    [SerializeField]
    private Sprite freeGiftSprite = null;
	/// <summary>
	/// Set only by the UI state methods. Update reads it to decide whether the image rotates.
	/// </summary>
	private GatyaPanelState state = GatyaPanelState.None;
    private bool currentDirectionIsGatya;


	public override void OnOpen()
	{
		base.OnOpen();
		director.StartDirection(currentDirectionIsGatya);
		initUIAnim();
	}

    public override void OnClose()
	{
		base.OnClose();

        if (!currentDirectionIsGatya){
            // The free gift is reported on close, so it is recorded once the panel is dismissed.
            SingletonMonoBehaviour<RewardMgr>.Instance.OnGetFreeGift();
        }
	}

    public void SetCurrentDirectionType(bool typeIsGatya){
        currentDirectionIsGatya = typeIsGatya;
    }


	public void SetGatyaDirector(GatyaDirection _director)
	{
		director = _director;
	}

	public void OnTapScreen()
	{
		director.OnTapScreen();
	}

	public void EndDirection()
	{
		// Returns the result panel to its main page by closing this page first, then opening main.
		SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().CloseSubPanel((int)ResultSubPanelEnum.Gatya);
		SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().OpenSubPanel((int)ResultSubPanelEnum.Main);
	}

	//================================================================
	// UI
	//================================================================
	private void initUIAnim()
	{
		SetState(GatyaPanelState.Hide);
		SetAnimState(0);
		// The animated object stays inactive until StartUIFadeIn turns it on.
		anim.gameObject.SetActive(false);
	}

	public void StartUIFadeIn()
	{
		anim.gameObject.SetActive(true);
		SetState(GatyaPanelState.FadeIn);
		SetAnimState(1);
	}

	public void StartUIFadeOut()
	{
		SetState(GatyaPanelState.FadeOut);
		SetAnimState(2);
	}

	public void OnEndFadeIn()
	{
		director.OnEndUIFadeIn();
	}

	public void OnEndFadeOut()
	{
		director.OnEndUIFadeOut();
	}

	void Update()
	{
		// 後光回転
		if (state == GatyaPanelState.FadeIn)
		{
			// At 30 degrees per second, a frame of 0.02 s turns the image 0.6 degrees.
			hikariImage.transform.Rotate(Vector3.forward, HikariRotSpeed * Time.deltaTime);
		}
		return;
	}

	private void SetState(GatyaPanelState nextState)
	{
		state = nextState;
	}

	private void SetAnimState(int num)
	{
		anim.SetInteger("State", num);
	}

	// 定義
	public enum GatyaPanelState
	{
		None = 0,
		Hide = 1,
		FadeIn = 2,
		FadeOut = 3,
	}
}
