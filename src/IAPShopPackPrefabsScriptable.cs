using UnityEngine;

/// <summary>
/// A shop pack: its product, the slot prefab for each slot size, and the pack shown instead
/// when this one cannot be bought.
/// </summary>
[CreateAssetMenu(fileName = "IAPShopPack", menuName = "IAP/IAPShopPackPrefabsScriptable")]
public class IAPShopPackPrefabsScriptable : ScriptableObject
{
    [SerializeField]
    private IAPPackID _iapPackID;

    [SerializeField]
    private IAPShopPackPrefabsScriptable _backupBack;

    [SerializeField]
    private IAPInfo _info;

    [SerializeField]
    private IAPSlot _small;

    [SerializeField]
    private IAPSlot _wide;

    [SerializeField]
    private IAPSlot _tall;

    [SerializeField]
    private IAPSlot _large;

    public IAPPackID IAPPackID
    {
        get { return _iapPackID; }
    }

    public IAPShopPackPrefabsScriptable BackupBack
    {
        get { return _backupBack; }
    }

    /// <summary>
    /// The pack's product; null for a pack that sells nothing.
    /// </summary>
    public IAPInfo Info
    {
        get { return _info; }
    }

    public IAPSlot Small
    {
        get { return _small; }
    }

    public IAPSlot Wide
    {
        get { return _wide; }
    }

    public IAPSlot Tall
    {
        get { return _tall; }
    }

    public IAPSlot Large
    {
        get { return _large; }
    }
}
