/*
 * Shows Everyplay recording controls: either a not-supported text or the supported controls, plus
 * an on/off pair that reflects EveryPlayMgr.AutoRecord. The contents are refreshed on open from
 * IsSupported, and again whenever Everyplay raises ReadyForRecording. That handler is attached
 * when the parent panel opens and removed when this object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class EveryplaySubPanel : SubPanelBase
{

    [SerializeField]
    private Text EveryPlayNotSupportText;
    [SerializeField]
    private GameObject EveryPlaySupportedParent;

    [SerializeField]
    private Color disableButtonColor;

    [SerializeField]
    private Button recOnButton;
    [SerializeField]
    private Button recOffButton;

    public override void OnOpenParentPanel()
    {
        base.OnOpenParentPanel();
        initEveryplayOnOpen();
    }

    private void initEveryplayOnOpen()
    {
        // Subscribed once however often the parent opens; updateEveryPlayPanelInfos runs when
        // Everyplay reports readiness.
        Everyplay.ReadyForRecording -= updateEveryPlayPanelInfos;
        Everyplay.ReadyForRecording += updateEveryPlayPanelInfos;
    }

    private void OnDestroy()
    {
        Everyplay.ReadyForRecording -= updateEveryPlayPanelInfos;
    }

    private void updateEveryPlayPanelInfos(bool isEnable)
    {
        updateRecordButtonToggle(SingletonMonoBehaviour<EveryPlayMgr>.Instance.AutoRecord);
        // isEnable picks which of the two children is visible. The not-supported text and the
        // controls are never both shown.
        EveryPlayNotSupportText.gameObject.SetActive(!isEnable);
        EveryPlaySupportedParent.SetActive(isEnable);

        bool recordingState = SingletonMonoBehaviour<EveryPlayMgr>.Instance.AutoRecord;
        initOnOffToggle(recordingState);
    }

    public override void OnOpen()
    {
        base.OnOpen();

        updateEveryPlayPanelInfos(SingletonMonoBehaviour<EveryPlayMgr>.Instance.IsSupported());
    }

    public void OnPressRecordingButton()
    {
        // Flips the stored auto-record setting and recolours the pair to the new value.
        bool isActive = SingletonMonoBehaviour<EveryPlayMgr>.Instance.AutoRecord;
        SingletonMonoBehaviour<EveryPlayMgr>.Instance.AutoRecord= !isActive;
        updateRecordButtonToggle(!isActive);
        OnClickSound();
    }

    public void OnPressShareButton()
    {
        SingletonMonoBehaviour<EveryPlayMgr>.Instance.ShowShareModal();
    }

    public void OnPressEveryPlayButton()
    {
        SingletonMonoBehaviour<UtilityMgr>.Instance.NavigateEveryplayPage();
    }


    private void initOnOffToggle(bool isActive)
    {
        updateRecordButtonToggle(isActive);
    }

    private void updateRecordButtonToggle(bool isActive)
    {
        SetToggle(isActive, this.recOnButton, this.recOffButton);
    }

    /// <summary>
    /// The left button, here the record-on button, is white when isLeftActive, and the other takes
    /// disableButtonColor.
    /// </summary>
    private void SetToggle(bool isLeftActive, Button left, Button right)
    {
        if (isLeftActive)
        {
            left.image.color = Color.white;
            right.image.color = this.disableButtonColor;
        }
        else
        {
            left.image.color = this.disableButtonColor;
            right.image.color = Color.white;
        }
    }
}
