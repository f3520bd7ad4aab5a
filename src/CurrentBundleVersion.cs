using UnityEngine;

/// <summary>
/// The version of the installed build.
/// </summary>
public class CurrentBundleVersion
{
    /// <summary>
    /// The bundle version string, e.g. "1.0".
    /// </summary>
    public static readonly string version = Application.version;
}
