using UnityEngine;

namespace PRIVARA.Common.UnityHelpers.AssetBundling
{
    // Used to store various platform releated functions
    public class PlatformUtilities : MonoBehaviour
    {
        /// <summary>
        /// Returns the bundle target folder name for the current platform.
        /// </summary>
        /// <returns></returns>
        public static string PlatformToTarget()
        {
            //Set the correct path to load the right bundle for iOS platform
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return "iPhone";
            }
            //Set the correct path to load the right bundle for android platform
            else if (Application.platform == RuntimePlatform.Android)
            {
                return "Android";
            }
            //Otherwise assume 'Windows' configuration
            else
            {
                // Every other platform, editor included, loads the StandaloneWindows bundles.
                return "StandaloneWindows";
            }
        }
    }
}
