/*
 * Loads a MonoBehaviour of type T on demand through Unity's Resources API from a full asset path,
 * and caches it until that path changes. The Value getter drops a stale reference, turns the full
 * path into a Resources-relative path with no extension, and then loads. Dispose clears the
 * reference only once.
 */
using System;
using UnityEngine;

namespace PRIVARA.Common.UnityHelpers.LazyLoading
{
    [Serializable]
    public class LazyResourceAsset<T> : IDisposable where T : MonoBehaviour
    {
        private T _asset;
        private string _loadedAssetPath;
        private bool _isDisposed;

        public string assetFullPath;

        public T Value
        {
            get
            {
                // If asset path changed, unload first.
                if (string.Compare(_loadedAssetPath, assetFullPath, true) != 0)
                {
                    UnloadAsset();
                }
                
                // If loaded asset is empty, try load it.
                if (_asset == null && !string.IsNullOrEmpty(assetFullPath))
                {
                    _loadedAssetPath = assetFullPath;

                    _asset = Resources.Load(GetResourcePath(assetFullPath), typeof(T)) as T;
                }

                return _asset;
            }
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    UnloadAsset();
                }

                _isDisposed = true;
            }
        }

        private void UnloadAsset()
        {
            // This only clears the reference and makes no Resources unload call.
            if (_asset != null)
            {
                _asset = null;
            }
        }

        private string GetResourcePath(string assetPath)
        {
            if (string.IsNullOrEmpty(assetPath))
            {
                return string.Empty;
            }

            assetPath = assetPath.ToLower();

            var asssetBundleResourceFolder =
                string.Format("/{0}/", AssetBundling.AssetBundleConstants.resourceFolderName).ToLower();

            // Everything up to and including the first "/folder/" segment is cut, so
            // "a/<folder>/ui/panel.prefab" leaves "ui/panel.prefab", and the step below turns it
            // into "ui/panel".
            var resourcsFolder = assetPath.Remove(assetPath.IndexOf(asssetBundleResourceFolder) + asssetBundleResourceFolder.Length);

            var path = assetPath.Replace(resourcsFolder, string.Empty);

            // Remove extension
            path = path.Replace(System.IO.Path.GetFileName(path),
                System.IO.Path.GetFileNameWithoutExtension(path));

            return path;
        }
    }
}
