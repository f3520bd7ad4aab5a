using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Android-only device queries.
    /// </summary>
    public static class AndroidSpecific
    {
        /// <summary>
        /// Package names the device's package manager reports as installed.
        /// </summary>
        public static readonly HashSet<string> InstalledPackages = new HashSet<string>();

        /// <summary>
        /// True when running on Android and the package is installed.
        /// </summary>
        public static bool IsAndroidPackageInstalled(string packageName)
        {
            return Application.platform == RuntimePlatform.Android && InstalledPackages.Contains(packageName);
        }
    }
}
