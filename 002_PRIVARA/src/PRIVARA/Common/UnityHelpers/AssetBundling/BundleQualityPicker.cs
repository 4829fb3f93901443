using PRIVARA.Common.UnitySettings;
using UnityEngine;

namespace PRIVARA.Common.UnityHelpers.AssetBundling
{
    /// <summary>
    /// Every device gets SD quality.
    /// </summary>
    public class BundleQualityPicker
    {
        /// <summary>
        /// Configures correct asset bundle quality for this particular device.
        /// </summary>
        /// <returns></returns>
        public static AssetBundleQuality GetQualityForDevice()
        {
            return AssetBundleQuality.SD;
        }
    }
}
