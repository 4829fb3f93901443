/*
 * Tests how manifests, asset bundles, room scenes and place holders are fetched over HTTP from a
 * StandInServer that serves the files in the cdn folder beside the test binaries. Each test
 * creates an AssetManager, on which the download coroutines run, and then steps frames through
 * FramesUntil until a callback or a condition is seen. Results are checked against the paths that
 * Cdn records in Served. Some tests take the server down mid-test to check falling back to the
 * build and retrying.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using PRIVARA.Common.UnityHelpers.AssetBundling;
using PRIVARA.Common.UnityHelpers.Extensions;
using Servers;
using UnityEngine;
using Xunit;

namespace PRIVARA.Tests
{
    /// <summary>
    /// Manifests and bundles come from the CDN stand-in, started on a free port that the settings
    /// point at, with loading from the remote server on. The manifests and bundles that the
    /// bundling code keeps for the session, and the book's data, are cleared for each test.
    /// </summary>
    public partial class BundleTests : TestEngine
    {
        /// <summary>
        /// Manifest key of the character prefab, used both for its version lookup and as the asset
        /// a PlaceHolder loads.
        /// </summary>
        private const string MINKUS = "Assets/AssetBundleResources/Resources/Characters/Minkus.prefab";

        private readonly Cdn _cdn = new Cdn(Path.Combine(AppContext.BaseDirectory, "cdn"));
        private readonly StandInServer _server;

        public BundleTests()
        {
            _server = StartServer(_cdn);
            // The arguments come in pairs, each old setting line followed by its replacement.
            WriteSettings(
                "loadFromRemoteServer false", "loadFromRemoteServer true",
                "CDNPath http://127.0.0.1:8765/", string.Format("CDNPath http://127.0.0.1:{0}/", _server.Port));

            const BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
            typeof(ManifestHelper).GetField("_roomManifest", statics).SetValue(null, null);
            typeof(ManifestHelper).GetField("_assetManifest", statics).SetValue(null, null);
            typeof(LoadSceneExtension).GetField("_downloadedBundles", statics).SetValue(null, null);
            // The loaded-bundle map is reset to an empty dictionary, where the other caches are
            // set to null.
            typeof(AssetManager).GetField("_loadedBundles", statics).SetValue(null, new Dictionary<string, AssetBundle>());
            typeof(BookStaticData).GetField("_instance", statics).SetValue(null, null);
        }

        private static void FramesUntil(Func<bool> done)
        {
            // Steps at most 300 frames, sleeping 5 ms between them so the HTTP requests get real
            // time to finish. It returns quietly when the limit is reached and leaves the
            // following asserts to fail.
            for (int i = 0; i < 300 && !done(); i++)
            {
                Engine.Step();
                Thread.Sleep(5);
            }
        }

        private static AssetManager CreateAssetManager()
        {
            return new GameObject("AssetManager").AddComponent<AssetManager>();
        }

        [Fact]
        public void ManifestsComeFromTheCdnOrElseFromTheBuild()
        {
            var assetManager = CreateAssetManager();
            var versions = new List<int>();
            for (int run = 0; run < 2; run++)
            {
                // The second run takes the server down and clears only the asset manifest cache.
                // Both versions still drop to the build's values, so the room manifest download
                // replaces its cached copy on each call.
                if (run == 1)
                {
                    _server.Dispose();
                    typeof(ManifestHelper).GetField("_assetManifest", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                }

                int loaded = 0;
                assetManager.StartCoroutine(LoadSceneExtension.DownloadRoomManifest(() => loaded++));
                assetManager.StartCoroutine(AssetManager.DownloadAssetsManifest(() => loaded++));
                FramesUntil(() => loaded == 2);
                versions.Add(ManifestHelper.RoomManifest.Bundles["Page05"].version.version);
                versions.Add(ManifestHelper.AssetManifest[MINKUS].version);
            }

            // Two versions are recorded per run, room first and then asset: 2 from the server's
            // files, then 1 from the build.
            Assert.Equal(new[] { 2, 2, 1, 1 }, versions);
            Assert.Equal("characters", ManifestHelper.AssetManifest.BundleNameForAsset(MINKUS));
        }

        [Fact]
        public void BundleIsDownloadedOncePerVersionAndThenTakenFromTheCache()
        {
            CreateAssetManager();
            var results = new List<bool>();
            // Version 2 is asked for twice and then version 3. All three succeed, yet the bundle
            // is served only twice, so the repeated version 2 comes from the cache.
            foreach (int version in new[] { 2, 2, 3 })
            {
                int count = results.Count;
                AssetManager.DownloadBundleOnly("characters", version, () => results.Add(true), () => results.Add(false));
                FramesUntil(() => results.Count > count);
            }

            Assert.Equal(new[] { true, true, true }, results);
            Assert.Equal(2, _cdn.Served.Count(p => p == "StandaloneWindows/characters.unity3d"));
        }

        [Fact]
        public void AutoDownloaderDownloadsABundleThatFailedWhileTheCdnWasDownOnceItIsBack()
        {
            // With the server down before the bootstrap starts, the first download fails and
            // AutoDownloader schedules DownloadNext through Invoke, which IsInvoking detects.
            _server.Dispose();
            var bootstrap = new GameObject("Bootstrap");
            bootstrap.AddComponent<AssetManager>();
            var downloader = bootstrap.AddComponent<AutoDownloader>();
            FramesUntil(() => downloader.IsInvoking("DownloadNext"));
            float failedAt = Time.time;
            // A new server on the same port serves the files again. The first request is expected
            // 4.9 to 6 seconds of game time after the failure, and the stored _currentAssetIndex
            // then reaches 2.
            using (var back = new StandInServer(_server.Port, _cdn))
            {
                back.Start();
                FramesUntil(() => _cdn.Served.Length > 0);
                Assert.InRange(Time.time - failedAt, 4.9f, 6f);
                FramesUntil(() => PlayerPrefs.GetInt("_currentAssetIndex") == 2);
            }

            Assert.Equal(2, PlayerPrefs.GetInt("_currentAssetIndex"));
            Assert.Contains("StandaloneWindows/characters.unity3d", _cdn.Served);
        }

        [Fact]
        public void RoomSceneIsLoadedFromItsBundleInPlaceOfTheLevelAndItsObjects()
        {
            var assetManager = CreateAssetManager();
            // An object from another room that the scene load is expected to destroy. Unity's ==
            // null is true for destroyed objects, while the AssetManager must survive the load.
            var leftBehind = new GameObject("Page04Room");
            bool loaded = false;
            assetManager.LoadScene("Page05", () => loaded = true);
            FramesUntil(() => loaded);

            Assert.Equal("Page05", Application.loadedLevelName);
            Assert.Contains("StandaloneWindows/SD/Page05.unity3d", _cdn.Served);
            Assert.NotNull(GameObject.Find("Page05Room"));
            Assert.True(leftBehind == null);
            Assert.True(assetManager != null);

            bool prefetched = false;
            // Prefetching the same room bundle at version 2 afterwards still calls its success
            // callback.
            assetManager.StartCoroutine(LoadSceneExtension.DownloadRoomBundleOnly("Page05", 2, () => prefetched = true, () => { }));
            FramesUntil(() => prefetched);
            Assert.True(prefetched);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PlaceHolderIsReplacedByTheAssetFromItsBundleOrWithTheShippedSettingsFromResources(bool remote)
        {
            if (!remote)
            {
                WriteSettings();
            }

            CreateAssetManager();
            var shelf = new GameObject("Shelf");
            var holder = new GameObject("Minkus");
            // The holder stays inactive while it is parented, positioned and given
            // nameOfAssetToLoad, so its Awake and OnEnable do not run until all of that is set.
            holder.SetActive(false);
            holder.transform.SetParent(shelf.transform, false);
            holder.transform.localPosition = new Vector3(1f, 2f, 0f);
            holder.AddComponent<PlaceHolder>().nameOfAssetToLoad = MINKUS;
            holder.SetActive(true);
            // The holder is gone once replaced. The clone takes its parent and local position and
            // is the shelf's only child.
            FramesUntil(() => holder == null);

            var minkus = shelf.transform.Find("Minkus(Clone)");
            Assert.NotNull(minkus);
            Assert.Equal(new Vector3(1f, 2f, 0f), minkus.localPosition);
            Assert.Equal(1, shelf.transform.childCount);
        }

        public override void Dispose()
        {
            base.Dispose();
            _server.Dispose();
        }
    }
}
