/*
 * Downloads remote asset bundles and room bundles in the background when the loadFromRemoteServer
 * setting is true. Awake requests both manifests, and each arrival calls DownloadNext.
 * DownloadNext starts at most one download at a time, guarded by _inDownload, with
 * _shouldDownloadScene picking the room or the asset list. Each success advances its index, flips
 * the flag so assets and rooms take turns, and calls DownloadNext again; a failure retries the
 * same index after RETRY_DELAY_SECONDS. Both indices are saved in PlayerPrefs, so a later launch
 * resumes from them.
 */
using System.Collections;
using System.Collections.Generic;
using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnityHelpers;
using PRIVARA.Common.UnityHelpers.AssetBundling;
using PRIVARA.Common.UnityHelpers.Extensions;
using PRIVARA.Common.UnitySettings;
using UnityEngine;

public class AutoDownloader : MonoBehaviour {
///////////////////////////////////////////////////////////////////////////////////////////////  
#region Private Instance Variables

  //#Rooms

  private int _currentRoomIndex;
  private Manifest _roomManifest;
  /// <summary>
  /// Built once from the first room manifest. It supplies the room count, while the room name for
  /// an index comes from BookStaticData.
  /// </summary>
  private List<string> _roomKeysList;
  
  //#Assets
  private int _currentAssetIndex = 0;
  private Manifest _assetsManifest = null;
  /// <summary>
  /// Bundle names in the order the asset manifest enumerates them; the saved _currentAssetIndex is
  /// a position in this list.
  /// </summary>
  private List<string> _assetBundleNameList = null;
  private Dictionary<string, Bundle> _assetsList = null;
  private bool _shouldDownloadScene = false;
  /// <summary>
  /// True from the start of a download until its success or fail callback, so a manifest arriving
  /// mid-download can't start a second one.
  /// </summary>
  private bool _inDownload = false;

  private string _currentDownloadName = string.Empty;
	private int _screenHeight;
  /// <summary>
  /// Seconds waited before a failed download is tried again.
  /// </summary>
  private const float RETRY_DELAY_SECONDS = 5f;
  #endregion
///////////////////////////////////////////////////////////////////////////////////////////////
#region Private Methods	

	private void Awake () {

	  if (PRIVARASettings.Get<bool>("loadFromRemoteServer")) {
	    StartCoroutine(LoadSceneExtension.DownloadRoomManifest(OnDownloadRoomManifest));
	    StartCoroutine(AssetManager.DownloadAssetsManifest(OnDownloadAssetsManifest));
	    
	    // Saved positions from an earlier run. An index at or past the end of its list goes
	    // straight to that list's exhausted branch.
	    _currentRoomIndex = PlayerPrefs.GetInt("_currentRoomIndex", 0);
			_currentAssetIndex = PlayerPrefs.GetInt("_currentAssetIndex", 0);
	    
      PRIVARADebug.Log ("AutoDownloader.Awake", LogLevel.Debug, string.Format ("Starting pre-caching. SceneIndex: {0} AssetIndex: {1}", _currentRoomIndex, _currentAssetIndex));
	    _screenHeight = Screen.height;
	    
	  }

	}

  // #RoomManifest

  void OnDownloadRoomManifest() {
	  _roomManifest = ManifestHelper.RoomManifest;
    DownloadNext();
  }

  // #AssetsManifest

  void OnDownloadAssetsManifest() {
	  _assetsManifest = ManifestHelper.AssetManifest;
    DownloadNext();
  }

  void DownloadNext() {
    if (_inDownload)
      return;

    if (_shouldDownloadScene) {
      // If the room manifest hasn't arrived yet, nothing starts; OnDownloadRoomManifest calls
      // DownloadNext again when it does.
      if (_roomManifest != null) {
        if (_roomKeysList == null)
          _roomKeysList = new List<string>(_roomManifest.Bundles.Keys);
        StartCoroutine(DownloadNextScene());
      }
    } else if (_assetsManifest != null) {
			_assetsList = _assetsManifest.Bundles;
			if (_assetBundleNameList == null) {
				_assetBundleNameList = new List<string>(_assetsList.Count);
				foreach (var assetPair in _assetsList) {
					_assetBundleNameList.Add(assetPair.Key);
				}
			}
	    DownloadNextAsset();
    }

  }

	private void DownloadNextAsset() {
    //As we increment our index below, we'll eventually run out of assets. When that happens, we want to move on to Scene downloading.
    if (_currentAssetIndex >= _assetBundleNameList.Count) {
			_currentDownloadName = string.Empty;
      // After the last asset, this branch runs on each pass, so every later DownloadNext ends up
      // on the room list.
      _shouldDownloadScene = true;
      DownloadNext();
      return;
    }

		var currentAssetName = _assetBundleNameList[_currentAssetIndex];
		var assetVersion = _assetsList[currentAssetName].version.version;
		_inDownload = true;
		_currentDownloadName = currentAssetName;
	    
		PRIVARADebug.Log("AutoDownloader.DownloadNextAsset", LogLevel.Debug, string.Format("CurrentAssetIndex: {0} Asset: {1}", _currentAssetIndex, currentAssetName));
	  	AssetManager.DownloadBundleOnly(currentAssetName, assetVersion, DownloadAssetSuccess, DownloadAssetFail);
  }

	IEnumerator DownloadNextScene() {
    //As we increment our index below, we'll eventually run out of rooms. When that happens, we want to move on to Asset downloading.
    if (_currentRoomIndex >= _roomKeysList.Count) {
			_currentDownloadName = string.Empty;
      _shouldDownloadScene = false;
      yield break;
    }

		var pageName = BookStaticData.Instance.GetPageName(_currentRoomIndex);
    PRIVARADebug.Log("AutoDownloader.LoadNextItem", LogLevel.Debug, string.Format("CurrentRoomIndex: {0} Scene: {1}", _currentRoomIndex, pageName));

    // Rooms that are part of the initial build or already open are skipped by advancing the index,
    // which also calls DownloadNext for the next item.
    foreach (var sceneInInitialBuild in BookStaticData.Instance.SceneNamesInInitialBuild) {
      if (sceneInInitialBuild == pageName) {
        PRIVARADebug.Log("AutoDownloader.LoadNextItem", LogLevel.Debug, $"No need to download pageName {pageName} as its part of initial build.");
        IncrementSceneIndex();
        yield break;
      }
    }

    if (BookStaticData.Instance.GetCurrentPageName() == pageName) {
      PRIVARADebug.Log("AutoDownloader.LoadNextItem", LogLevel.Debug, $"No need to download this PAGE  {pageName} as we're on it already.");
      IncrementSceneIndex();
      yield break;
    }

	  var currentRoomBundle = ManifestHelper.RoomManifest.Bundles[pageName];

	  // bundleURL is used only for the log line below; DownloadRoomBundleOnly is given the page
	  // name and version.
	  var bundleURL = LoadSceneExtension.GetRoomBundleURL(pageName);
	  bundleURL = UrlHelpers.FixURLSlashes(bundleURL);
	  
	  var version = currentRoomBundle.version.version;
	  PRIVARADebug.Log("AutoDownloader.LoadNextItem", LogLevel.Debug, $"Downloading from {bundleURL}. Version {version}");
	  _inDownload = true;
		_currentDownloadName = pageName;

		StartCoroutine(LoadSceneExtension.DownloadRoomBundleOnly(pageName, version, DownloadSceneSuccess, DownloadSceneFail));
	  yield break;
  }

  void DownloadSceneSuccess() {
    _inDownload = false;
    IncrementSceneIndex();
    _shouldDownloadScene = false;
    PRIVARADebug.Log("AutoDownloader.DownloadSceneComplete", LogLevel.Debug, string.Format("Downloaded {0}.unity3d", _roomKeysList[_currentRoomIndex - 1]));
  }
  
  void DownloadSceneFail() {
    _inDownload = false;
	  PRIVARADebug.Log("AutoDownloader.DownloadSceneFail", LogLevel.Debug, string.Format("Download Scene FAILED {0}.", _currentDownloadName));
	  // A failure retries the same index after RETRY_DELAY_SECONDS, with no limit, so a download
	  // that failed while the CDN was down goes on once it is back.
	  Invoke("DownloadNext", RETRY_DELAY_SECONDS);
  }

  void DownloadAssetSuccess() {
    _inDownload = false;
    IncrementAssetIndex();
	  PRIVARADebug.Log("AutoDownloader.DownloadAssetSuccess", LogLevel.Debug, string.Format("Downloaded Asset bundle{0}.unity3d.", _assetBundleNameList[_currentAssetIndex - 1]));
  }
  
  void DownloadAssetFail() {
    _inDownload = false;
	  PRIVARADebug.Log("AutoDownloader.DownloadAssetFail", LogLevel.Debug, string.Format("Download Asset bundle FAILED {0}.", _assetBundleNameList[_currentAssetIndex]));
	  // Invoke finds DownloadNext by its string name, so renaming that method breaks this retry
	  // and the one in DownloadSceneFail without a compile error.
	  Invoke("DownloadNext", RETRY_DELAY_SECONDS);
  	
  }
    
  /// <summary>
  /// Saves the new index before chaining, so quitting right after a success resumes with the next
  /// room.
  /// </summary>
  void IncrementSceneIndex() {
		_shouldDownloadScene = false;
	  _currentRoomIndex++;
	  PlayerPrefs.SetInt("_currentRoomIndex", _currentRoomIndex);
	  DownloadNext();
  }
  
  void IncrementAssetIndex() {
		_shouldDownloadScene = true;
	  _currentAssetIndex++;
	  PlayerPrefs.SetInt("_currentAssetIndex", _currentAssetIndex);
	  DownloadNext();
  }
  
	void OnGUI() {
    if (!string.IsNullOrEmpty(_currentDownloadName)) {
			GUI.color = new Color (1, 1, 1, 0.5f);
			// Drawn 20 pixels above the bottom using the height read in Awake; a later change of
			// screen height isn't picked up.
			GUI.Label (new Rect(0, _screenHeight -20, 250, 25), string.Format("Downloading {0}...", _currentDownloadName));
		}
	}

#endregion

}
