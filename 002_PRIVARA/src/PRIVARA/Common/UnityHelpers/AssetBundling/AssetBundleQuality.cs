/*
 * Three quality tiers numbered 0 to 2: SD, HD, then SHD.
 */
namespace PRIVARA.Common.UnityHelpers.AssetBundling
{
	public enum AssetBundleQuality
	{
		SD,
		HD,
		SHD
	}
}
