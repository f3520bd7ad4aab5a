/// <summary>
/// Prefab variant of a pack, chosen from the shape of its slot.
/// </summary>
public enum IAPSlotSize
{
    Small,
    Wide,
    Tall,
    Large
}
