using System;
using System.Collections;
using System.Collections.Generic;
using NewIAPSetup;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One pack shown in the shop. A tap opens the slot: it becomes the shop's ActiveSlot, the slot
/// open before is closed, and its IapShopElements are turned on.
/// </summary>
public class IAPSlot : MonoBehaviour, IPointerUpHandler
{
    [SerializeField]
    private IAPPackID _iapPackID;

    [SerializeField]
    private List<Button> _interactions;

    [SerializeField]
    private List<Text> _prices;

    private NewIAPShop _shop;
    private bool _offerRunning;

    /// <summary>
    /// Index of the layout's anchor the slot sits on.
    /// </summary>
    public int SlotID { get; set; }

    /// <summary>
    /// The SKU the slot sells, or its pack id when it sells nothing.
    /// </summary>
    public string SlotDataInfo { get; set; }

    public bool IsSlotActive { get; private set; }

    public IAPPackID IAPPackID
    {
        get { return _iapPackID; }
    }

    /// <summary>
    /// The buy buttons.
    /// </summary>
    public List<Button> Interactions
    {
        get { return _interactions; }
    }

    /// <summary>
    /// The labels that show the price.
    /// </summary>
    public List<Text> Prices
    {
        get { return _prices; }
    }

    void Awake()
    {
        SetElementsEnabled(false);
    }

    /// <summary>
    /// A timed offer that ends while the shop is hidden is found by the shop's own check when it
    /// is shown again, so only an end seen on show is announced.
    /// </summary>
    void OnEnable()
    {
        _offerRunning = false;
    }

    /// <summary>
    /// Announces IAPTimeEnded with the slot's SKU once, when the time of the timed offer it shows
    /// runs out.
    /// </summary>
    void Update()
    {
        bool running = IAPManager.Instance.TimeUntilBundleExpires(SlotDataInfo) > TimeSpan.Zero;
        if (_offerRunning && !running)
        {
            SportsEventManager.AddSportsEvent(SportsEvents.IAPTimeEnded, SlotDataInfo);
        }
        _offerRunning = running;
    }

    /// <summary>
    /// Stretches the slot over the anchor rectangle, inset by paddingMin (left, bottom) and
    /// paddingMax (right, top).
    /// </summary>
    public void SetAnchorPoints(AnchorPoints anchorPoints, Vector2 paddingMin, Vector2 paddingMax)
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.anchorMin = new Vector2(anchorPoints._minX, anchorPoints._minY);
        rectTransform.anchorMax = new Vector2(anchorPoints._maxX, anchorPoints._maxY);
        rectTransform.offsetMin = paddingMin;
        rectTransform.offsetMax = -paddingMax;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        OpenSlot();
    }

    /// <summary>
    /// Does nothing when the slot is already open.
    /// </summary>
    public void OpenSlot()
    {
        if (IsSlotActive)
        {
            return;
        }

        _shop = GetComponentInParent<NewIAPShop>();

        if (_shop != null && _shop.ActiveSlot != null && _shop.ActiveSlot != this)
        {
            _shop.StartCoroutine(_shop.ActiveSlot.GetCloseSlotRoutine());
        }

        IsSlotActive = true;

        if (_shop != null)
        {
            _shop.ActiveSlot = this;
        }

        SetElementsEnabled(true);
    }

    /// <summary>
    /// Turns the slot's elements off and, if it is the shop's ActiveSlot, clears that.
    /// </summary>
    public IEnumerator GetCloseSlotRoutine()
    {
        SetElementsEnabled(false);
        IsSlotActive = false;

        if (_shop != null && _shop.ActiveSlot == this)
        {
            _shop.ActiveSlot = null;
        }

        yield break;
    }

    private void SetElementsEnabled(bool isEnabled)
    {
        foreach (IapShopElement element in GetComponentsInChildren<IapShopElement>(true))
        {
            if (isEnabled)
            {
                element.EnableIAPShopElement();
            }
            else
            {
                element.DisableIAPShopElement();
            }
        }
    }
}
