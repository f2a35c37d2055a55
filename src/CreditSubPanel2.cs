/*
 * Closes the credit page of the title screen's option panel and reopens the option main page.
 * OnOpen must run before CloseSelf, because it looks up the option panel that CloseSelf uses.
 */
using UnityEngine;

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
        // The option panel is looked up again on each open, so parentPanel is null until the first
        // OnOpen.
        this.parentPanel = (OptionSubPanel)SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<TitlePanel>().GetSubPanel(TitlePanel.SubPanelEmum.Option);
    }

    /* ============= imperfectly press call back =========*/
    public void CloseSelf()
    {
        // The credit page is closed before the main page is opened, so only one of the option
        // pages is shown at a time.
        this.parentPanel.CloseSubPanel((int)OptionSubPanel.OptionSubPanelEnum.Credit);
        this.parentPanel.OpenSubPanel((int)OptionSubPanel.OptionSubPanelEnum.Main);
        this.OnClickSound();
    }
}
