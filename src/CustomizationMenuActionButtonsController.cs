using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The unlock buttons under the outfit editor: for a part the player does not own, the button of
/// the way it can be unlocked shows; a tap logs that choice for the part.
/// </summary>
public class CustomizationMenuActionButtonsController : MonoBehaviour
{
    [SerializeField]
    private Button _iapButton;

    [SerializeField]
    private Button _prizeMachineButton;

    [SerializeField]
    private Button _upgradeButton;

    private SkinGroups _group;
    private string _skinId;

    /// <summary>
    /// Wires the buttons and hides them.
    /// </summary>
    public void Initialise()
    {
        Bind(_iapButton, OnClickIAP);
        Bind(_prizeMachineButton, OnClickPrizeMachine);
        Bind(_upgradeButton, OnClickUpgrade);
        HideActionButtons();
    }

    /// <summary>
    /// Shows only the button for this unlock type, for this part.
    /// </summary>
    public void ShowButton(SkinUnlockType unlockType, SkinGroups group, string skinId)
    {
        _group = group;
        _skinId = skinId;
        _iapButton.gameObject.SetActive(unlockType == SkinUnlockType.IAP);
        _prizeMachineButton.gameObject.SetActive(unlockType == SkinUnlockType.PrizeMachine);
        _upgradeButton.gameObject.SetActive(unlockType == SkinUnlockType.Upgrade);
    }

    public void HideActionButtons()
    {
        _iapButton.gameObject.SetActive(false);
        _prizeMachineButton.gameObject.SetActive(false);
        _upgradeButton.gameObject.SetActive(false);
    }

    public void OnClickIAP()
    {
        Log(AnalyticsManager.SkinAnalytics.OnClickUnlockSkinIAP);
    }

    public void OnClickPrizeMachine()
    {
        Log(AnalyticsManager.SkinAnalytics.OnClickUnlockSkinPrizeMachine);
    }

    public void OnClickUpgrade()
    {
        Log(AnalyticsManager.SkinAnalytics.OnClickUnlockSkinUpgrade);
    }

    static void Bind(Button button, UnityEngine.Events.UnityAction action)
    {
        button.onClick.RemoveListener(action);
        button.onClick.AddListener(action);
    }

    void Log(AnalyticsManager.SkinAnalytics eventType)
    {
        AnalyticsManager.Instance.LogEventSkinAnalytics(eventType, _group, _skinId);
    }
}
