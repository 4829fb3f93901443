/*
 * Loads Unity scenes by name. When the "loadFromRemoteServer" setting is true outside the editor,
 * it first downloads the scene's asset bundle from the CDN path; otherwise it loads from the
 * build. LoadScene and LoadSceneAdditive take the async mode from LoadSceneAsync and call the full
 * LoadScene. That method goes either to StartDownload (room manifest, then bundle, then LoadLevel)
 * or straight to LoadLevel, which loads synchronously or starts AsyncSceneLoader. The coroutines
 * run on the MonoBehaviour passed in and share static state: the bundle cache, the current
 * AsyncOperation and the async override.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

using UnityEngine;
using PRIVARA.Common.UnityHelpers.AssetBundling;
using PRIVARA.Common.UnitySettings;
using System.Security;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.Common.UnityHelpers.Extensions
{
    public static class LoadSceneExtension
    {
        #region Fields
        /// <summary>
        /// Settings key for the async default, used when no override is set.
        /// </summary>
        private const string SETTING_LOAD_SCENE_ASYNC = "LoadSceneAsync";
        #region CDN
        /// <summary>
        /// Settings key for the base URL that the manifest and bundle paths are combined under.
        /// </summary>
        private const string CDN_PATH_SETTING_NAME = "CDNPath";
        #endregion
        #region Bundling
        /// <summary>
        /// Bundles downloaded this session, keyed by URL after FixURLSlashes and created on the
        /// first download. A key here makes later loads and preloads of that scene skip the
        /// download.
        /// </summary>
        static Dictionary<string, AssetBundle> _downloadedBundles = null;
        #endregion
        #region Unity Asynch Op
        /// <summary>
        /// Set by each AsyncSceneLoader run and never cleared, so it always refers to the latest
        /// async load.
        /// </summary>
        public static AsyncOperation CurrentAsynchOperation;
        #endregion
        /// <summary>
        /// Null until the setter runs; while it is null, the getter reads settings on every call.
        /// </summary>
        static bool? _loadSceneAsync = null;
        #endregion
        #region Properties
        public static bool LoadSceneAsync
       {
            get
            {
                // An override set through the property wins over settings.
                if (_loadSceneAsync != null)
                {
                    return _loadSceneAsync.Value;
                }
                {
                    try
                    {
                    // The settings default is true; an ArgumentException from the lookup gives
                    // false instead.
                    return PRIVARASettings.Get<bool>(SETTING_LOAD_SCENE_ASYNC, true);
                    }
                    catch (ArgumentException)
                    {
                        return false;
                    }
                }
            }
            set
            {
                _loadSceneAsync = value;
            }
        }
        #endregion

        #region Loading page interface
        /// <summary>
        /// Replaces the loaded scenes, taking the async mode from LoadSceneAsync.
        /// </summary>
        public static void LoadScene(this MonoBehaviour behaviour,
                                      string sceneName, Action onSceneLoaded = null
                                      , bool activateSceneWhilstLoading = true)
        {
            // Take SETTINGS value by default
            bool loadAsync = LoadSceneAsync;
            
            behaviour.LoadScene(sceneName, loadAsync, false, onSceneLoaded, activateSceneWhilstLoading);
        }

        /// <summary>
        /// Same as LoadScene, but adds the scene to those already loaded.
        /// </summary>
        public static void LoadSceneAdditive(this MonoBehaviour behaviour,
                                               string sceneName, Action onSceneLoaded = null
                                               , bool activateSceneWhilstLoading = true)
        {
            // Take SETTINGS value by default
            bool loadAsync = LoadSceneAsync;
            
            behaviour.LoadScene(sceneName, loadAsync, true, onSceneLoaded, activateSceneWhilstLoading);
        }

        public static void LoadScene(this MonoBehaviour behaviour,
                                     string sceneName,
                                      bool loadAsync,
                                      bool loadAdditive,
                                      Action onSceneLoaded,
                                      bool activateSceneWhilstLoading)
        {
            // Remote loading never happens in the editor, which always loads from the build.
            // StartDownload takes loadAdditive before loadAsync, which is why the argument order
            // below is swapped.
            if (PRIVARASettings.Get<bool>("loadFromRemoteServer") && !Application.isEditor)
            {
                behaviour.StartCoroutine(StartDownload(behaviour,
                                                         sceneName,
                                                         loadAdditive,
                                                         loadAsync, onSceneLoaded, activateSceneWhilstLoading));
            }
            else
            {
                LoadLevel(behaviour,
                          sceneName,
                          loadAsync,
                          loadAdditive,
                          onSceneLoaded,
                          activateSceneWhilstLoading);
            }
        }
        #endregion
        #region Loading Async
        /// <summary>
        /// The synchronous path loads with Application.LoadLevel or LoadLevelAdditive and calls
        /// onSceneLoaded straight afterwards. The async path defers both to AsyncSceneLoader on the
        /// given MonoBehaviour.
        /// </summary>
        private static void LoadLevel(MonoBehaviour behaviour,
                                        string sceneName,
                                        bool loadAsync,
                                        bool loadAdditive,
                                        Action onSceneLoaded,
                                      bool activateSceneWhilstLoading)
        {
            PRIVARADebug.Log("LoadSceneExtension.LoadLevel", LogLevel.Debug, "Begin loading of \"{0}\", async = {1}, additive = {2}", sceneName, loadAsync, loadAdditive);
            if (loadAsync)
            {
                behaviour.StartCoroutine(AsyncSceneLoader(sceneName, loadAdditive, onSceneLoaded, activateSceneWhilstLoading));
            }
            else
            {
                if (!loadAdditive)
                {
                    Application.LoadLevel(sceneName);
                }
                else
                {
                    Application.LoadLevelAdditive(sceneName);
                }
                PRIVARADebug.Log("LoadSceneExtension.LoadLevel", LogLevel.Debug, "Completed loading of \"{0}\", async = {1}, additive = {2}", sceneName, loadAsync, loadAdditive);
                if (onSceneLoaded != null)
                {
                    onSceneLoaded();
                }
            }
        }

        /// <summary>
        /// Starts a single or additive async load, stores it in CurrentAsynchOperation, then polls
        /// it once per frame.
        /// </summary>
        private static IEnumerator AsyncSceneLoader(string sceneName, bool loadAdditive, Action onSceneLoaded, bool activateSceneWhilstLoading)
        {

            if (!loadAdditive)
            {
                CurrentAsynchOperation = Application.LoadLevelAsync(sceneName);
                // While allowSceneActivation is false, Unity holds the operation at progress 0.9
                // until it is set to true.
                CurrentAsynchOperation.allowSceneActivation = activateSceneWhilstLoading;

            }
            else
            {
                CurrentAsynchOperation = Application.LoadLevelAdditiveAsync(sceneName);
                CurrentAsynchOperation.allowSceneActivation = activateSceneWhilstLoading;
            }

            while (true)
            {
                yield return null;
                // Rounds to two decimals, so 0.8951 counts as 0.9.
                float progress = Mathf.Round(CurrentAsynchOperation.progress * 100) / 100;
                // The 0.9 test ends the wait even when activation was held back, and activation is
                // then switched on. As a result, onSceneLoaded runs as soon as loading reaches
                // 0.9, which can be before isDone is true.
                if (progress >= 0.9f || CurrentAsynchOperation.isDone)
                {
                    CurrentAsynchOperation.allowSceneActivation = true;
                    break;
                }
            }

            PRIVARADebug.Log("LoadSceneExtension.AsyncSceneLoader", LogLevel.Debug, "Completed loading of \"{0}\", async = {1}, additive = {2}", sceneName, true, loadAdditive);
            if (onSceneLoaded != null)
            {
                onSceneLoaded();
            }
        }
        #endregion
        #region Bundling
        static IEnumerator StartDownload(MonoBehaviour behaviour,
                                                   string sceneName,
                                                   bool loadAdditive,
                                                   bool loadAsync,
                                                   Action onSceneLoaded,
                                                   bool activateSceneWhilstLoading)
        {
            PRIVARADebug.Log("LoadSceneExtension.StartDownload", LogLevel.Info, "Starting Download");
            // The manifest is fetched only when ManifestHelper has none. The wait matters because
            // DownloadAndCacheAssetBundle reads the manifest's version table.
            if (ManifestHelper.RoomManifest == null)
                //download the manifest
                yield return behaviour.StartCoroutine(DownloadRoomManifest());
            // Not yielded, so StartDownload finishes while the bundle download continues in its
            // own coroutine.
            behaviour.StartCoroutine(DownloadAndCacheAssetBundle(behaviour, sceneName, loadAdditive, loadAsync, onSceneLoaded, activateSceneWhilstLoading));
        }

        /// <summary>
        /// Fetches the Room manifest XML from the CDN into ManifestHelper. On a WWW error or an
        /// empty body, it falls back to the copy in Resources and still calls onManifestLoaded. On
        /// a parse exception, it logs the error and does not call the callback.
        /// </summary>
        public static IEnumerator DownloadRoomManifest(Action onManifestLoaded = null)
        {
            string cdnPath = PRIVARASettings.Get<string>(CDN_PATH_SETTING_NAME);
            // The manifest path is the CDN base plus the manifest file name and the xml extension.
            string roomManifestPath = Path.Combine(cdnPath, AssetBundleConstants.roomManifestFile + AssetBundleConstants.xmlExtension);
            PRIVARADebug.Log("LoadSceneExtension.DownloadRoomManifest", LogLevel.Info, string.Format("Starting downloading Room Manifest.xml from {0}", roomManifestPath));
            using (WWW www = new WWW(roomManifestPath))
            {
                // Yielding a WWW resumes the coroutine once the request has finished.
                yield return www;     //wait for load
                if (!string.IsNullOrEmpty(www.error) || www.bytes.Length == 0)
                {
                    PRIVARADebug.Log("LoadSceneExtension.DownloadRoomManifest", LogLevel.Error, string.Format("Error downloading Room Manifest file from {0}. Error: {1}", roomManifestPath, www.error));
                    ManifestHelper.GetRoomManifestFromResources();
                    if (onManifestLoaded != null)
                    {
                        onManifestLoaded();
                    }
                    yield break;
                }
                // isDone is true after the yield above, so this branch runs whenever the error
                // check passed.
                if (www.isDone)
                {
                    string wwwText = Encoding.UTF8.GetString(www.bytes);
                    try
                    {
                        ManifestHelper.LoadManifestFromXmlString(AssetBundleConstants.room, wwwText);
                        if (onManifestLoaded != null)
                        {
                            onManifestLoaded();
                        }
                    }
                    catch (Exception e)
                    {
                        PRIVARADebug.Log("LoadSceneExtension.DownloadRoomManifest", LogLevel.Error, string.Format("Exception while parsing manifest.xml: {0}", e.Message));
                    }
                }
            }
            // Reached after a parse success or failure, but not after the Resources fallback,
            // which exits early.
            PRIVARADebug.Log("LoadSceneExtension.DownloadRoomManifest", LogLevel.Info, string.Format("Finished loading room manifest from {0}", roomManifestPath));
        }

        /// <summary>
        /// Builds "&lt;CDN&gt;/&lt;platform target&gt;/&lt;quality&gt;/&lt;scene&gt;&lt;bundle
        /// extension&gt;". Path.Combine inserts the OS separator, so callers pass the result
        /// through FixURLSlashes before using it as a URL.
        /// </summary>
        public static string GetRoomBundleURL(string sceneName)
        {
            string bundleWithExt = sceneName + AssetBundleConstants.assetBundleExtension;
            string cdnPath = PRIVARASettings.Get<string>(CDN_PATH_SETTING_NAME);
            string bundlePath = Path.Combine(cdnPath, PlatformUtilities.PlatformToTarget());
            bundlePath = Path.Combine(bundlePath, BundleQualityPicker.GetQualityForDevice().ToString());
            bundlePath = Path.Combine(bundlePath, bundleWithExt);
            return bundlePath;
        }

        static IEnumerator DownloadAndCacheAssetBundle(MonoBehaviour behaviour,
                                                         string sceneName,
                                                         bool loadAdditive,
                                                         bool loadAsync,
                                                         Action onSceneLoaded,
                                                         bool activateSceneWhilstLoading)
        {
            if (_downloadedBundles == null)
            {
                _downloadedBundles = new Dictionary<string, AssetBundle>();
            }
            string sceneBundlePath = GetRoomBundleURL(sceneName);
            sceneBundlePath = UrlHelpers.FixURLSlashes(sceneBundlePath);

            // A cached bundle lets the scene load at once, without another request.
            if (_downloadedBundles.ContainsKey(sceneBundlePath))
            {
                PRIVARADebug.Log("LoadSceneExtension.DownloadAndCacheAssetBundle", LogLevel.Info, string.Format("Bundle is in dictionary already. Will load page now from {0} ", sceneBundlePath));
                LoadLevel(behaviour, sceneName, loadAsync, loadAdditive, onSceneLoaded, activateSceneWhilstLoading);
                yield break;
            }
            PRIVARADebug.Log("LoadSceneExtension.DownloadAndCacheAssetBundle", LogLevel.Info, string.Format("Will downlad from {0} ", sceneBundlePath));
            int sceneVersion = 1;
            // Relies on StartDownload having fetched RoomManifest first. Manifest keys are
            // lower-case scene names; a missing entry logs an error and falls back to version 1.
            if (ManifestHelper.RoomManifest.Bundles.ContainsKey(sceneName.ToLower()))
            {
                sceneVersion = ManifestHelper.RoomManifest.Bundles[sceneName.ToLower()].version.version;
            }
            else
            {
                PRIVARADebug.Log("LoadSceneExtension.DownloadAndCacheAssetBundle", LogLevel.Error, string.Format("Scene {0} is not in room manifest! WTF!. Using version 1.", sceneName));
            }

            PRIVARADebug.Log("LoadSceneExtension.DownloadAndCacheAssetBundle", LogLevel.Info, string.Format("Downloading bundle for scene {0} Version: {1} ", sceneName, sceneVersion));

            // Start a download of the given URL
            using (var www = WWW.LoadFromCacheOrDownload(sceneBundlePath, sceneVersion))
            {
                // Wait for download to complete
                yield return www;

                // Handle errors
                if (!string.IsNullOrEmpty(www.error))
                {
                    // On error the load stops here: onSceneLoaded is never called and nothing is
                    // cached, so a later call tries the download again.
                    PRIVARADebug.Log("LoadSceneExtension.DownloadAndCacheAssetBundle", LogLevel.Error, string.Format("-> WWW error: {0} Scene name: {1}. BunldePath: {2}", www.error, sceneName, sceneBundlePath));
                    yield break;
                }
                AssetBundle bundle = www.assetBundle;
                // Stored before LoadLevel, so later loads of this scene skip the download.
                _downloadedBundles.Add(sceneBundlePath, bundle);
                PRIVARADebug.Log("LoadSceneExtension.DownloadAndCacheAssetBundle", LogLevel.Debug, string.Format("Downloaded bundle {0} from {1}.  (Added to dictionary)", bundle.name, www.url));
                LoadLevel(behaviour, sceneName, loadAsync, loadAdditive, onSceneLoaded, activateSceneWhilstLoading);
            }

        }

        /// <summary>
        /// Downloads and caches a scene bundle ahead of time without loading the scene. The caller
        /// supplies the version passed to LoadFromCacheOrDownload. Both callbacks are invoked
        /// without a null check, so both must be non-null.
        /// </summary>
        public static IEnumerator DownloadRoomBundleOnly(string pageName, int sceneVersion, Action onSceneDownloadingSuccess, Action onSceneDownloadingFailed)
        {
            if (_downloadedBundles == null)
            {
                _downloadedBundles = new Dictionary<string, AssetBundle>();
            }
            string sceneBundlePath = GetRoomBundleURL(pageName);
            sceneBundlePath = UrlHelpers.FixURLSlashes(sceneBundlePath);

            if (_downloadedBundles.ContainsKey(sceneBundlePath))
            {
                PRIVARADebug.Log("LoadSceneExtension.DownloadRoomBundleOnly", LogLevel.Debug, string.Format("Page {0} is already downloaded from {1}", pageName, sceneBundlePath));
                // Success is reported straight away when this URL is already cached.
                onSceneDownloadingSuccess();
                yield break;
            }

            PRIVARADebug.Log("LoadSceneExtension.DownloadAndCacheAssetBundle", LogLevel.Debug, string.Format("Downloading scene {0} in advance from {1}.  (Added to dictionary)", sceneBundlePath, sceneVersion));
            using (var www = WWW.LoadFromCacheOrDownload(sceneBundlePath, sceneVersion))
            {
                // Wait for download to complete
                yield return www;

                // Handle errors
                if (!string.IsNullOrEmpty(www.error))
                {
                    PRIVARADebug.Log("LoadSceneExtension.DownloadAndCacheAssetBundle", LogLevel.Error, string.Format("WWW error: {0} Scene name: {1}", www.error, sceneBundlePath));
                    // A failure leaves the cache unchanged, so a later call retries the download.
                    onSceneDownloadingFailed();
                    yield break;
                }
                AssetBundle bundle = www.assetBundle;
                _downloadedBundles.Add(sceneBundlePath, bundle);
                // The success callback runs after the bundle is cached and before the log line
                // below.
                onSceneDownloadingSuccess();
                PRIVARADebug.Log("LoadSceneExtension.DownloadAndCacheAssetBundle", LogLevel.Debug, string.Format("Downloaded scene {0} in advance from {1}.  (Added to dictionary)", bundle.name, www.url));
            }
        }
        #endregion
    }
}
