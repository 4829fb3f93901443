using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.AudioControllerHelpers
{
    /// <summary>
    /// AudioObject creation helper that is declared outside of AudioController to improve readability and avoid infinite
    /// recursion warnings on iPhone IL->C++ while still allowing usage of Audio item, Audio SubItem, playclip, etc.
    /// </summary>
    public class AudioObjectCreation
    {
        /// <summary>
        /// This object is any object created for audio purposes prefix.
        /// </summary>
        private const string AUDIO_OBJECT_PREFIX = "AudioObject:";

        /// <summary>
        /// Event handler raised when audio object is created.
        /// </summary>
        public static event AudioObjectCreatorHandler audioObjectCreated;

        /// <summary>
        /// Creates an audio object from audio item.
        /// </summary>
        internal static AudioObject CreateAudioObjectFromAudioItem(AudioItem audioItem, float volume, Vector3 worldPosition, Transform parentObj, float delay, float startTime, GameObject defaultPrefab, bool usePooledAudioObjects)
        {
            // When several subitems are chosen, only the last object created is returned. The
            // others play without a reference held here.
            AudioObject recentAudioObject = null;
            AudioSubItem[] chosenSubItems = AudioControllerHelper.ChooseSubItems(audioItem);

            if (chosenSubItems == null)
            {
                return null;
            }

            foreach (AudioSubItem aSubItem in chosenSubItems)
            {
                // Null entries in the chosen set are skipped.
                if (aSubItem != null)
                {
                    AudioObject aObj = CreateAudioObjectFromSubItem(aSubItem, volume, worldPosition, parentObj, delay, startTime, defaultPrefab, usePooledAudioObjects);
                    if (aObj)
                    {
                        recentAudioObject = aObj;
                    }
                }
            }

            return recentAudioObject;
        }

        /// <summary>
        /// Creates an audio object from audio subitem.
        /// </summary>
        internal static AudioObject CreateAudioObjectFromSubItem(AudioSubItem subItem, float volume, Vector3 worldPosition, Transform parentObj, float delay, float startTime, GameObject defaultPrefab, bool usePooledAudioObjects)
        {
            AudioItem item = subItem.item;

            switch (subItem.SubItemType)
            {
                // Calls this function again to play the respective item and stop
                case AudioSubItemType.Item:
                    if (subItem.ItemModeAudioItem.Name.Length == 0)
                    {
                        Debug.LogWarning("No item specified in audio sub-item with ITEM mode (audio item: '" + item.Name + "')");
                        return null;
                    }

                    // An Item-type subitem hands off to another item, which chooses its own
                    // subitems with its own pick mode.
                    return CreateAudioObjectFromAudioItem(subItem.ItemModeAudioItem, volume, worldPosition, parentObj, delay, startTime, defaultPrefab, usePooledAudioObjects);
                case AudioSubItemType.Clip:
                case AudioSubItemType.Music:
                    break;
            }

            // Check if audio clip is null
            if (subItem.Clip == null)
            {
                // A subitem without a clip produces no object.
                return null;
            }

            AudioCategory category = item.category;

            // Calculate volume for audio object
            float audioObjectVolume = subItem.Volume * item.Volume * volume;

            // Randomize audio item volume if RandomVolume is not 0
            if (subItem.RandomVolume != 0)
            {
                // Example: 0.8 * 1 * 0.5 = 0.4, and a RandomVolume of 0.1 moves it to between 0.3
                // and 0.5. The clamp to 0..1 applies only on this path.
                audioObjectVolume += Random.Range(-subItem.RandomVolume, subItem.RandomVolume);
                audioObjectVolume = Mathf.Clamp01(audioObjectVolume);
            }

            GameObject iAudioPrefab;

            // Prefab precedence is the item first, then the category, then defaultPrefab.
            if (item.AudioObjectPrefab != null)
            {
                iAudioPrefab = item.AudioObjectPrefab;
            }
            else if (category.AudioObjectPrefab != null)
            {
                iAudioPrefab = category.AudioObjectPrefab;
            }
            else
            {
                iAudioPrefab = defaultPrefab;
            }

            GameObject audioObject;

            // Initiate audio object from pool
            if (item.DestroyOnLoad == true)
            {
                // Only DestroyOnLoad items may come from the pool. Other items are always created
                // outside it and kept across scene loads.
                if (usePooledAudioObjects == true)
                {
                    audioObject = ObjectPoolController.Instantiate(iAudioPrefab, worldPosition, Quaternion.identity);
                }
                else
                {
                    audioObject = ObjectPoolController.InstantiateWithoutPool(iAudioPrefab, worldPosition, Quaternion.identity);
                }
            }
            else
            {
                audioObject = ObjectPoolController.InstantiateWithoutPool(iAudioPrefab, worldPosition, Quaternion.identity);

                GameObject.DontDestroyOnLoad(audioObject);
            }

            AudioObject audioObj = audioObject.gameObject.GetComponent<AudioObject>();
            audioObj._stopClipAtTime = subItem.ClipStopTime;
            audioObj._startClipAtTime = subItem.ClipStartTime;
            audioObj.audio.clip = subItem.Clip;
            audioObj.audio.pitch = AudioObject.TransformPitch(subItem.PitchShift);
            audioObj.audio.pan = subItem.Pan2D;
            audioObj.AudioPrefab = iAudioPrefab;

            if (subItem.RandomStartPosition)
            {
                // A random start replaces the startTime argument with a point anywhere in the
                // clip.
                startTime = Random.Range(0f, audioObj.clipLength);
            }

            // ClipStartTime is added as an offset: a startTime of 1 with a ClipStartTime of 2
            // starts playback at 3 seconds.
            audioObj.audio.time = startTime + subItem.ClipStartTime;
            audioObj.audio.loop = item.Loop;
            audioObj._volumeExcludingCategory = audioObjectVolume;
            audioObj.category = category;
            audioObj.subItem = subItem;
            audioObj.audioID = subItem.item.Name;

            // For audio controller editor inspector to verify if this is working.
            if (subItem.item == null)
            {
                Debug.Log(subItem.Clip.name + " has null as audioId");
            }

            audioObj._ApplyVolume();

            // Handle Randomize Pitch
            if (subItem.RandomPitch != 0)
            {
                // Random pitch multiplies on top of the PitchShift pitch set above.
                audioObj.audio.pitch *= AudioObject.TransformPitch(Random.Range(-subItem.RandomPitch, subItem.RandomPitch));
            }

            // Handle Random Delay
            if (subItem.RandomDelay > 0)
            {
                // The extra delay is drawn from 0 to RandomDelay seconds.
                delay += Random.Range(0f, subItem.RandomDelay);
            }

            audioObject.name = AUDIO_OBJECT_PREFIX + audioObj.audio.clip.name;
            audioObject.transform.parent = parentObj;

            // Invoke event for audio object creation.
            if (AudioObjectCreation.audioObjectCreated != null)
            {
                // Subscribers receive the object only after clip, volume, pitch, name and parent
                // are all set.
                AudioObjectCreation.audioObjectCreated(audioObj);
            }

            return audioObj;
        }
    }
}
