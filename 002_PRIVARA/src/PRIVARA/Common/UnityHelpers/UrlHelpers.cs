using System;
using System.IO;
using UnityEngine;

namespace PRIVARA.Common.UnityHelpers
{
    public static class UrlHelpers
    {
        /// <summary>
        /// Returns an absolute URL from the Application.dataPath location.
        /// If url is already absolute, return url. Otherwise tack on the path to the Application.dataPath.
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetApplicationDataPathAbsoluteUrl(string url) {
            return GetGenericPathAbsoluteUrl(url, Application.dataPath);
        }

        /// <summary>
        /// Returns an absolute URL from the Application.streamingAssetsPath location.
        /// If url is already absolute, return url. Otherwise tack on the path to the Application.streamingAssets.
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetStreamingAssetsPathAbsoluteUrl(string url) {
            return GetGenericPathAbsoluteUrl(url, Application.streamingAssetsPath);
        }

        /// <summary>
        /// Replaces every '\' in the URL with '/'
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string FixURLSlashes(string url) {
            // A null url throws.
            return url.Replace('\\', '/');
        }

    //PRIVATE METHODS
    /// <summary>
    /// Pass in the URL and the base, it will ensure the proper seperators are used.
    /// Creates the absoulte URL if the URL is not already an absolute URL.
    /// </summary>
    /// <param name="url"></param>
    /// <param name="basePath"></param>
    /// <returns></returns>
        private static string GetGenericPathAbsoluteUrl(string url, string basePath) {
            Uri uri;
            // Strings that Uri cannot parse are returned unchanged.
            if (Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out uri))
            {
                // Absolute inputs come back exactly as given, with no slash fixing.
                if (uri.IsAbsoluteUri)
                {
                    return url;
                }
                else
                {
                    return string.Format("file://{0}", Path.Combine(basePath, url.TrimStart(new char[] { '\\', '/' })));
                }

            }
            return url;
        }
    }
}
