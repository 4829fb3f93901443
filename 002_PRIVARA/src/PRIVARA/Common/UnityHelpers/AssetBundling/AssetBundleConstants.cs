/*
 * Holds the names, extensions and folder paths shared by asset bundle building and loading. The
 * values are static fields rather than constants, except the platform names, so other code can
 * reassign them.
 */
using System.IO;
using UnityEngine;

namespace PRIVARA.Common.UnityHelpers.AssetBundling
{
	public static class AssetBundleConstants
	{
		public const string IPHONE = "iPhone";
		public const string ANDROID = "Android";
		public const string STANDALONE_WINDOWS = "StandaloneWindows";
		public static string unityAssetFolder = "Assets";
		public static string bundlesPath = "../Bundles/";
		public static string galactusAssetBundlesBuildPath = @"\\buildserver.example\PUBShare\Departments\Build\K9Bundles\";
		public static string assetBundleFolderName = "AssetBundleResources";
		public static string resourceFolderName = "Resources";
		public static string roomManifestFile = "RoomManifest";
		public static string assetManifestFile = "AssetManifest";
		public static string room = "room";
		public static string asset = "asset";
		public static string assetBundleExtension = ".unity3d";
		public static string unityExtension = ".unity";
		public static string assetExtension = ".asset";
		public static string metaExtension = ".meta";
		public static string filePrefix = "file://";
		public static string xmlExtension = ".xml";
		public static string wavExtension = ".wav";
		public static string prefabExtension = ".prefab";
		public static string version = "version";
		public static string timestamp = "timeStamp";
		public static string cdnPathSettingName = "CDNPath";
		public static string bundleAppendString = "Bundled";

		public static string BundlesFullPath
		{
			// Strips "/Assets" from dataPath and ".." from bundlesPath. For example,
			// "C:/Game/Assets" gives "C:/Game" + "/Bundles/" = "C:/Game/Bundles/". Every "/Assets"
			// occurrence is removed, not only the last one.
			get { return Application.dataPath.Replace("/Assets", string.Empty) + bundlesPath.Replace("..", string.Empty); }
		}

		public static string RoomManifestXmlFullPath
		{
			// Builds on bundlesPath directly, so the result is relative,
			// "../Bundles/RoomManifest.xml", not anchored to dataPath like BundlesFullPath.
			get { return Path.Combine(bundlesPath, roomManifestFile + xmlExtension); }
		}
		
		public static string AssetManifestXmlFullPath
		{
			get { return Path.Combine(bundlesPath, assetManifestFile + xmlExtension); }
		}
	}
}
