/// <summary>
/// The parts of a character's outfit that can be changed one by one. The skin group buttons of the
/// customisation menu sit in this order, so a button's index is its group.
/// </summary>
public enum SkinGroups
{
    Helmet,
    Car,
    Effects
}
