using UnityEngine;

/// <summary>
/// Credits page inside the option panel; closing returns to the main option page.
/// </summary>
public class CreditSubPanel2 : SubPanelBase
{
    [SerializeField]
    private GameObject SerialIDButtonParent;
    private OptionSubPanel parentPanel;

    void Start()
    {
    }

    public override void OnOpen()
    {
        base.OnOpen();
        this.parentPanel = (OptionSubPanel)SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<TitlePanel>().GetSubPanel(TitlePanel.SubPanelEmum.Option);
    }

    /* ============= imperfectly press call back =========*/
    public void CloseSelf()
    {
        // Index 2 is this credits page and 0 the main option page.
        this.parentPanel.CloseSubPanel(2);
        this.parentPanel.OpenSubPanel(0);
        this.OnClickSound();
    }
}
