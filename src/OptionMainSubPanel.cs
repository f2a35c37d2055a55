/*
 * Main page of the title option panel: sound effect and music on/off pairs, language buttons,
 * navigation to the credit and serial ID pages, and product restore. Each OnOpen looks up the
 * parent option panel, copies the mute states from the audio managers into local flags, recolours
 * the pairs and highlights the current language. The button handlers then keep those flags and the
 * managers in step, acting only when the state actually changes. Language buttons map by position
 * through langDic.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/*====================== opption main =====================*/

public class OptionMainSubPanel : SubPanelBase
{
    [SerializeField]
    private GameObject SerialIDButtonParent;
    private OptionSubPanel parentPanel;

    [SerializeField]
    private GameObject restoreButton;

    [SerializeField]
    private GameObject serialIDButton;

    /* SE On/Off*/
    [SerializeField]
    private Button SEButtonOn;
    [SerializeField]
    private Button SEButtonOff;
    /* BGM On/Off*/
    [SerializeField]
    private Button BGMButtonOn;
    [SerializeField]
    private Button BGMButtonOff;
    private bool isMuteBGM;
    private bool isMuteSE;
    [SerializeField]
    private Color disableButtonColor;

    [SerializeField]
    private Button[] languageButtons;

    /// <summary>
    /// Keys are language button positions, 0 to 3, and values are the languages they select.
    /// </summary>
    private Dictionary<int, LanguageType> langDic;

    public OptionMainSubPanel()
    {
        var dict = new Dictionary<int, LanguageType>();
        dict.Add(0, LanguageType.English);
        dict.Add(1, LanguageType.Japanese);
        dict.Add(2, LanguageType.Chinese);
        dict.Add(3, LanguageType.Vietnamese);
        this.langDic = dict;
    }

    void Start()
    {
        //シリアルID機能はサーバーから相談なしに切られたので非表示中
        SerialIDButtonParent.SetActive(false);

        SingletonMonoBehaviour<SettingFromWebMgr>.Instance.GetInt((num)=>{
            if(num==1){
            }
        });
    }

    public override void OnOpen()
    {
        base.OnOpen();

        // Navigation handlers use this, so they need an OnOpen first.
        this.parentPanel = (OptionSubPanel)SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<TitlePanel>().GetSubPanel(TitlePanel.SubPanelEmum.Option);
        this.initSEBGM();

        initPCButtons();
        initLanguageButton();
    }

    private void initPCButtons()
    {
        // Both buttons are hidden again on every open.
        serialIDButton.SetActive(false);
        restoreButton.SetActive(false);
    }

    /* ============= imperfectly press call back =========*/

    public void OnPressSerialIDButton()
    {
        this.parentPanel.CloseSubPanel((int)OptionSubPanel.OptionSubPanelEnum.Main);
        this.parentPanel.OpenSubPanel((int)OptionSubPanel.OptionSubPanelEnum.SerialID);
        this.OnClickSound();
    }

    public void OnPressCreditButton()
    {
        this.parentPanel.CloseSubPanel((int)OptionSubPanel.OptionSubPanelEnum.Main);
        this.parentPanel.OpenSubPanel((int)OptionSubPanel.OptionSubPanelEnum.Credit);
        this.OnClickSound();
    }

    /* ============= SE / BGM ============================*/
    private void initSEBGM()
    {
        // The local flags are the source the handlers test. The on button is on the left and is
        // white when not muted.
        this.isMuteBGM = SingletonMonoBehaviour<BGMMgrEx>.Instance.GetIsMute();
        this.SetToggle(!this.isMuteBGM, this.BGMButtonOn, this.BGMButtonOff);
        this.isMuteSE = SingletonMonoBehaviour<SoundEffectMgr>.Instance.GetIsMute();
        this.SetToggle(!this.isMuteSE, this.SEButtonOn, this.SEButtonOff);
    }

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
    public void OnPressSEButtonOn()
    {
        // Acts only on a real change, so repeated presses do not re-mute or replay the click. The
        // mute setting goes to both the 2D and 3D effect managers.
        if (this.isMuteSE)
        {
            this.isMuteSE = false;
            SingletonMonoBehaviour<SoundEffectMgr>.Instance.SetMute(this.isMuteSE);
            SingletonMonoBehaviour<SoundEffect3DMgr>.Instance.SetMute(this.isMuteSE);
            this.SetToggle(true, this.SEButtonOn, this.SEButtonOff);
            this.OnClickSound();
        }
    }
    public void OnPressSEButtonOff()
    {
        if (!this.isMuteSE)
        {
            this.isMuteSE = true;
            SingletonMonoBehaviour<SoundEffectMgr>.Instance.SetMute(this.isMuteSE);
            SingletonMonoBehaviour<SoundEffect3DMgr>.Instance.SetMute(this.isMuteSE);
            this.SetToggle(false, this.SEButtonOn, this.SEButtonOff);
            this.OnClickSound();
        }
    }
    public void OnPressBGMButtonOn()
    {
        // Same change-only rule for music, applied through BGMMgrEx.
        if (this.isMuteBGM)
        {
            this.isMuteBGM = false;
            SingletonMonoBehaviour<BGMMgrEx>.Instance.SetIsMute(this.isMuteBGM);
            this.SetToggle(true, this.BGMButtonOn, this.BGMButtonOff);
            this.OnClickSound();
        }
    }
    public void OnPressBGMButtonOff()
    {
        if (!this.isMuteBGM)
        {
            this.isMuteBGM = true;
            SingletonMonoBehaviour<BGMMgrEx>.Instance.SetIsMute(this.isMuteBGM);
            this.SetToggle(false, this.BGMButtonOn, this.BGMButtonOff);
            this.OnClickSound();
        }
    }

    /*============================ Language Setting ===========================*/

    private void initLanguageButton()
    {
        var currentLanguageType = SingletonMonoBehaviour<LocalizeMgr>.Instance.CurrentLanguageType;
        int langIndex = 0;
        // The check uses the language's numeric value as a key, and the loop then finds the key
        // whose value matches. If the check fails, the button colours are left as they are. If it
        // passes but no value matches, button 0 is highlighted.
        if(this.langDic.ContainsKey((int)currentLanguageType))
        {
            foreach(var pair in this.langDic)
            {
                if(currentLanguageType == pair.Value)
                {
                    langIndex = pair.Key;
                    break;
                }
            }
            setVisibleLanguageButton(langIndex);
        }
    }

    public void OnPressLanguageButton(int langIndex)
    {
        // langIndex comes from the pressed button. A value outside 0 to 3 throws
        // KeyNotFoundException before anything is saved.
        var lang = this.langDic[langIndex];
        Debug.Log("Set Language type : "+ lang);
        SingletonMonoBehaviour<LocalizeMgr>.Instance.SetAndSaveLanguageType(lang);
        setVisibleLanguageButton(langIndex);
    }

    private void setVisibleLanguageButton(int index)
    {
        for(int i = 0; i<this.languageButtons.Length; i++)
        {
            var button = this.languageButtons[i];
            // Only the button at index is white. An index past the array leaves every button in
            // the disabled colour.
            button.image.color = (i==index)?Color.white:this.disableButtonColor;
        }
    }

    public void OnPressRestoreButton()
    {
        // Restore is delegated to PurchaseMgr; this panel does not update its own state after the
        // call.
        SingletonMonoBehaviour<PurchaseMgr>.Instance.RestoreProducts();
    }
}
