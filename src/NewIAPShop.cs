/*
 * Builds an in-app purchase storefront from a layout. Each anchor rectangle gets a requested pack,
 * which is replaced along its backup chain when the store reports it unpurchasable, and is
 * instantiated as a slot prefab sized by the rectangle's area. Slots are children of this object,
 * and every later step finds them again with GetComponentsInChildren rather than keeping a list.
 * While enabled, it listens for purchase and timer-end events and swaps sold non-consumable packs
 * for their backups, with out and in animations. Open and close animations share one tracked
 * routine, so starting one stops the other's loop, and Init must run, directly or through
 * OpenSlots or ShowSlots, before any slots exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NewIAPSetup;

public class NewIAPShop : MonoBehaviour 
{
    [Header("Visuals")]
    [SerializeField]private IapLayoutScriptable _layout;
    [SerializeField]private float _slotPaddingTop;
    [SerializeField]private float _slotPaddinBottom;
    [SerializeField]private float _slotPaddingRight;
    [SerializeField]private float _slotPaddingLeft;

    [Header("Animation")]
    [SerializeField]private AnimationScriptable _slotInAnimation;
    [SerializeField]private AnimationScriptable _slotOutAnimation;
    [SerializeField]private float delayBetweenSlots;

    [Header("Data")]
    [SerializeField]private IAPShopPackPrefabsScriptable[] _iapPackInfos;

    [Header("Misc")]
    [SerializeField]private IAPPackID[] _requestedIAPS;
    [SerializeField]private float _initialWaitTime;

    /// <summary>
    /// Maps each pack ID to its prefab set and purchase info. Init builds it, and later methods
    /// index it directly, so an ID without an entry throws KeyNotFoundException.
    /// </summary>
    private Dictionary<IAPPackID, IAPShopPackPrefabsScriptable> _iapPacks;

    [SerializeField]private IAPSlot _activeSlot;
    /// <summary>
    /// Holds the open or close stagger most recently handed out by GetOpenSlotsRoutine or
    /// GetCloseRoutine, so that the next one can stop it.
    /// </summary>
    private IEnumerator _animationRoutine;

    /// <summary>
    /// Only Init sets this. While it is false, OpenSlots and ShowSlots run Init instead of
    /// animating.
    /// </summary>
    private bool _initialized;

    SportsEventManager.GenericObserver itemBoughtObserver;
    SportsEventManager.GenericObserver iapTimerEnded;

    public IAPSlot ActiveSlot
    {
        set
        {
            // Assigning a non-null slot logs a PurchaseOpened event with its slot data. Assigning
            // null logs nothing.
            _activeSlot = value;

            if(_activeSlot != null)
            {
                AnalyticsManager.Instance.LogEventProduct( "NewStore", AnalyticsManager.ProductStateEnum.PurchaseOpened, _activeSlot.SlotDataInfo );
            }
        }
        get { return _activeSlot; }
    }

    public IEnumerator Init()
    {
        if(!_initialized)
        {
            // The table must exist before the loop below reads backups and prefabs from it. A
            // duplicate ID in _iapPackInfos makes Dictionary.Add throw.
            CreateIAPPackLookUpTable();

            AnchorPoints[] anchorPoints = _layout.AnchorPoints;
            List<RectTransform> slots = new List<RectTransform>(anchorPoints.Length);

            for (int i = 0; i < anchorPoints.Length; ++i)
            {
                // _requestedIAPS is indexed by anchor position, so it needs at least as many
                // entries as the layout has anchor points.
                IAPPackID idToUse = _requestedIAPS[i];

                bool found = false;

                // Walks the BackupBack chain. For example, if A is unpurchasable and backs up to
                // B, B is checked next; if B is also unpurchasable and has no backup, B is used
                // anyway.
                while (!found)
                {
                    if (PackAvailable(idToUse))
                    {
                        found = true;
                    }
                    else
                    {
                        if (_iapPacks[idToUse].BackupBack != null)
                        {
                            idToUse = _iapPacks[idToUse].BackupBack.IAPPackID;
                        }
                        else
                        {
                            found = true;
                        }
                    }
                }

                IAPSlot slot = GetIapPackInstance(idToUse, CalculateSize(anchorPoints[i]));

                // SlotID is the anchor index, and SwitchSlotRoutine uses it to read the slot's
                // rectangle back from the layout.
                slot.SlotID = i;

                slot.SetAnchorPoints(anchorPoints[i], new Vector2(_slotPaddingLeft, _slotPaddinBottom), new Vector2(_slotPaddingRight, _slotPaddingTop));
            }

            _initialized = true;
            // The slots are deactivated first. OpenSlots then sees _initialized is set and starts
            // the open animation, which also gathers inactive slots.
            HideSlots();

            OpenSlots();

            yield return null;
        }
    }

    void OnEnable()
    {
        // Both observers are stored so that OnDisable can unregister them. Each enable creates new
        // ones.
        itemBoughtObserver = SportsEventManager.AddObserver(
                () => { return "NewIAPShop"; },
                (SportsEvent        se) => 
                {
                    CheckAvailabilityOfCurrentStock();
                }, SportsEvents.ItemBought);

        iapTimerEnded = SportsEventManager.AddObserver(
            () => { return "NewIAPShop"; },
            (SportsEvent        se) =>
            {
                // The event object is cast to a string and matched as a SKU.
                ItemNowUnavailable((String)se.EventObject);
            }, SportsEvents.IAPTimeEnded);

        // Stock is also checked immediately on enable, not only when an event arrives.
        CheckAvailabilityOfCurrentStock();
    }

    void CheckAvailabilityOfCurrentStock()
    {
        IAPSlot[] currentSlots = GetComponentsInChildren<IAPSlot>();
        List<string> unavailableSKU = new List<string>();

        for (int i = 0; i < currentSlots.Length; i++)
        {
            if(_iapPacks[currentSlots[i].IAPPackID].Info != null)
            {
                // The SKU is chosen the same way throughout the class: sku_custom means the string
                // SKU field is used, and any other enum value uses its name.
                string sku = _iapPacks[currentSlots[i].IAPPackID].Info.SkuEnum == SKUEnum.sku_custom
                    ? _iapPacks[currentSlots[i].IAPPackID].Info.SKU
                    : _iapPacks[currentSlots[i].IAPPackID].Info.SkuEnum.ToString();

                if (!IAPManager.Instance.CanPurchaseProduct(sku))
                {
                    unavailableSKU.Add(sku);
                }
            }
        }

        // SKUs are collected first and handled in a second pass, so the scan of slots finishes
        // before any replacement starts.
        for (int i = 0; i < unavailableSKU.Count; i++)
        {
            ItemNowUnavailable(unavailableSKU[i]);
        }
    }

    void OnDisable()
    {
        // Unregistering is skipped when the event manager instance no longer exists, but both
        // fields are cleared either way.
        if(itemBoughtObserver != null && SportsEventManager.Instance != null)
        {
            SportsEventManager.RemoveObserver(itemBoughtObserver, SportsEvents.ItemBought);
        }

        itemBoughtObserver = null;

        if(iapTimerEnded != null && SportsEventManager.Instance != null)
        {
            SportsEventManager.RemoveObserver(iapTimerEnded, SportsEvents.IAPTimeEnded);
        }

        iapTimerEnded = null;
    }

    void ItemNowUnavailable(string sku)
    {
        IAPSlot[] currentSlots = GetComponentsInChildren<IAPSlot>();
        IAPSlot slotToUpdate = null;
        IAPPackID backup = IAPPackID.CoinChallenger;

        for (int i = 0; i < currentSlots.Length; i++)
        {
            if(_iapPacks[currentSlots[i].IAPPackID].Info != null)
            {
                string infoSku = _iapPacks[currentSlots[i].IAPPackID].Info.SkuEnum == SKUEnum.sku_custom 
                    ? _iapPacks[currentSlots[i].IAPPackID].Info.SKU 
                    : _iapPacks[currentSlots[i].IAPPackID].Info.SkuEnum.ToString();

                // Only non-consumable packs are replaced. The loop stops at the first slot whose
                // SKU matches, so a call swaps at most one slot.
                if(infoSku == sku && _iapPacks[currentSlots[i].IAPPackID].Info.NonConsumable)
                {
                    // A pack without a BackupBack keeps its slot, as Init keeps the last pack of a chain.
                    if (_iapPacks[currentSlots[i].IAPPackID].BackupBack != null)
                    {
                        slotToUpdate = currentSlots[i];
                        backup = _iapPacks[slotToUpdate.IAPPackID].BackupBack.IAPPackID;
                    }
                    break;
                }
            }
        }

        if(slotToUpdate != null)
        {
            bool found = false;

            // This is the same backup walk as in Init, but it starts from the sold pack's backup
            // rather than from the pack itself.
            while(!found)
            {
                if(PackAvailable(backup))
                {
                    found = true;
                }
                else
                {
                    if (_iapPacks[backup].BackupBack != null)
                    {
                        backup = _iapPacks[backup].BackupBack.IAPPackID;
                    }
                    else
                    {
                        found = true;
                    }
                }
            }

            StartCoroutine(SwitchSlotRoutine(slotToUpdate, backup));
        }
    }

    bool PackAvailable(IAPPackID id)
    {
        // A pack without purchase info always counts as available.
        if(_iapPacks[id].Info ==null)
        {
            return true;
        }

        string sku = _iapPacks[id].Info.SkuEnum == SKUEnum.sku_custom 
                ? _iapPacks[id].Info.SKU 
                : _iapPacks[id].Info.SkuEnum.ToString();

        if (IAPManager.Instance.CanPurchaseProduct(sku))
        {
            // Walks stop at the first available pack, so only the pack a walk settles on is
            // reported to IAPManager as seen.
            IAPManager.Instance.SawBundle(sku);
            return true;
        }

        return false;
    }

    void CreateIAPPackLookUpTable()
    {
        _iapPacks = new Dictionary<IAPPackID, IAPShopPackPrefabsScriptable>();

        for (int i = 0; i < _iapPackInfos.Length; ++i)
        {
            _iapPacks.Add(_iapPackInfos[i].IAPPackID, _iapPackInfos[i]);
        }
    }

    IAPSlot GetIapPackInstance(IAPPackID id, IAPSlotSize size)
    {
        IAPShopPackPrefabsScriptable info = _iapPacks[id];

        IAPSlot frame = null;

        switch(size)
        {
            case IAPSlotSize.Small:
            {
                frame = info.Small;
            }
            break;

            case IAPSlotSize.Wide:
            {
                frame = info.Wide;
            }
            break;

            case IAPSlotSize.Tall:
            {
                frame = info.Tall;
            }
            break;

            case IAPSlotSize.Large:
            {
                frame = info.Large;
            }
            break;
        }

        // The copy is parented to this object, which is how the GetComponentsInChildren lookups
        // find it later.
        IAPSlot inst = Instantiate(frame,transform);

        frame = inst.GetComponent<IAPSlot>();

        if(info.Info != null)
        {
            string sku = info.Info.SkuEnum == SKUEnum.sku_custom
                              ? info.Info.SKU
                              : info.Info.SkuEnum.ToString();

            frame.SlotDataInfo = sku;

            if(frame.Interactions != null)
            {
                foreach(var item in frame.Interactions)
                {
                    // The listener captures this instance and its SKU. A press raises BuyItem with
                    // the SKU and "NewStore", then logs PurchaseStarted.
                    item.onClick.AddListener(() => {

                        Debug.Log("Pressed Button: " + frame.name);
                        SportsEventManager.AddSportsEvent(SportsEvents.BuyItem, new string[] { sku, "NewStore" });
                        AnalyticsManager.Instance.LogEventProduct("NewStore", AnalyticsManager.ProductStateEnum.PurchaseStarted, sku);
                    });
                }
            }

            if (frame.Prices != null && frame.Prices.Count > 0)
            {
                // The price string is fetched once per slot and written to every price label.
                string priceString = IAPManager.Instance.GetPriceAndCurrency(sku);

                foreach(var item in frame.Prices)
                {
                    item.text = priceString;
                }
            }
        }
        else
        {
            // Packs without purchase info use their pack ID name as slot data, and their buttons
            // only log the press.
            frame.SlotDataInfo = frame.IAPPackID.ToString();

            if(frame.Interactions != null)
            {
                foreach(var item in frame.Interactions)
                {
                    item.onClick.AddListener(() => {

                        Debug.Log("Pressed Button: " + frame.name);
                    });
                }
            }
        }

        return frame;
    }

    IAPSlotSize CalculateSize(AnchorPoints anchorPoints)
    {
        float width = anchorPoints._maxX - anchorPoints._minX;
        float heigth = anchorPoints._maxY - anchorPoints._minY;

        // Area decides the size. A 1 by 0.5 rectangle gives 0.5, which is Large. A 0.5 by 0.6
        // rectangle gives 0.3 with width below height, which is Tall. A 0.5 by 0.5 rectangle
        // reaches 0.25 but has equal sides, so it falls to Small.
        float cuota = width * heigth;

        if (cuota >= 0.5f)
        {
            return IAPSlotSize.Large;
        }

        if(cuota >= 0.25f && width > heigth)
        {
            return IAPSlotSize.Wide;
        }

        if(cuota >= 0.25f && width < heigth)
        {
            return IAPSlotSize.Tall;
        }

        return IAPSlotSize.Small;
    }

    public void SwitchSlot(int slotToSwitchID, IAPPackID newPack)
    {
        // Finds the slot by SlotID and starts the swap. An unknown ID passes a null slot, and the
        // coroutine then does nothing.
        SwitchSlotRoutine(slotToSwitchID, newPack);
    }

    public void ShowSlots()
    {
        IAPSlot[] slots = GetComponentsInChildren<IAPSlot>();

        // Before Init, showing means building the slots, and Init itself ends by opening them.
        if(_initialized)
        {
            for (int i = 0; i < slots.Length; ++i)
            {
                slots[i].gameObject.SetActive(true);
            }
        }
        else
        {
            StartCoroutine(Init());
        }
    }

    public void HideSlots()
    {
        IAPSlot[] slots = GetComponentsInChildren<IAPSlot>();
        for (int i = 0; i < slots.Length; ++i)
        {
            slots[i].gameObject.SetActive(false);
        }
    }

    public void OpenSlots()
    {
        // Init calls OpenSlots again once _initialized is set, so the first call still ends in the
        // open animation.
        if(!_initialized)
        {
            StartCoroutine(Init());
        }
        else
        {
            StartCoroutine(GetOpenSlotsRoutine());
        }
    }

    public void CloseSlots()
    {
        StartCoroutine(GetCloseRoutine());
    }

    public IEnumerator GetOpenSlotsRoutine()
    {
        // Only the previous stagger loop is stopped. Per-slot animations it already started are
        // separate coroutines and keep running.
        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
        }

        _animationRoutine = OpenSlotsRoutine();
        // The enumerator is returned unstarted, and OpenSlots and CloseSlots pass it to
        // StartCoroutine.
        return _animationRoutine;
    }

    public IEnumerator GetCloseRoutine()
    {
        if (_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
        }

        _animationRoutine = CloseSlotsRoutine();
        return _animationRoutine;
    }

    void SwitchSlotRoutine(int slotToSwitchID, IAPPackID newPack)
    {
        IAPSlot[] slots = GetComponentsInChildren<IAPSlot>();
        IAPSlot slotToSwitch = null;
        for (int i = 0; i < slots.Length; ++i)
        {
            if (slots[i].SlotID == slotToSwitchID)
            {
                slotToSwitch = slots[i];
                break;
            }
        }

        StartCoroutine(SwitchSlotRoutine(slotToSwitch, newPack));
    }

    IEnumerator SwitchSlotRoutine(IAPSlot slotToSwitch, IAPPackID newPack)
    {
        if (slotToSwitch != null)
        {
            if (slotToSwitch.IsSlotActive)
            {
                // An active slot first plays its own close routine to the end.
                yield return StartCoroutine(slotToSwitch.GetCloseSlotRoutine());
            }


            int slotID = slotToSwitch.SlotID;
            // The size comes from the slot's anchor rectangle, so the replacement uses the same
            // prefab size as the slot it replaces.
            IAPSlotSize newSize = CalculateSize(_layout.AnchorPoints[slotToSwitch.SlotID]);

            yield return StartCoroutine(_slotOutAnimation.AnimationRoutine(slotToSwitch.transform));

            // The replacement is created and anchored under the same SlotID straight after the old
            // slot is destroyed.
            Destroy(slotToSwitch.gameObject);

            IAPSlot pack = GetIapPackInstance(newPack, newSize);

            pack.SlotID = slotID;
            pack.SetAnchorPoints(_layout.AnchorPoints[slotID], new Vector2(_slotPaddingLeft, _slotPaddinBottom), new Vector2(_slotPaddingRight, _slotPaddingTop));

            if (pack != null)
            {
                yield return StartCoroutine(_slotInAnimation.AnimationRoutine(pack.transform));
            }
        }
    }

    IEnumerator OpenSlotsRoutine(Action OnComplete = null)
    {
        // Inactive slots are included, and all are scaled to zero first, so none appear at full
        // size while waiting for their turn.
        IAPSlot[] slots = GetComponentsInChildren<IAPSlot>(true);
        for (int i = 0; i < slots.Length; ++i)
        {
            slots[i].transform.localScale = Vector3.zero;
        }

        for (int i = 0; i < slots.Length; ++i)
        {
            // Each animation starts without being awaited. delayBetweenSlots only staggers the
            // starts, and at zero all of them start in the same frame.
            StartCoroutine(_slotInAnimation.AnimationRoutine(slots[i].transform));
            if (delayBetweenSlots > 0)
            {
                yield return new WaitForSeconds(delayBetweenSlots);
            }
        }


        
        // OnComplete runs once the last animation has been started, not when it finishes.
        if (OnComplete != null)
        {
            OnComplete();
        }
    }


    IEnumerator CloseSlotsRoutine(Action OnComplete = null)
    {
        // Unlike the open routine, this gathers only active slots.
        IAPSlot[] slots = GetComponentsInChildren<IAPSlot>();
        for (int i = 0; i < slots.Length; ++i)
        {
            StartCoroutine(_slotOutAnimation.AnimationRoutine(slots[i].transform));

            if(delayBetweenSlots > 0)
            {
                yield return new WaitForSeconds(delayBetweenSlots);
            }
        }

        if(OnComplete != null)
        {
            OnComplete();
        }
    }
}
