using System;
using System.Collections.Generic;

using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.AudioControllerHelpers
{
    /// <summary>
    /// Serves as a holder for AudioController auxiliary functions.
    /// </summary>
    internal class AudioControllerHelper
    {
        #region Methods

        /// <summary>
        /// Selects which subItem to play (if the item has any), using the item's own pick mode.
        /// </summary>
        /// <param name="audioItem">Audio item.</param>
        /// <returns>The sub items to play.</returns>
        internal static AudioSubItem[] ChooseSubItems(AudioItem audioItem)
        {
            // This uses the item's own configured pick mode.
            return ChooseSubItems(audioItem, audioItem.SubItemPickMode);
        }

        /// <summary>
        /// Depending on a specified pickMode selects which subItem to play (if the item has any).
        /// </summary>
        /// <param name="audioItem">Audio item.</param>
        /// <param name="pickMode">Pick mode.</param>
        /// <returns>The sub items to play.</returns>
        internal static AudioSubItem[] ChooseSubItems(AudioItem audioItem, AudioPickSubItemMode pickMode)
        {
            if (audioItem.subItems == null)
            {
                // A null result means there is nothing to play, and callers return no audio
                // object.
                return null;
            }

            int n = audioItem.subItems.Length;

            // No subitems to choose from - return
            if (n == 0)
            {
                return null;
            }

            // With exactly one subitem, index 0 is used whatever the mode, even Disabled.
            int iToPlay = 0;

            // *** Choose a subitem ***
            // Only one subItem in an item - ignore mode
            if (n > 1)
            {
                switch (pickMode)
                {
                    case AudioPickSubItemMode.Disabled:
                        // Disabled yields null only when there are two or more subitems.
                        return null;
                    case AudioPickSubItemMode.Sequence:
                        // The sequence wraps around: with n = 3 and last chosen 2, the next pick
                        // is (2 + 1) % 3 = 0. A last chosen of -1 gives 0.
                        iToPlay = (audioItem._lastChosen + 1) % n;
                        break;
                    case AudioPickSubItemMode.SequenceWithRandomStart:

                        // First time - pick a random subitem to play
                        if (audioItem._lastChosen == -1)
                        {
                            // The integer Range excludes its maximum, so this picks 0 to n-1.
                            iToPlay = UnityEngine.Random.Range(0, n);
                        }
                        else
                        {
                            iToPlay = (audioItem._lastChosen + 1) % n;
                        }

                        break;
                    case AudioPickSubItemMode.Random:
                        iToPlay = ChooseRandomSubitem(audioItem, true);
                        break;
                    case AudioPickSubItemMode.RandomNotSameTwice:
                        iToPlay = ChooseRandomSubitem(audioItem, false);
                        break;
                    case AudioPickSubItemMode.AllSimultaneously:
                        AudioSubItem[] allSimultaneous = new AudioSubItem[n];
                        // A copy is returned, and the return comes before _lastChosen is updated,
                        // so sequence state is left untouched.
                        Array.Copy(audioItem.subItems, allSimultaneous, n);

                        return allSimultaneous;
                    case AudioPickSubItemMode.TwoSimultaneously:
                        AudioSubItem[] twoSimultaneous = new AudioSubItem[2];

                        // Each call stores its pick in _lastChosen, so the second call excludes
                        // the first call's subitem.
                        twoSimultaneous[0] = ChooseSubItems(audioItem, AudioPickSubItemMode.RandomNotSameTwice)[0];
                        twoSimultaneous[1] = ChooseSubItems(audioItem, AudioPickSubItemMode.RandomNotSameTwice)[0];

                        return twoSimultaneous;
                    default:
                        iToPlay = ChooseRandomSubitem(audioItem, false);
                        break;
                }
            }

            // Keep track of the last chosen subitem for sequences and to avoid playing it twice in a row
            audioItem._lastChosen = iToPlay;

            AudioSubItem[] audSubItems = new AudioSubItem[1];
            audSubItems[0] = audioItem.subItems[iToPlay];

            return audSubItems;
        }

        /// <summary>
        /// Selects a random subitem from an AudioItem according to its probability.
        /// </summary>
        /// <returns>Index of the subItem (in AudioItem.subItems)</returns>
        private static int ChooseRandomSubitem(AudioItem audioItem, bool allowSameElementTwiceInRow)
        {
            // _SummedProbability is treated as the running total up to and including each subitem,
            // on a scale whose full range is 1.
            int n = audioItem.subItems.Length;
            int iToPlay = 0;

            float probability;
            float probablilityOffset = 0;
            if (!allowSameElementTwiceInRow)
            {
                if (audioItem._lastChosen >= 0)
                {
                    // This is the width of the last chosen slot: its running total minus the
                    // previous one.
                    probablilityOffset = audioItem.subItems[audioItem._lastChosen]._SummedProbability;
                    if (audioItem._lastChosen >= 1)
                    {
                        probablilityOffset -= audioItem.subItems[audioItem._lastChosen - 1]._SummedProbability;
                    }
                }
                else
                {
                    probablilityOffset = 0;
                }

                // The draw range shrinks by that width so the excluded subitem gets no share.
                probability = 1 - probablilityOffset;
            }
            else
            {
                probability = 1;
            }

            // Example: with totals 0.2, 0.5, 1.0 and last chosen 1, the offset is 0.3 and the draw
            // is 0 to 0.7. Below 0.2 picks 0, and otherwise 2 is picked.
            float randomFloat = UnityEngine.Random.Range(0f, probability);

            int i;

            for (i = 0; i < n - 1; i++)
            {
                float subItemProbability = audioItem.subItems[i]._SummedProbability;
                if (!allowSameElementTwiceInRow)
                {
                    if (i == audioItem._lastChosen)
                    {
                        continue;
                    }

                    if (i > audioItem._lastChosen)
                    {
                        // Subitems after the excluded one slide down by its width to close the
                        // gap.
                        subItemProbability -= probablilityOffset;
                    }
                }

                if (subItemProbability > randomFloat)
                {
                    iToPlay = i;
                    break;
                }
            }

            // Play the last element?
            if (i == n - 1)
            {
                // If no earlier threshold exceeded the draw, the last subitem takes the remainder
                // without a check of its own.
                iToPlay = n - 1;
            }

            return iToPlay;
        }

        /// <summary>
        /// Init audio controller main dictionary, assign an id for every audio item & validate the audio object prefab.
        /// </summary>
        /// <param name="audioItems">Audio Item list.</param>
        /// <param name="AudioCategories">Audio Category list.</param>
        internal static void InitializeAudioItems(ref Dictionary<string, AudioItem> audioItems, AudioCategory[] AudioCategories)
        {
            // The dictionary is rebuilt from scratch, and items from any earlier initialization
            // are dropped.
            audioItems = new Dictionary<string, AudioItem>();
            foreach (AudioCategory audCat in AudioCategories)
            {
                // Analyse audio categories
                audCat.AnalyseAudioItems(audioItems);

                // Validate audio objects prefab
                if (audCat.AudioObjectPrefab)
                {
                    // Validation only logs here, so a bad prefab does not stop initialization.
                    ValidateAudioObjectPrefab(audCat.AudioObjectPrefab);
                }
            }
        }

        /// <summary>
        /// Apply volume change of every audio objects loaded in-game.
        /// </summary>
        internal static void ApplyVolumeChange(AudioObject[] audioObjects)
        {
            foreach (AudioObject aObj in audioObjects)
            {
                aObj._ApplyVolume();
            }
        }

        /// <summary>
        /// Retrieves the category with the specified name.
        /// </summary>
        /// <param name="name">Audio category name.</param>
        /// <returns>Returns audio category.</returns>
        internal static AudioCategory GetCategory(string name, AudioCategory[] AudioCategories)
        {
            // This is a linear search in which the first matching name wins. When none matches, it
            // logs and returns null.
            foreach (AudioCategory audioCategory in AudioCategories)
            {
                if (audioCategory.Name == name)
                {
                    return audioCategory;
                }
            }

            Debug.Log(string.Format("AudioController: GetCategory:  Category {0} does not exist", name));
            return null;
        }

        /// <summary>
        /// Validates the audio object prefab.
        /// </summary>
        /// <returns>Whether the audio object prefab is valid.</returns>
        /// <param name="audioPrefab">Audio prefab.</param>
        internal static bool ValidateAudioObjectPrefab(GameObject audioPrefab)
        {
            // Check that audio object prefab is setup correctly
            if (AudioController.Instance.UsePooledAudioObjects && audioPrefab.GetComponent<PoolableObject>() == null)
            {
                Debug.LogWarning("AudioObject prefab does not have the PoolableObject component. Pooling will not work.");
            }

            // A missing AudioObject is the only failure. A missing PoolableObject only warns.
            if (audioPrefab.GetComponent<AudioObject>() == null)
            {
                Debug.LogError("AudioObject prefab must have the AudioObject script component!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// If the categories are not validated calls InitializeAudioItems to do so.
        /// </summary>
        internal static void ValidateCategories(ref bool categoriesValidated, ref Dictionary<string, AudioItem> audioItems, AudioCategory[] AudioCategories)
        {
            // The dictionary is built only once, until InvalidateCategories clears the flag.
            if (!categoriesValidated)
            {
                InitializeAudioItems(ref audioItems, AudioCategories);
                categoriesValidated = true;
            }
        }

        /// <summary>
        /// Marks the categories as not validated.
        /// </summary>
        internal static void InvalidateCategories(ref bool categoriesValidated)
        {
            // The next ValidateCategories call rebuilds the item dictionary.
            categoriesValidated = false;
        }

        /// <summary>
        /// Log the data when audio object is created by the PlayClip method.
        /// </summary>
        /// <param name="subItem">Audio Subitem.</param>
        /// <param name="delay">Delay.</param>
        /// <param name="parentObject">Parent object of the audio object.</param>
        /// <param name="position">Position of audio object in world space.</param>
        /// <param name="startTime">Start time in the audio clip in seconds.</param>
        /// <param name="volume">Actual volume of audio item.</param>
        /// <param name="audioPrefab">Audio prefab which was used to instantiate the audio object.</param>
        internal static void LogData(AudioSubItem subItem, float delay, GameObject parentObject, Vector3 position, float startTime, float volume, GameObject audioPrefab)
        {
            // An empty string is logged as the parent name when there is no parent.
            AudioLog.Log_PlayClip(new AudioLog.LogData_PlayClip()
                {
                    audioID = subItem.item.Name,
                    category = subItem.item.category.Name,
                    clipName = subItem.Clip.name,
                    delay = delay,
                    parentObject = parentObject != null ? parentObject.name : string.Empty,
                    position = position,
                    startTime = startTime,
                    volume = volume,
                    audioPrefab = audioPrefab
                });
        }

        #endregion
    }
}
