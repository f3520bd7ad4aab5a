/// <summary>
/// What the button of a bobblehead message does.
/// </summary>
public enum BobbleheadParameterType
{
    none,
    url,
    urlPlatformSpecific,
    DACrosspromo,
    ARCrosspromo,
    Facebook,
    WhatsNew
}
