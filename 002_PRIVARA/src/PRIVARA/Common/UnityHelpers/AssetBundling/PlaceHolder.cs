using System;
using UnityEngine;

namespace PRIVARA.Common.UnityHelpers.AssetBundling
{
    public class PlaceHolder : MonoBehaviour
    {
        public Action<GameObject, GameObject> OnFinishedLoadingAsset;

        //Path of the asset to load
        public string nameOfAssetToLoad = string.Empty;

        //Original path of the asset, used if the placeholder is to be used more than once
        public string originalAssetPath = string.Empty;

        //Variable used to pass user defined value like room tags in room placeholder
        public GameObject customAssetLoadedData = null;

        //On awake the asset is loaded asynchronously from the prefab bundle
        private void Awake()
        {
            // Runs in Awake, so nameOfAssetToLoad must already hold its value, from the Inspector
            // or a prefab. Values set after instantiation arrive too late.
            AssetManager.Load<GameObject>(nameOfAssetToLoad, OnAssetLoaded);
        }

        //Callback run once the asset is loaded
        private void OnAssetLoaded(AssetLoadedParameters parameters)
        {
            //Load the asset runtime
            var handle = GameObject.Instantiate(parameters.Asset, Vector3.zero, Quaternion.identity) as GameObject;

            //Set the parent and positons of the object correctly
            handle.transform.parent = this.transform;
            handle.transform.localPosition = Vector3.zero;
            // The world rotation is set from this object's local rotation. The two match only when
            // the parent has no rotation.
            handle.transform.rotation = this.transform.localRotation;

            //Detach this object from this place holder once done to avoid any complications with destruction
            if (this.transform.parent != null)
            {
                // Moved up to this placeholder's parent and given the placeholder's local pose, so
                // the new object survives the Destroy below.
                handle.transform.parent = this.transform.parent;

                //Set the parent and positons of the object correctly
                handle.transform.localPosition = this.transform.localPosition;
                handle.transform.localRotation = this.transform.localRotation;
            }
            else
            {
                handle.transform.parent = null;
            }

            this.name = string.Format("{0}PlaceHolder", this.name);
            // A clone's name ends in "(Clone)", so only the "Bundled" marker is removed.
            handle.name = handle.name.Replace("Bundled", string.Empty);

            //Execute the callback
            if (OnFinishedLoadingAsset != null)
            {
                OnFinishedLoadingAsset(handle, customAssetLoadedData);
            }

            // Destroys the placeholder after the callback, so the callback can still read this
            // object's state.
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }
}
