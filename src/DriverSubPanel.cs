/*
 * Builds two picker lists, bikes and drivers, from PlayerParamMgr data and shows the summed speed,
 * handling and riding levels of the current pair. The player can choose an unlocked entry or start
 * a purchase for a locked one. OnOpen builds both lists once and then scrolls each picker to the
 * bike and driver indices saved in PlayerMgr. The picker's select callbacks store currentBikeItem
 * or currentDriverItem, and the decide buttons act on that stored item, so a selection must come
 * before a decide press. Unlock notifications either patch one item in place or clear both lists
 * so they are rebuilt at the next open. Both lists share the same add, scroll and remove helpers.
 */
using UnityEngine;
using System;
using Picker;

public class DriverSubPanel : SubPanelBase
{
    /// <summary>
    /// Also read by OnUnLockBike and OnUnLockDriver, which do nothing while it is false because no
    /// items exist to update.
    /// </summary>
    private bool initialized=false;

    [SerializeField]
    private ParamRedLight speedParamTotal;
    [SerializeField]
    private ParamRedLight handlingParamTotal;
    [SerializeField]
    private ParamRedLight ridingParamTotal;

    [SerializeField]
    private PickerScrollRect bikeScrollRect;
    [SerializeField]
    private PickerLayoutGroup bikeLayoutGroup;
    [SerializeField]
    private PickerScrollRect driverScrollRect;
    [SerializeField]
    private PickerLayoutGroup driverLayoutGroup;
    [SerializeField]
    private PlayerParamItem driverItemPrefab;

    /// <summary>
    /// AddItemToPicker picks one of these as an item's sizeDelta from the scroll rect's axis: 60x25
    /// for a vertical picker and 234x100 for any other.
    /// </summary>
    readonly Vector2 verticalItemSize = new Vector2(60, 25);
    readonly Vector2 horizontalItemSize = new Vector2(234, 100);

    /// <summary>
    /// Null until the picker reports a selection. OnSelectBikeOrDriver tolerates null here, but the
    /// decide handlers read info from these without a check.
    /// </summary>
    private PlayerParamItem currentBikeItem;
    private PlayerParamItem currentDriverItem;
    [SerializeField]
    private PlayerDecideButton bikeDecideButton;
    [SerializeField]
    private PlayerDecideButton driverDecideButton;

    public override void OnOpen()
    {
        base.OnOpen();

        // Items are built once; OnUnLockBike and OnUnLockDriver clear this flag so the next open
        // rebuilds both lists.
        if (!initialized)
        {
            initialized = true;

            initBikeItem();
            initDriverItem();
        }

        // The saved index is matched against each item's Index, not its child position. If no item
        // matches, for example because the saved entry is hidden, the picker is not scrolled.
        ScrollBike(SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayerIndex());
        ScrollDriver(SingletonMonoBehaviour<PlayerMgr>.Instance.GetHumanIndex());
    }

    /// <summary>
    /// Sums the levels of the selected bike and driver. For example, bike speed 3 plus driver speed
    /// 2 lights 5 on the speed meter. The Unity bool test is false for a null or destroyed item, so
    /// a missing side adds zero.
    /// </summary>
    private void OnSelectBikeOrDriver()
    {
        int speed = 0;
        int handling = 0;
        int riding = 0;

        if (currentBikeItem)
        {
            speed += currentBikeItem.info.SpeedLevel;
            handling += currentBikeItem.info.HandlingLevel;
            riding += currentBikeItem.info.RidingLevel;
        }
        if (currentDriverItem)
        {
            speed += currentDriverItem.info.SpeedLevel;
            handling += currentDriverItem.info.HandlingLevel;
            riding += currentDriverItem.info.RidingLevel;
        }

        speedParamTotal.SetLight(speed, false, true);
        handlingParamTotal.SetLight(handling, false, true);
        ridingParamTotal.SetLight(riding, false, true);
    }

    /* ======================== Bike ==============================*/

    private void initBikeItem()
    {
        // dispIndex counts only the entries actually shown, while i stays the data index. When the
        // GOBLIN bike is skipped, every later entry gets a DispIndex one less than its Index.
        int dispIndex = 0;
        for (int i = 0; i < SingletonMonoBehaviour<PlayerParamMgr>.Instance.GetPlayerParamCount(); i++)
        {
            // The GOBLIN bike stays out of the list while it is locked. It appears only after
            // OnUnLockBike clears both lists and the next open rebuilds them.
            if (i == (int)PlayerType.GOBLIN && !SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayerUnlock(i))
            {
                continue;
            }

            var param = SingletonMonoBehaviour<PlayerParamMgr>.Instance.GetPlayerParam(i);
            LevelInfo levelInfo = SingletonMonoBehaviour<PlayerParamMgr>.Instance.GetPlayerLevelInfo(i);
            PlayerParamInfo info = new PlayerParamInfo();
            info.Name = param.name;
            info.Sprite = SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayerThumb(i);
            info.LockedSprite = SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayerLockedThumb(i);
            info.SpeedLevel = levelInfo.SpeedLevel;
            info.HandlingLevel = levelInfo.HandlingLevel;
            info.RidingLevel = levelInfo.RidingLevel;
            info.LockState = checkBikeLockState(i, param);
            info.Index = i;
            info.DispIndex = dispIndex;
            // This holds store product data such as the price, and it may be null.
            // OnSelectBikeItem checks it before showing the price.
            info.PurchaseInfo = SingletonMonoBehaviour<PurchaseMgr>.Instance.GetProductInfo(param.purchaseProductID);
            AddBikeItem(info);
            dispIndex++;
        }
    }

    /// <summary>
    /// Checks run in order: the unlock flag, then a purchase record, then product availability. A
    /// bought product is therefore reported as Unlock even while it is still offered for sale.
    /// </summary>
    private PlayerLockState checkBikeLockState(int index, PlayerParam param)
    {
        bool isUnlock = SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayerUnlock(index);
        if (isUnlock)
        {
            return PlayerLockState.Unlock;
        }

        PurchaseInfo purchaseInfo = SingletonMonoBehaviour<PurchaseMgr>.Instance.GetPurchaseInfo(param.purchaseProductID);
        if (purchaseInfo != null)
        {
            // 購入済み(まだアンロックされてない)
            return PlayerLockState.Unlock;
        }

        ProductInfo productInfo = SingletonMonoBehaviour<PurchaseMgr>.Instance.GetProductInfo(param.purchaseProductID);
        if (productInfo != null)
        {
            // 購入可能
            return PlayerLockState.LockCanBuy;
        }

        // productInfo == nulll  ==> 価格が取得してないとか販売不可
        return PlayerLockState.LockCannotBuy;
    }

    private void AddBikeItem(PlayerParamInfo info)
    {
        AddItemToPicker(bikeScrollRect, bikeLayoutGroup, info);
    }

    /// <summary>
    /// Searches the children for the item whose data Index matches, and passes that child's
    /// position to ScrollTo. Nothing happens if no child matches.
    /// </summary>
    private void ScrollBike(int index)
    {
        for (int i = 0; i < bikeLayoutGroup.transform.childCount; i++)
        {
            Transform child = bikeLayoutGroup.transform.GetChild(i);
            PlayerParamItem item = child.GetComponent<PlayerParamItem>();
            if (item.info.Index == index)
            {
                ScrollTo(this.bikeScrollRect, this.bikeLayoutGroup, i);
                break;
            }
        }
    }


    /// <summary>
    /// Called with the picked item's GameObject. The button shows Decided when the item is the
    /// saved bike, and otherwise a state derived from its lock state. The price text is set
    /// whenever product data exists, whatever the lock state.
    /// </summary>
    public void OnSelectBikeItem(GameObject obj)
    {
        this.currentBikeItem = obj.GetComponent<PlayerParamItem>();
        this.OnSelectBikeOrDriver();
        SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SEType.TITLE_SWIPE);
        if (this.currentBikeItem.info.Index == SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayerIndex())
        {
            this.bikeDecideButton.SetButtonState(DecideButtonState.Decided);
        }
        else
        {
            var bikeLock = this.currentBikeItem.info.LockState;
            var buttonState = convertPlayerLockState2DecideButtonState(bikeLock);
            this.bikeDecideButton.SetButtonState(buttonState);
            if (this.currentBikeItem.info.PurchaseInfo != null)
            {
                this.bikeDecideButton.SetText(this.currentBikeItem.info.PurchaseInfo.price);
            }
        }
    }

    /// <summary>
    /// An unknown lock state is logged and falls back to Unlocked, so the button still works as a
    /// plain choice.
    /// </summary>
    private DecideButtonState convertPlayerLockState2DecideButtonState(PlayerLockState playerLock)
    {
        DecideButtonState buttonState;
        switch (playerLock)
        {
            case PlayerLockState.Unlock:
                buttonState = DecideButtonState.Unlocked;
                break;
            case PlayerLockState.LockCanBuy:
                buttonState = DecideButtonState.LockedCanBuy;
                break;
            case PlayerLockState.LockCannotBuy:
                buttonState = DecideButtonState.LockedCannnotBuy;
                break;
            default:
                Debug.LogError("unkown lock state " + playerLock);
                buttonState = DecideButtonState.Unlocked;
                break;
        }
        return buttonState;
    }


    public void OnPressBikeDecideButton()
    {
        // Recentres the picker on the current item first. Only the Unlocked and LockedCanBuy
        // states act; Decided and LockedCannnotBuy presses only scroll.
        ScrollBike(currentBikeItem.info.Index);
        if (this.bikeDecideButton.state == DecideButtonState.Unlocked)
        {
            this.bikeDecideButton.SetButtonState(DecideButtonState.Decided);
            this.currentBikeItem.StartFlash();
            SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SEType.TITLE_DESIDE);
            // Saves the choice in PlayerMgr. A later OnSelectBikeItem compares against this index
            // to show Decided.
            SingletonMonoBehaviour<PlayerMgr>.Instance.SetPlayerIndex(this.currentBikeItem.info.Index);
            this.OnClickSound();
        }
        else if (this.bikeDecideButton.state == DecideButtonState.LockedCanBuy)
        {
            buyBikeItem(currentBikeItem.info);
        }
    }

    /// <summary>
    /// PurchaseInfo is non-null here: the only caller reaches this through LockedCanBuy, which
    /// checkBikeLockState returns only when the same GetProductInfo lookup that filled PurchaseInfo
    /// found a product.
    /// </summary>
    private void buyBikeItem(PlayerParamInfo paramInfo)
    {
        Debug.Log("Billing Bike Item " + paramInfo.PurchaseInfo.productID);
        SingletonMonoBehaviour<PurchaseMgr>.Instance.PurchaseProduct(paramInfo.PurchaseInfo.productID);
    }

    public void OnUnLockBike(int index)
    {
        // Before the first build there are no items to update; the next OnOpen builds them from
        // the current unlock data anyway.
        if (initialized)
        {
            if (index == (int)PlayerType.GOBLIN)
            {
                initialized = false;
                DeleteAllDriverItem();
                DeleteAllBikeItem();
                // 次回起動時に作成
            }
            else
            {
                // For any other bike, the matching item is switched to Unlock and redrawn.
                // Reselecting it refreshes the decide button and the total meters.
                for (int i = 0; i < bikeLayoutGroup.transform.childCount; i++)
                {
                    Transform child = bikeLayoutGroup.transform.GetChild(i);
                    PlayerParamItem item = child.GetComponent<PlayerParamItem>();
                    if (item.info.Index == index)
                    {
                        item.info.LockState = PlayerLockState.Unlock;
                        item.ApplyInfo();
                        this.OnSelectBikeItem(item.gameObject);
                        break;
                    }
                }
            }
        }
    }

    private void DeleteAllBikeItem()
    {
        // Runs until childCount reaches zero; it relies on RemoveItem destroying immediately so
        // childCount shrinks each pass.
        while (bikeLayoutGroup.transform.childCount > 0)
        {
            // Index 0 is always removed, because the remaining children shift down after each
            // destroy.
            DeleteBikeItem(0);
        }
    }

    private void DeleteBikeItem(int index)
    {
        RemoveItem(bikeScrollRect, bikeLayoutGroup, index);
    }

    #region============================ Driver ===========================
    /// <summary>
    /// Mirrors initBikeItem for drivers, using human data. The EADY driver is left out while
    /// locked, and the same DispIndex offset applies to later entries.
    /// </summary>
    private void initDriverItem()
    {
        int dispIndex = 0;
        for (int i = 0; i < SingletonMonoBehaviour<PlayerParamMgr>.Instance.GetHumanParamCount(); i++)
        {
            if (i == (int)HumanType.EADY && !SingletonMonoBehaviour<PlayerMgr>.Instance.GetDriverUnlock(i))
            {
                continue;
            }

            var param = SingletonMonoBehaviour<PlayerParamMgr>.Instance.GetHumanParam(i);
            LevelInfo levelInfo = SingletonMonoBehaviour<PlayerParamMgr>.Instance.GetHumanLevelInfo(i);
            PlayerParamInfo info = new PlayerParamInfo();
            info.Name = param.name;
            info.Sprite = SingletonMonoBehaviour<PlayerMgr>.Instance.GetHumanThumb(i);
            info.LockedSprite = SingletonMonoBehaviour<PlayerMgr>.Instance.GetHumanLockedThumb(i);
            info.SpeedLevel = levelInfo.SpeedLevel;
            info.HandlingLevel = levelInfo.HandlingLevel;
            info.RidingLevel = levelInfo.RidingLevel;
            info.LockState = checkDriverLockState(i, param);
            info.Index = i;
            info.DispIndex = dispIndex;
            info.PurchaseInfo = SingletonMonoBehaviour<PurchaseMgr>.Instance.GetProductInfo(param.purchaseProductID);

            AddDriverItem(info);
            dispIndex++;
        }
    }

    /// <summary>
    /// Uses the same three-step order as checkBikeLockState, but reads the driver unlock flag.
    /// </summary>
    private PlayerLockState checkDriverLockState(int index, HumanParam param)
    {
        bool isUnlock = SingletonMonoBehaviour<PlayerMgr>.Instance.GetDriverUnlock(index);
        if (isUnlock)
        {
            return PlayerLockState.Unlock;
        }

        PurchaseInfo purchaseInfo = SingletonMonoBehaviour<PurchaseMgr>.Instance.GetPurchaseInfo(param.purchaseProductID);
        if (purchaseInfo != null)
        {
            // 購入済み(まだアンロックされてない)
            return PlayerLockState.Unlock;
        }

        ProductInfo productInfo = SingletonMonoBehaviour<PurchaseMgr>.Instance.GetProductInfo(param.purchaseProductID);
        if (productInfo != null)
        {
            // 購入可能
            return PlayerLockState.LockCanBuy;
        }

        // productInfo == nulll  ==> 価格が取得してないとか販売不可
        return PlayerLockState.LockCannotBuy;
    }

    private void AddDriverItem(PlayerParamInfo info)
    {
        AddItemToPicker(driverScrollRect, driverLayoutGroup, info);
    }

    /// <summary>
    /// Like ScrollBike, this matches on data Index and scrolls by child position.
    /// </summary>
    private void ScrollDriver(int index)
    {
        for (int i = 0; i < driverLayoutGroup.transform.childCount; i++)
        {
            Transform child = driverLayoutGroup.transform.GetChild(i);
            PlayerParamItem item = child.GetComponent<PlayerParamItem>();
            if (item.info.Index == index)
            {
                ScrollTo(this.driverScrollRect, this.driverLayoutGroup, i);
                break;
            }
        }
    }

    /// <summary>
    /// Unlike the bike handler, the swipe sound plays before the totals update. The button state
    /// and price rules are the same as for bikes.
    /// </summary>
    public void OnSelectDriverItem(GameObject obj)
    {
        this.currentDriverItem = obj.GetComponent<PlayerParamItem>();
        SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SEType.TITLE_SWIPE);
        this.OnSelectBikeOrDriver();
        if (this.currentDriverItem.info.Index == SingletonMonoBehaviour<PlayerMgr>.Instance.GetHumanIndex())
        {
            this.driverDecideButton.SetButtonState(DecideButtonState.Decided);
        }
        else
        {
            var driverLock = this.currentDriverItem.info.LockState;
            var buttonState = convertPlayerLockState2DecideButtonState(driverLock);
            this.driverDecideButton.SetButtonState(buttonState);
            if (this.currentDriverItem.info.PurchaseInfo != null)
            {
                this.driverDecideButton.SetText(this.currentDriverItem.info.PurchaseInfo.price);
            }
        }
    }


    public void OnPressDriverDecideButton()
    {
        // Only the Unlocked and LockedCanBuy states act. SetHumanIndex saves the choice that
        // OnSelectDriverItem compares against.
        ScrollDriver(currentDriverItem.info.Index);
        if (this.driverDecideButton.state == DecideButtonState.Unlocked)
        {
            this.driverDecideButton.SetButtonState(DecideButtonState.Decided);
            this.currentDriverItem.StartFlash();
            SingletonMonoBehaviour<SoundEffectMgr>.Instance.Set(SEType.TITLE_DESIDE);
            SingletonMonoBehaviour<PlayerMgr>.Instance.SetHumanIndex(this.currentDriverItem.info.Index);
        }
        else if (this.driverDecideButton.state == DecideButtonState.LockedCanBuy)
        {
            buyDriverItem(currentDriverItem.info);
        }
    }

    private void buyDriverItem(PlayerParamInfo paramInfo)
    {
        // As with bikes, PurchaseInfo is non-null because LockedCanBuy implies a product was
        // found.
        Debug.Log("Billing Driver Item " + paramInfo.PurchaseInfo.productID);
        SingletonMonoBehaviour<PurchaseMgr>.Instance.PurchaseProduct(paramInfo.PurchaseInfo.productID);
    }

    public void OnUnLockDriver(int index)
    {
        if (initialized)
        {
            // The EADY rider is not in the list yet: both lists are rebuilt at the next open, as for
            // the GOBLIN bike.
            if (index == (int)HumanType.EADY)
            {
                initialized = false;
                DeleteAllDriverItem();
                DeleteAllBikeItem();
                return;
            }
            // Any other driver is updated in place and reselected so the button and meters follow
            // the new state.
            for (int i = 0; i < driverLayoutGroup.transform.childCount; i++)
            {
                Transform child = driverLayoutGroup.transform.GetChild(i);
                PlayerParamItem item = child.GetComponent<PlayerParamItem>();
                if (index == item.info.Index)
                {
                    item.info.LockState = PlayerLockState.Unlock;
                    item.ApplyInfo();
                    this.OnSelectDriverItem(item.gameObject);
                    break;
                }
            }
        }
    }

    private void DeleteAllDriverItem()
    {
        // Relies on RemoveItem destroying immediately, so childCount drops on each pass.
        while (driverLayoutGroup.transform.childCount > 0)
        {
            DeleteDriverItem(0);
        }
    }

    private void DeleteDriverItem(int index)
    {
        RemoveItem(driverScrollRect, driverLayoutGroup, index);
    }
    #endregion

    /* ===================== common ================*/

    void AddItemToPicker(PickerScrollRect scrollRect, PickerLayoutGroup layoutGroup, PlayerParamInfo info)
    {
        // Both lists are built from driverItemPrefab.
        PlayerParamItem newItem = GameObject.Instantiate(driverItemPrefab);
        newItem.SetInfo(info);

        PickerItem pickerItem = newItem.GetComponent<PickerItem>();
        RectTransform rt = pickerItem.GetComponent<RectTransform>();
        rt.sizeDelta = scrollRect.layout == RectTransform.Axis.Vertical?verticalItemSize:horizontalItemSize;

        // The local transform is reset after reparenting so the layout group alone decides where
        // the item goes.
        newItem.transform.SetParent(layoutGroup.gameObject.transform);
        newItem.transform.localPosition = Vector3.zero;
        newItem.transform.localRotation = Quaternion.identity;
        newItem.transform.localScale = Vector3.one;
        // Each add relayouts and jumps to the last item. OnOpen's scroll afterwards moves the
        // picker to the saved entry.
        scrollRect.UpdateLayout();
        scrollRect.ScrollTo(scrollRect.lastItemPosition, true);
    }

    void ScrollTo(PickerScrollRect scrollRect, PickerLayoutGroup layoutGroup, int index)
    {
        // index is a child position, not info.Index. The scroll passes false where AddItemToPicker
        // passes true.
        Transform child = layoutGroup.transform.GetChild(index);
        if(child!=null)
        {
            PickerItem pickerItem = child.GetComponent<PickerItem>();
            scrollRect.ScrollTo(pickerItem, false);
        }
    }

    public void RemoveItem(PickerScrollRect scrollRect, PickerLayoutGroup layoutGroup, int index)
    {
        GameObject child = layoutGroup.transform.GetChild(index).gameObject;
        if(child!=null)
        {
            // DestroyImmediate removes the child at once, which the delete-all loops rely on to
            // end. The picker then relayouts and snaps to the nearest item.
            GameObject.DestroyImmediate(child);
            scrollRect.UpdateLayout();
            scrollRect.ScrollToNearItem(true);
        }
    }
}

/// <summary>
/// Display data for one picker item: its levels, lock state and product.
/// </summary>
public class PlayerParamInfo
{
    /// <summary>
    /// Filled once per list entry by initBikeItem or initDriverItem. Only LockState changes after
    /// that, through the unlock handlers.
    /// </summary>
    public Sprite Sprite;
    public Sprite LockedSprite;
    public string Name;
    public int SpeedLevel;
    public int HandlingLevel;
    public int RidingLevel;
    public PlayerLockState LockState;
    /// <summary>
    /// Data index into PlayerParamMgr. DispIndex is the position among shown entries, which is
    /// lower after a hidden entry.
    /// </summary>
    public int Index;
    public int DispIndex;
    /// <summary>
    /// Store product data, possibly null, used for the price text and the purchase product ID.
    /// </summary>
    public ProductInfo PurchaseInfo;

    public bool Locked
    {
        get
        {
            // True for both locked states and false only for Unlock.
            return LockState == PlayerLockState.LockCanBuy || LockState == PlayerLockState.LockCannotBuy;
        }
    }
}
