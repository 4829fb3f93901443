using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnitySettings;
using UnityEngine;

namespace PRIVARA.Common.UnityHelpers.AssetBundling
{
    /// <summary>
    /// Singleton that runs every load coroutine, so one instance must exist and have run Awake
    /// before any static Load or LoadBundle call, since they all start coroutines through Instance.
    /// </summary>
    public sealed class AssetManager : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Delay in seconds before LoadAsync first checks for its bundle, and between checks while
        /// it waits.
        /// </summary>
        private const float WAIT_INTERVAL_SECONDS = 1f;

        /// <summary>
        /// Compared against Stopwatch.ElapsedMilliseconds, so the 30000 is milliseconds: a waiter
        /// gives up after about 30 seconds.
        /// </summary>
        private const float BUNDLE_STREAMING_TIMEOUT_MS = 30000f;

        #endregion Constants

        #region Fields

        //Instance of the asset manager for global access
        private static AssetManager _instance = null;

        //Is this platform capable of streaming bundles from remote url
        private static bool _loadFromRemoteServer;

        //Path to the CDN server for bundle file download
        private static string _cdnPath;

        //Bundles loaded into memory from file
        private static Dictionary<string, AssetBundle> _loadedBundles = new Dictionary<string, AssetBundle>();

        #endregion Fields

        #region Public Methods

        //On awake read whether bundles are streamed from the remote server
        private void Awake()
        {
            // Read once per Awake; when false, every asset load goes through Resources instead of
            // bundles.
            _loadFromRemoteServer = PRIVARASettings.Get<bool>("loadFromRemoteServer");
            _instance = this;
            // Kept across scene loads so coroutines started on this object are not stopped by a
            // scene change.
            DontDestroyOnLoad(gameObject);
        }

        public static AssetManager Instance
        {
            get
            {
                return _instance;
            }
        }

        #endregion Public Methods

        #region Bundle Downloading

        /// <summary>
        /// Returns the URL of the asset manifest xml file to download
        /// </summary>
        /// <returns></returns>
        private static string GetAssetManifestURL()
        {
            //Ensure that the correct path is used for each OS
            _cdnPath = PRIVARASettings.Get<string>("CDNPath");

            //Add the bundle name to the url
            var assetManifestPath = Path.Combine(_cdnPath, AssetBundleConstants.assetManifestFile + AssetBundleConstants.xmlExtension);

            //make sure to only use forward slashes as url dictates
            assetManifestPath = UrlHelpers.FixURLSlashes(assetManifestPath);
            return assetManifestPath;
        }

        /// <summary>
        /// Downlaods the asset manifest xml file. This should contain the name of the file and whether an update available.
        /// </summary>
        /// <returns></returns>
        public static System.Collections.IEnumerator DownloadAssetsManifest(Action onManifestLoaded = null)
        {
            // The manifest URL is the CDNPath setting plus the manifest file name and XML
            // extension, with slashes forced forward.
            string assetManifestPath = GetAssetManifestURL();

            PRIVARADebug.Log("AssetManager.DownloadAssetsManifest", LogLevel.Debug, string.Format("Downloading assets manifest from {0}.", assetManifestPath));

            //Configure XML file download
            using (WWW www = new WWW(assetManifestPath))
            {
                //start the download
                yield return www;

                // An empty body counts as failure too, so a blank reply falls back to the built-in
                // manifest in Resources.
                if (!string.IsNullOrEmpty(www.error) || www.bytes.Length == 0)
                {
                    PRIVARADebug.Log("AssetManager.DownloadAssetsManifest", LogLevel.Warning, string.Format("Error downloading asset manifest file from {0}. Error: {1}", assetManifestPath, www.error));

                    //Load manifest from disk
                    ManifestHelper.GetAssetManifestFromResources();

                    // On the fallback path the callback runs even though nothing came from the
                    // server.
                    if (onManifestLoaded != null)
                    {
                        onManifestLoaded();
                    }

                    // Ends here so the built-in manifest is not replaced by the failed download.
                    yield break;
                }

                //assets downloaded fully
                if (www.isDone)
                {
                    // The bytes are decoded as UTF-8 no matter what encoding the server reports.
                    string wwwText = System.Text.Encoding.UTF8.GetString(www.bytes);

                    //Parse file downloaded
                    try
                    {
                        //Load manifest if not loaded from disk, otherwise use data from disk
                        if (ManifestHelper.AssetManifest == null)
                        {
                            //Parse the xml file into a dictionary of file names with versions
                            ManifestHelper.LoadManifestFromXmlString(AssetBundleConstants.asset, wwwText);

                            // The callback only fires when this download filled the manifest. The
                            // AssetManifest getter may already have built one, in which case the
                            // callback never runs.
                            if (onManifestLoaded != null)
                            {
                                onManifestLoaded();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Parse errors are logged and swallowed, so no manifest is set and the
                        // callback is not called.
                        PRIVARADebug.Log("AssetManager.StreamAssetBundle", LogLevel.Error, string.Format("Exception while parsing asset manifest.xml: {0}", ex.Message));
                    }
                }
            }
        }

        #endregion Bundle Downloading

        #region Public Methods

        /// <summary>
        /// Loads the asset type asynchronously from an asset bundle. Once finished calls the function back with the supplied payload.
        /// Type fallback allows you to retrieve a GameObject - T, while loading from asset bundle it requests GameObject to be loaded, and you can access the location from the payload.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="assetName"></param>
        /// <param name="payload"></param>
        /// <param name="onAssetLoaded"></param>
        public static void Load<T>(string assetName, Action<AssetLoadedParameters> onAssetLoaded, AssetLoadedParameters parameters)
        {
            //Check if parameters contain anything valid
            if (string.IsNullOrEmpty(assetName))
            {
                // Empty names are dropped with a warning and the callback never fires.
                PRIVARADebug.Log("AssetManager.Load", LogLevel.Warning, "Empty or null asset name supplied to AssetManager.Load");
                return;
            }

            //Start streaming the prefab bundle
            Instance.StartCoroutine(StreamAssetBundle<T>(assetName, onAssetLoaded, parameters));
        }

        /// <summary>
        /// Loads the asset type asynchronously from an asset bundle. Once finished calls the function back with the supplied payload.
        /// Type fallback allows you to retrieve a GameObject - T, while loading from asset bundle it requests GameObject to be loaded, and you can access the location from the payload.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="assetName"></param>
        /// <param name="payload"></param>
        /// <param name="onAssetLoaded"></param>
        public static void Load<T>(string assetName, Action<AssetLoadedParameters> onAssetLoaded)
        {
            //Check if parameters contain anything valid
            if (string.IsNullOrEmpty(assetName))
            {
                PRIVARADebug.Log("AssetManager.Load", LogLevel.Warning, "Empty or null asset name supplied to AssetManager.Load");
                return;
            }

            //Start streaming the prefab bundle
            Instance.StartCoroutine(StreamAssetBundle<T>(assetName, onAssetLoaded));
        }

        /// <summary>
        /// Loads the asset bundle but does not load any assets, just calls the supplied function with the AssetBundle as payload.
        /// </summary>
        /// <param name="bundleName"></param>
        /// <param name="onBundleLoaded"></param>
        public static void LoadBundle(string bundleName, Action<string, AssetBundle> onBundleLoaded)
        {
            PRIVARADebug.Log("AssetManager.LoadBundle", LogLevel.Debug, string.Format("Loading bundle {0}", bundleName));

            if (string.IsNullOrEmpty(bundleName))
            {
                PRIVARADebug.Log("AssetManager.LoadBundle", LogLevel.Warning, "Bundle name cannot be Null Or Empty.");
                return;
            }

            // Lowercased to match the keys Manifest.AddAsset stores, so "Rooms" and "rooms" share
            // one cache entry.
            bundleName = bundleName.ToLower();

            //Start streaming the bundle
            Instance.StartCoroutine(StreamAssetBundle(bundleName, onBundleLoaded));
        }

        /// <summary>
        /// Downloads the bundle to local storage without loading it.
        /// </summary>
        /// <param name="bundleName"></param>
        /// <param name="version"></param>
        /// <param name="payload"></param>
        public static void DownloadBundleOnly(string bundleName, int version, Action onDownloadSuccess, Action onDownloadFail)
        {
            // Runs on the singleton, so Instance must be set.
            Instance.StartCoroutine(DownloadAssetBundleOnly(bundleName, version, onDownloadSuccess, onDownloadFail));
        }

        /// <summary>
        /// Downloads the bundle but does not load it
        /// </summary>
        /// <param name="bundleName"></param>
        /// <param name="version"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static System.Collections.IEnumerator DownloadAssetBundleOnly(string bundleName, int version, Action onDownloadSuccess, Action onDownloadFail)
        {
            PRIVARADebug.Log("AssetManager.DownloadAssetBundleOnly", LogLevel.Debug, string.Format("Loading bundle {0}", bundleName));

            //Make sure AssetBundle dicttionary is created
            if (_loadedBundles == null)
            {
                // A null entry in _loadedBundles marks a bundle being downloaded right now. Later
                // callers wait on that entry instead of starting a second download.
                _loadedBundles = new Dictionary<string, AssetBundle>();
            }

            //Check if this bundle isn't being loaded already
            if (!_loadedBundles.ContainsKey(bundleName))
            {
                //Add new bundle entry so as not to load it twice
                _loadedBundles.Add(bundleName, null);
            }
            else
            {
                //Wait until bundle is loaded by another corouting
                while (_loadedBundles.ContainsKey(bundleName) && _loadedBundles[bundleName] == null)
                {
                    // Polls once per frame. If the first download fails, its entry is removed and
                    // this one downloads the bundle itself.
                    yield return null;
                }
            }

            //Get the correct bundle URL for this platform
            var asseBundletURL = AssetManager.GetBundleURL(bundleName);

            //Debug message
            PRIVARADebug.Log("AssetManager.DownloadAssetBundleOnly", LogLevel.Debug, string.Format("Downloading {0} from: {1}", bundleName, asseBundletURL));

            //Configure the loading of the bundle
            using (WWW www = WWW.LoadFromCacheOrDownload(asseBundletURL, version))
            {
                //start the download
                yield return www;

                if (!string.IsNullOrEmpty(www.error))
                {
                    PRIVARADebug.Log("AssetManager.DownloadAssetBundleOnly", LogLevel.Warning, string.Format("Error downloading bundle from {0}. Error: {1}", asseBundletURL, www.error));
                    // The entry is removed, so a later download of this bundle starts afresh.
                    _loadedBundles.Remove(bundleName);
                    // The fail callback is called without a null check, so callers must supply it,
                    // as they must onDownloadSuccess.
                    onDownloadFail();

                    yield break;
                }

                //Add the downloaded asset bundle in memory
                AssetManager._loadedBundles[bundleName] = www.assetBundle;

                onDownloadSuccess();
            }
        }

        #endregion Public Methods

        #region Support Methods

        /// <summary>
        /// Generates the full path to the bundle URL.
        /// </summary>
        /// <param name="bundleName"></param>
        /// <returns></returns>
        private static string GetBundleURL(string bundleName)
        {
            //Ensure that the correct path is used for each OS
            _cdnPath = PRIVARASettings.Get<string>("CDNPath");

            // Bundles are stored per platform folder, for example CDNPath/Android/name plus the
            // bundle extension.
            var platfromTarget = PlatformUtilities.PlatformToTarget();
            var bundlePath = Path.Combine(_cdnPath, platfromTarget);

            bundlePath = Path.Combine(bundlePath, bundleName + AssetBundleConstants.assetBundleExtension);

            //Make sure we are using forward slashes, backslashes fail on android odd things do man
            bundlePath = UrlHelpers.FixURLSlashes(bundlePath);
            // Slashes are forced forward because Path.Combine may insert backslashes, which the
            // comment above says fail on Android.
            return bundlePath;
        }

        #endregion Support Methods

        #region Coroutines

        /// <summary>
        /// Orchestrates the streaming of asset bundle, once done it kicks off the loading.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="assetName"></param>
        /// <param name="payload"></param>
        /// <param name="onAssetLoaded"></param>
        /// <returns></returns>
        private static System.Collections.IEnumerator StreamAssetBundle<T>(string assetName, Action<AssetLoadedParameters> onAssetLoaded, AssetLoadedParameters parameters = null)
        {
            //Check if the asset bundle is already loaded
            if ((ManifestHelper.AssetManifest != null && _loadedBundles.ContainsKey(ManifestHelper.AssetManifest.BundleNameForAsset(assetName))) || !_loadFromRemoteServer)
            {
                //Load the asset from the already loaded asset bundle
                Instance.StartCoroutine(AssetManager.LoadAsync<T>(assetName, onAssetLoaded, parameters));
                // Taken when the bundle already has an entry, even a null one still in progress,
                // or when loading from Resources. LoadAsync then waits or loads directly.
                yield break;
            }

            if (ManifestHelper.AssetManifest == null)
            {
                PRIVARADebug.Log("AssetManager.StreamAssetBundle", LogLevel.Debug, string.Format("Loading Asset Manifest.xml."));
                // Waits for the manifest download to finish before looking up the bundle.
                yield return Instance.StartCoroutine(AssetManager.DownloadAssetsManifest());
            }

            //Check if manifest is loaded from server
            if (ManifestHelper.AssetManifest != null)
            {
                // Comes back as an empty string when no bundle lists the asset. The empty string
                // then becomes a real dictionary key below.
                var bundleName = ManifestHelper.AssetManifest.BundleNameForAsset(assetName);

                //Check if this bundle isn't being loaded already
                if (!AssetManager._loadedBundles.ContainsKey(bundleName))
                {
                    //Add new bundle entry so as not to load it twice
                    AssetManager._loadedBundles.Add(bundleName, null);
                }
                else
                {
                    //Wait until bundle is loaded by another corouting
                    while (AssetManager._loadedBundles.ContainsKey(bundleName) && AssetManager._loadedBundles[bundleName] == null)
                    {
                        // Waits each frame for another coroutine's download. If that download
                        // fails, its entry is removed and this one downloads the bundle itself.
                        yield return null;
                    }
                }

                //Check if the asset path exists in the manifest before download
                if (!ManifestHelper.AssetManifest.ContainsAsset(assetName))
                {
                    PRIVARADebug.Log("AssetManager.StreamAssetBundle", LogLevel.Warning, string.Format("Failed to find bundle {0} in the manifest", assetName));
                    AssetManager._loadedBundles.Remove(bundleName);
                    yield break;
                }

                //Check if the file is already loaded
                if (!AssetManager._loadedBundles.ContainsKey(bundleName) || AssetManager._loadedBundles[ManifestHelper.AssetManifest.BundleNameForAsset(assetName)] == null)
                {
                    //Get file version
                    var version = ManifestHelper.AssetManifest[assetName];
                    // The version from the manifest becomes the cache key for
                    // LoadFromCacheOrDownload, so raising it forces a fresh download.
                    var assetBundleURL = AssetManager.GetBundleURL(bundleName);

                    PRIVARADebug.Log("AssetManager.StreamAssetBundle", LogLevel.Debug, string.Format("BBB"));

                    //Configure the loading of the bundle
                    using (WWW www = WWW.LoadFromCacheOrDownload(assetBundleURL, version.version))
                    {
                        //start the download
                        yield return www;

                        PRIVARADebug.Log("AssetManager.StreamAssetBundle", LogLevel.Debug, string.Format("CCC"));

                        if (!string.IsNullOrEmpty(www.error))
                        {
                            PRIVARADebug.Log("AssetManager.StreamAssetBundle", LogLevel.Warning, string.Format("Error downloading bundle from {0}. Error: {1}", assetBundleURL, www.error));
                            // The entry is removed, so a later load of this bundle downloads it
                            // again.
                            AssetManager._loadedBundles.Remove(bundleName);
                            yield break;
                        }

                        //Add the downloaded asset bundle in memory
                        AssetManager._loadedBundles[ManifestHelper.AssetManifest.BundleNameForAsset(assetName)] = www.assetBundle;

                        //Check if the bundle loaded actually contains the asset requested
                        if (!www.assetBundle.Contains(Path.GetFileNameWithoutExtension(assetName)))
                        {
                            // The bundle stays cached even though it lacks this asset, and the
                            // callback is never called.
                            PRIVARADebug.Log("AssetManager.StreamAssetBundle", LogLevel.Warning, string.Format("Asset bundle {0} does not contain the requested resource: {1}", ManifestHelper.AssetManifest.BundleNameForAsset(assetName), assetName));
                            yield break;
                        }
                    }
                }
            }

            PRIVARADebug.Log("AssetManager.StreamAssetBundle", LogLevel.Debug, string.Format("DDDD"));

            //Load the asset from a prefab
            Instance.StartCoroutine(AssetManager.LoadAsync<T>(assetName, onAssetLoaded, parameters));
        }

        /// <summary>
        /// Loads an asset bundle in memory but does not load any assest. Calls back with the loaded asset bundle into memory.
        /// </summary>
        /// <param name="bundleName"></param>
        /// <param name="onBundleLoaded"></param>
        /// <returns></returns>
        private static System.Collections.IEnumerator StreamAssetBundle(string bundleName, Action<string, AssetBundle> onBundleLoaded)
        {
            // Even if the manifest is still null after this, the name is registered and the
            // callback still runs below, with a null bundle.
            if (ManifestHelper.AssetManifest == null)
            {
                PRIVARADebug.Log("AssetManager.StreamAssetBundle", LogLevel.Debug, string.Format("Loading Asset Manifest.xml"));
                yield return Instance.StartCoroutine(AssetManager.DownloadAssetsManifest());
            }

            //Check if this bundle isn't being loaded already
            if (!AssetManager._loadedBundles.ContainsKey(bundleName))
            {
                PRIVARADebug.Log("AssetManager.StreamAssetBundle", LogLevel.Debug, string.Format("AssetBundle {0} is not in loaded bundles dictionary. Adding it now.", bundleName));
                //Add new bundle entry so as not to load it twice
                AssetManager._loadedBundles.Add(bundleName, null);
            }

            //Check if the bundle was already downloaded
            if (AssetManager._loadedBundles[bundleName] == null && ManifestHelper.AssetManifest != null)
            {
                //Get file version
                var version = ManifestHelper.AssetManifest.Bundles[bundleName].version;

                var assetBundleURL = AssetManager.GetBundleURL(bundleName);

                PRIVARADebug.Log("AssetManager.StreamAssetBundle", LogLevel.Debug, string.Format("AssetBundle {0} is not in downloaded yet. Starting download now from {1}.", bundleName, assetBundleURL));

                //Configure the loading of the bundle
                using (WWW www = WWW.LoadFromCacheOrDownload(assetBundleURL, version.version))
                {
                    //start the download
                    yield return www;

                    if (!string.IsNullOrEmpty(www.error))
                    {
                        PRIVARADebug.Log("AssetManager.StreamAssetBundle", LogLevel.Warning, string.Format("Error downloading assetbundle {0} from {1}. Error: {2}", bundleName, assetBundleURL, www.error));
                        AssetManager._loadedBundles.Remove(bundleName);
                        yield break;
                    }

                    //Add the downloaded asset bundle in memory
                    AssetManager._loadedBundles[bundleName] = www.assetBundle;
                    // The callback is invoked without a null check.
                    onBundleLoaded(bundleName, AssetManager._loadedBundles[bundleName]);

                    yield break;
                }
            }

            PRIVARADebug.Log("AssetManager.StreamAssetBundle", LogLevel.Debug, string.Format("Assign bundle {0} and execute callback.", bundleName));

            AssetBundle bundle;

            // Reached when the bundle was already cached, or when there is no manifest. In the
            // latter case the callback gets null.
            _loadedBundles.TryGetValue(bundleName, out bundle);
            onBundleLoaded(bundleName, bundle);
        }

        /// <summary>
        /// Loads the asset bundle into memory, Downloads it if needed.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="bundleNames"></param>
        /// <param name="payload"></param>
        /// <param name="onBundledLoaded"></param>
        /// <returns></returns>
        private static System.Collections.IEnumerator LoadAsync<T>(string assetName, Action<AssetLoadedParameters> onAssetLoaded, AssetLoadedParameters parameters = null)
        {
            //Wait for our dependency before loading assets
            yield return new WaitForSeconds(WAIT_INTERVAL_SECONDS);

            //Create new stopwatch
            Stopwatch timer = new Stopwatch();

            //Start progress timer
            timer.Start();

            // Waits until another coroutine fills the bundle entry, checking every
            // WAIT_INTERVAL_SECONDS for up to BUNDLE_STREAMING_TIMEOUT_MS. It assumes the manifest
            // is loaded and an entry exists, or the lookup throws.
            while (_loadFromRemoteServer && _loadedBundles[ManifestHelper.AssetManifest.BundleNameForAsset(assetName)] == null)
            {
                //Wait for our dependency before loading assets
                yield return new WaitForSeconds(WAIT_INTERVAL_SECONDS);

                //Check if we timeout
                if (timer.ElapsedMilliseconds > BUNDLE_STREAMING_TIMEOUT_MS)
                {
                    PRIVARADebug.Log("AssetManager.LoadAsync", LogLevel.Warning, string.Format("Timed out waiting for another couroutine to stream asset bundle containing asset - {0}", assetName));
                    yield break;
                }
            }

            if (parameters == null)
            {
                // A fresh parameters object is created so callers of the two-argument Load still
                // get a result object.
                parameters = new AssetLoadedParameters();
            }

            //If server is specified load from bundle, otherwise from resources allowing bundled projects to still work
            if (_loadFromRemoteServer)
            {
                // Assets are stored in the bundle under their bare file name, for example
                // "Assets/Resources/Props/Chair.prefab" becomes "Chair".
                var assetFileName = Path.GetFileNameWithoutExtension(assetName);

                //Load the needed asset
                parameters.Asset = _loadedBundles[ManifestHelper.AssetManifest.BundleNameForAsset(assetName)].Load(assetFileName, typeof(T));

                //check if the asset is even loaded from bundle
                if (parameters.Asset == null)
                {
                    PRIVARADebug.Log("AssetManager.LoadAsync", LogLevel.Warning, string.Format("Failed to load an Asset {0}", assetName));
                }
            }
            else
            {
                //Get relative path from resources folder. Used for resources folder loading is we want to be flexible in supporting bundles
                var resourceFolderPath = assetName.Remove(assetName.ToLower().IndexOf("/resources/", StringComparison.Ordinal) + "/resources/".Length);
                var resourcePath = assetName.Replace(resourceFolderPath, string.Empty).ToLower();
                // Strips the extension, as Resources.Load expects: "props/chair.prefab" becomes
                // "props/chair".
                resourcePath = resourcePath.Replace(Path.GetFileName(resourcePath), Path.GetFileNameWithoutExtension(resourcePath));

                parameters.Asset = Resources.Load(resourcePath, typeof(T));
            }

            if (onAssetLoaded != null)
            {
                // Also called when the asset failed to load, so callbacks must handle a null
                // Asset.
                onAssetLoaded(parameters);
            }
        }

        #endregion Coroutines
    }
}
