using System.IO;
using System.Xml;
using PRIVARA.Common.UnityLogger;

using UnityEngine;

namespace PRIVARA.Common.UnityHelpers.AssetBundling
{
    public static class ManifestHelper
    {
        #region XML Nodes

        private const string NAME_NODE_STRING = "name";
        private const string BUNDLE_NODE_STRING = "bundle";
        private const string BUNDLE_NAME_NODE_STRING = "bundlename";
        private const string FILE_NODE_STRING = "file";
        private const string LIST_STRING = "list";

        #endregion XML Nodes

        #region Private Fields

        private static Manifest _roomManifest;
        private static Manifest _assetManifest;

        #endregion Private Fields

        #region Public Properties

        public static Manifest RoomManifest
        {
            get
            {
                // Only filled here in the editor outside play mode. At runtime it stays null until
                // loaded from a string or Resources.
                if (_roomManifest == null)
                {
                    GetRoomManifest();
                }

                return _roomManifest;
            }
        }

        public static Manifest AssetManifest
        {
            get
            {
                // Outside editor edit mode this stays null until DownloadAssetsManifest or the
                // Resources fallback sets it, so callers test for null.
                if (_assetManifest == null)
                {
                    GetAssetsManifest();
                }

                return _assetManifest;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Loads roomManifest from Unity resources folder
        /// </summary>
        public static void GetRoomManifestFromResources()
        {
            PRIVARADebug.Log("ManifestHelper.GetRoomManifestFromResources", LogLevel.Debug, "Room manifest is null. Loading from resources.");
            // The cast throws if the resource is missing, because manifestFile.text is read next.
            var manifestFile = (TextAsset)Resources.Load(AssetBundleConstants.roomManifestFile);
            _roomManifest = XmlToManifest(StringToXml(manifestFile.text), AssetBundleConstants.room);
        }

        /// <summary>
        /// Loads assetManifest from Unity resources folder
        /// </summary>
        public static void GetAssetManifestFromResources()
        {
            PRIVARADebug.Log("ManifestHelper.GetAssetManifestFromResources", LogLevel.Debug, "Assets manifest is null. Loading from resources.");
            // The cast throws if the resource is missing, because manifestFile.text is read next.
            var manifestFile = (TextAsset)Resources.Load(AssetBundleConstants.assetManifestFile);
            _assetManifest = XmlToManifest(StringToXml(manifestFile.text), AssetBundleConstants.asset);
        }

        /// <summary>
        /// Returns true if either room or asset manifest contains the requested asset.
        /// </summary>
        /// <param name="assetPath"></param>
        /// <returns></returns>
        public static bool DoesManifestContainAsset(string assetPath)
        {
            if ((AssetManifest != null && AssetManifest.ContainsAsset(assetPath)) || (RoomManifest != null && RoomManifest.ContainsAsset(assetPath)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts the Manifest type to XMLdoc and saves it to a file.
        /// </summary>
        /// <param name="manifest"></param>
        /// <param name="filePath"></param>
        public static void SaveManifestToFile(Manifest manifest, string filePath, string manifestType)
        {
            WriteXmlToFile(ManifestToXml(manifest, manifestType), filePath);
        }

        /// <summary>
        /// Returns xml text file as Manifest type.
        /// </summary>
        /// <param name="xmlText"></param>
        public static void LoadManifestFromXmlString(string manifestType, string xmlText)
        {
            // Any type other than room, including an unknown one, replaces the asset manifest.
            if (manifestType == AssetBundleConstants.room)
            {
                _roomManifest = XmlToManifest(StringToXml(xmlText), manifestType);
            }
            else
            {
                _assetManifest = XmlToManifest(StringToXml(xmlText), manifestType);
            }
        }

        #endregion Public Methods

        #region Support Methods

        /// <summary>
        /// Gets the asset bundle manifest. The manifest collects of a dictionary of names wiht version numbers. here versions are kept seperately from files in the contents.
        /// </summary>
        /// <param name="forceReDownload"></param>
        /// <returns></returns>
        private static void GetAssetsManifest()
        {
            //Editor path
            if (Application.isEditor && !Application.isPlaying)
            {
                var manifestPath = AssetBundleConstants.AssetManifestXmlFullPath;
                var manifextPath = Path.Combine(Application.dataPath, manifestPath);

                //First check if manifest exists
                if (!File.Exists(manifextPath))
                {
                    //Create empty manifest
                    var manifest = new Manifest();
                    // An empty manifest is written first so the load below always finds a file.
                    ManifestHelper.SaveManifestToFile(manifest, manifextPath, AssetBundleConstants.asset);
                }

                _assetManifest = LoadManifestFromFile(manifextPath, AssetBundleConstants.asset);
            }
        }

        /// <summary>
        /// Gets the bundle version dictionary either from file on disk or blank one.
        /// </summary>
        /// <param name="forceReDownload"></param>
        /// <returns></returns>
        private static void GetRoomManifest()
        {
            //Editor path
            if (Application.isEditor && !Application.isPlaying)
            {
                var manifestPath = AssetBundleConstants.RoomManifestXmlFullPath;
                var manifextPath = Path.Combine(Application.dataPath, manifestPath);

                //First check if manifest exists
                if (!File.Exists(manifextPath))
                {
                    PRIVARADebug.Log("LoadSceneExtension.DownloadRoomManifest", LogLevel.Debug, string.Format("Room manifest does not exist. Creating new one at {0}.", manifextPath));

                    //Create empty manifest
                    var manifest = new Manifest();
                    ManifestHelper.SaveManifestToFile(manifest, manifextPath, AssetBundleConstants.room);
                }

                _roomManifest = LoadManifestFromFile(manifextPath, AssetBundleConstants.room);
            }
        }

        /// <summary>
        /// Loads and XML file at a given path, converts it to XMLDoc, and returns a Manifest type XML
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private static Manifest LoadManifestFromFile(string filePath, string manifestType)
        {
            return XmlToManifest(ReadXmlFromFile(filePath), manifestType);
        }

        /// <summary>
        /// Writes an XmlDoc to a file
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="fileName"></param>
        private static void WriteXmlToFile(XmlDocument xmlDocument, string fileName)
        {
            //Create directories
            var directory = Path.GetDirectoryName(fileName);

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            //Save new xml doc
            using (TextWriter writer = new StreamWriter(fileName, false, new System.Text.UTF8Encoding(false)))
            {
                // Written as UTF-8 with no byte order mark, overwriting any existing file.
                xmlDocument.Save(writer);
            }
        }

        /// <summary>
        /// Loads and xml file into xml document.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static XmlDocument ReadXmlFromFile(string fileName)
        {
            var doc = new XmlDocument();
            // No resolver, so external entities and DTDs are not fetched while parsing.
            doc.XmlResolver = null;
            doc.Load(fileName);
            return doc;
        }

        /// <summary>
        /// Converts an xml document to Manifest type format used by the AssetManager
        /// </summary>
        /// <param name="manifestXmlDoc"></param>
        /// <returns></returns>
        private static Manifest XmlToManifest(XmlDocument manifestXmlDoc, string manifestType)
        {
            var manifest = new Manifest();
            // The root tag is the manifest type plus "list", so a file only parses as the type it
            // was saved as. A mismatch gives an empty manifest.
            XmlNodeList manifestList = manifestXmlDoc.GetElementsByTagName(manifestType + LIST_STRING);

            foreach (XmlNode manifestChildNode in manifestList)
            {
                var assetBundles = manifestChildNode.ChildNodes;

                foreach (XmlNode bundleElement in assetBundles)
                {
                    //Check if node is an asset bundle
                    if (bundleElement.Name == BUNDLE_NODE_STRING)
                    {
                        //Set default values in case nothing is parsedl
                        int version = 0;
                        long timeStamp = 0;
                        string bundleName = string.Empty;

                        //Get all bundle contents
                        foreach (XmlNode bundleContetnts in bundleElement.ChildNodes)
                        {
                            //Load bundle name
                            if (bundleContetnts.Name == BUNDLE_NAME_NODE_STRING)
                            {
                                // Child order matters: file nodes that appear before bundlename
                                // are added under an empty bundle name.
                                bundleName = bundleContetnts.InnerText;
                            }

                            //Load bundle version
                            if (bundleContetnts.Name == AssetBundleConstants.version)
                            {
                                // A non-numeric version or timestamp throws FormatException, so
                                // the whole manifest load fails.
                                version = int.Parse(bundleContetnts.InnerText);
                            }

                            //Load bundle timestamp
                            if (bundleContetnts.Name == AssetBundleConstants.timestamp)
                            {
                                timeStamp = long.Parse(bundleContetnts.InnerText);
                            }

                            //Load paths
                            if (bundleContetnts.Name == FILE_NODE_STRING)
                            {
                                var fileName = bundleContetnts.InnerText;
                                manifest.AddAsset(fileName, bundleName);
                            }
                        }

                        // Applied after all children are read. A bundle with no file nodes was
                        // never added, so its version is dropped.
                        manifest.SetBundleVersion(bundleName, new FileVersion() { timeStamp = timeStamp, version = version });
                    }
                }
            }

            return manifest;
        }

        /// <summary>
        /// Converts Manifest type to XMLDoc
        /// </summary>
        /// <param name="manifest"></param>
        /// <returns></returns>
        private static XmlDocument ManifestToXml(Manifest manifest, string manifestType)
        {
            var returnValue = new XmlDocument();

            //Create declaration
            var xml = returnValue.CreateXmlDeclaration("1.0", "utf-8", null);

            //Create List element
            var listElement = returnValue.CreateElement(manifestType + LIST_STRING);
            // The declaration must be in place before the root element so it is written first.
            returnValue.InsertBefore(xml, returnValue.DocumentElement);
            returnValue.AppendChild(listElement);

            //Iterate through all the assetBundles
            foreach (var kvp in manifest.Bundles)
            {
                //Create a new bundle
                var bundle = returnValue.CreateElement(BUNDLE_NODE_STRING);

                //Save the bundle name
                var bundleName = returnValue.CreateElement(BUNDLE_NAME_NODE_STRING);
                bundleName.InnerText = kvp.Key;

                //Save the version
                var version = returnValue.CreateElement(AssetBundleConstants.version);
                version.InnerText = kvp.Value.version.version.ToString();

                //Save the timestamp
                var timeStamp = returnValue.CreateElement(AssetBundleConstants.timestamp);
                timeStamp.InnerText = kvp.Value.version.timeStamp.ToString();

                //Add name and version to bundle
                bundle.AppendChild(bundleName);
                bundle.AppendChild(version);
                bundle.AppendChild(timeStamp);

                //Save the file names
                foreach (var v in kvp.Value.filePaths)
                {
                    var fileName = returnValue.CreateElement(FILE_NODE_STRING);
                    fileName.InnerText = v;
                    bundle.AppendChild(fileName);
                }

                //Add bundle tag to list
                listElement.AppendChild(bundle);
            }

            return returnValue;
        }

        /// <summary>
        /// Converts an xml doc to string
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        private static string XmlToString(XmlDocument xmlDoc)
        {
            using (var stringWriter = new StringWriter())
            using (var xmlTextWriter = XmlWriter.Create(stringWriter))
            {
                xmlDoc.WriteTo(xmlTextWriter);
                xmlTextWriter.Flush();
                return stringWriter.GetStringBuilder().ToString();
            }
        }

        /// <summary>
        /// Converts a string to XML type
        /// </summary>
        /// <param name="xmlString"></param>
        /// <returns></returns>
        private static XmlDocument StringToXml(string xmlString)
        {
            var xml = new XmlDocument();
            // External resolution is off here too.
            xml.XmlResolver = null;
            xml.LoadXml(xmlString);
            return xml;
        }

        #endregion Support Methods
    }
}
