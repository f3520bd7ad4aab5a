/// <summary>
/// How a skin part the player does not own can be obtained.
/// </summary>
public enum SkinUnlockType
{
    IAP,
    PrizeMachine,
    Upgrade
}
