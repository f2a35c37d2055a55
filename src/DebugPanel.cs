/*
 * Handles the debug buttons. Each opening hides the debug controls, and the show button toggles
 * them. The other buttons reset the save, add 500 love points, move the player, unlock every
 * driver and player entry, trigger the result screen's free gift, set the language, or pass 1000
 * to PlayerMgr's forced move.
 */
using UnityEngine;

public class DebugPanel : GUIPanel {

    [SerializeField]
    private GameObject DebugParent;

    override public void OnOpen()
    {
        base.OnOpen();
        DebugParent.SetActive(false);
    }

    public void OnPressShowButton()
    {
        DebugParent.SetActive(!DebugParent.activeSelf);
    }

    public void OnPressHideButton()
    {
        CloseSelf();
    }

    public void OnPressDelSaveButton()
    {
        SingletonMonoBehaviour<SaveMgr>.Instance.ResetSave();
    }

    public void OnPressAddLP500()
    {
        SingletonMonoBehaviour<ScoreMgr>.Instance.OnRewardLovePoint(500);
    }
    public void OnPressDead()
    {
        Player p = SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayer();
                
        // Does nothing when no player exists; otherwise it places the player at world (0, 3, 0).
        if (p)
        {
            p.transform.position = Vector3.up * 3;
        }
    }

    public void OnPressUnlockBikeAndDriverk()
    {
        // Unlocks driver and player entries 0 to count-1, using the human parameter count for
        // both.
        int num = SingletonMonoBehaviour<PlayerParamMgr>.Instance.GetHumanParamCount();
        for (int i = 0; i < num; i++)
        {
            SingletonMonoBehaviour<PlayerMgr>.Instance.SetDriverUnlock(i);
            SingletonMonoBehaviour<PlayerMgr>.Instance.SetPlayerUnlock(i);
        }
    }

    public void OnPressFreeGiftButton()
    {
        // ResultPanel ignores this call during its one-second button lock after opening.
        SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().OnPressFreeGift();
    }

    public void OnPressSetLanguage(int num)
    {
        SingletonMonoBehaviour<LocalizeMgr>.Instance.SetLanguageType((LanguageType)num);
    }

    public void OnPressMove1000m()
    {
        SingletonMonoBehaviour<PlayerMgr>.Instance.DEBUG_ForceMovePlayer(1000);
    }
}
