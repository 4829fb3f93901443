using System;
using System.Collections.Generic;
using System.Linq;

namespace PRIVARA.Common.UnityHelpers.AssetBundling
{
    public class Manifest
    {
        #region Private Fields

        //Dictionary of bundle names with related file names and versions
        private Dictionary<string, Bundle> _bundleContents = new Dictionary<string, Bundle>(StringComparer.OrdinalIgnoreCase);

        #endregion Private Fields

        #region Public Methods

        /// <summary>
        /// Returns a list of all file in all bundles.
        /// </summary>
        /// <returns></returns>
        public List<string> AllFiles
        {
            get
            {
                var result = new List<string>();

                foreach (var kvp in _bundleContents)
                {
                    result.AddRange(kvp.Value.filePaths);
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the bundle name given an asset path inside a bundle
        /// </summary>
        /// <param name="assetPath"></param>
        /// <returns></returns>
        public string BundleNameForAsset(string assetPath)
        {
            //Iterate through all buundles
            foreach (var kvp in this._bundleContents)
            {
                //Check if a particular bundle contains the requested asset
                if (kvp.Value.filePaths.Contains(assetPath))
                {
                    //Return the name of the bundle that contains this path
                    return kvp.Key;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Adds an asset into the manifest dictionary
        /// </summary>
        /// <param name="assetPath"></param>
        /// <param name="bundleName"></param>
        public void AddAsset(string assetPath, string bundleName)
        {
            //Make sure that you are adding bundle names in lowercase
            bundleName = bundleName.ToLower();

            //Check if bundle with this name already exists
            Bundle file;
            _bundleContents.TryGetValue(bundleName, out file);
            if (file == null)
            {
                //Add bundle and its related paths
                var newBundle = new Bundle();
                // File path matching is case-sensitive, unlike bundle names, and AddAsset skips
                // duplicates.
                newBundle.filePaths.Add(assetPath);
                newBundle.version = new FileVersion();
                _bundleContents.Add(bundleName, newBundle);
            }
            else
            {
                //Add a file path to already existing bundle
                if (!file.filePaths.Contains(assetPath))
                {
                    file.filePaths.Add(assetPath);
                }
            }
        }

        public Dictionary<string, Bundle> Bundles
        {
            get
            {
                return _bundleContents;
            }
        }

        /// <summary>
        /// Adds a new version to an existing bundle
        /// </summary>
        /// <param name="bundleName"></param>
        /// <param name="version"></param>
        public void SetBundleVersion(string bundleName, FileVersion version)
        {
            // Silently ignored for unknown bundles.
            if (_bundleContents.ContainsKey(bundleName))
            {
                _bundleContents[bundleName].version = version;
            }
        }

        /// <summary>
        /// Removes an asset from the manifest
        /// </summary>
        /// <param name="assetPath"></param>
        public void RemoveAsset(string assetPath)
        {
            foreach (var kvp in this._bundleContents)
            {
                //Check if a particular bundle contains the requested asset
                if (kvp.Value.filePaths.Contains(assetPath))
                {
                    //Remove this particular bundle entry
                    kvp.Value.filePaths.Remove(assetPath);
                }
            }
        }

        /// <summary>
        /// Returns true if in a particular bundle, the requested asset path is found
        /// </summary>
        /// <param name="assetPath"></param>
        /// <returns></returns>
        public bool ContainsAsset(string assetPath)
        {
            foreach (var kvp in _bundleContents)
            {
                if (kvp.Value.filePaths.Contains(assetPath))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the version of an asset path, since bundles are units of version, this searches for the bundle, the path was found in and returns its version
        /// </summary>
        /// <param name="assetPath"></param>
        /// <returns></returns>
        public FileVersion this[string assetPath]
        {
            get
            {
                foreach (var kvp in _bundleContents)
                {
                    if (kvp.Value.filePaths.Contains(assetPath))
                    {
                        return kvp.Value.version;
                    }
                }

                //Should not reach this but having it prevents crash below
                return new FileVersion();
            }
        }

        #endregion Public Methods
    }
}
