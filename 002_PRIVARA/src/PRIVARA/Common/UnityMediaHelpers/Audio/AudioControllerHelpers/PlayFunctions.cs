/*
 * Starts playback of audio items and sub-items, either by creating an AudioObject per sub-item or
 * by a one-shot on a prefab's AudioSource. PlayAudioItem stamps the item's last-played time, lets
 * AudioControllerHelper choose the sub-items, and plays each one through PlayAudioSubItem.
 */
using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.AudioControllerHelpers
{
	/// <summary>
	/// Plays the specific audio provided
	/// </summary>
	internal class PlayFunctions
	{
		

		internal static AudioObject PlayAudioItem (AudioItem audioItem, float volume, Vector3 worldPosition, Transform parentObj, float delay, float startTime,
		                   bool playWithoutAudioObject, GameObject audioObjectPrefab, bool usePooledAudioObjects)
		{	
			AudioObject audioObject = null;
			
			audioItem._lastPlayedTime = AudioController.systemTime;
			
			AudioSubItem[] subItems = AudioControllerHelper.ChooseSubItems(audioItem);
			
			if(subItems == null) return null;
			
			foreach( AudioSubItem subItem in subItems )
			{
				if (subItem != null)
				{
					AudioObject obj = PlayAudioSubItem(subItem, volume, worldPosition, parentObj, delay, startTime, playWithoutAudioObject, audioObjectPrefab, usePooledAudioObjects);
					// Every non-null sub-item is played. The returned object is the last one
					// created, or null if none was created.
					if(obj)
						audioObject = obj;
				}
			}
			return audioObject;
		}
		
		internal static AudioObject PlayAudioSubItem(AudioSubItem subItem, float volume, Vector3 worldPosition, Transform parentObj, float delay, float startTime,
		                   bool playWithoutAudioObject, GameObject defaultAudioObjectPrefab, bool usePooledAudioObjects)
		{
			if (playWithoutAudioObject)
			{
				AudioItem parentItem = subItem.item;
				
				GameObject defaultAudioObjectPrefabToUse;
				
				// The prefab is looked up first on the item, then on its category, then falls back
				// to the caller's default.
				if(parentItem.AudioObjectPrefab != null)
				{
					defaultAudioObjectPrefabToUse = parentItem.AudioObjectPrefab;
				}
				else if(parentItem.category.AudioObjectPrefab != null)
				{
					defaultAudioObjectPrefabToUse = parentItem.category.AudioObjectPrefab;
				}
				else
				{
					defaultAudioObjectPrefabToUse = defaultAudioObjectPrefab;
				}
				
				// The one-shot volume is item times sub-item times category volume, passed through
				// AudioObject.TransformVolume. No AudioObject is made, so null is returned.
				defaultAudioObjectPrefabToUse.audio.PlayOneShot(subItem.Clip, AudioObject.TransformVolume(parentItem.Volume * subItem.Volume * parentItem.category.Volume));

				return null;
			}
			
			AudioObject newAudioObject = AudioObjectCreation.CreateAudioObjectFromSubItem(subItem, volume, worldPosition, parentObj, delay, startTime, defaultAudioObjectPrefab, usePooledAudioObjects);
			
			// The total delay is the caller's plus the sub-item's plus the item's, so 1 + 0.5 +
			// 0.25 starts the sound after 1.75 s.
			newAudioObject.Play(delay + subItem.Delay + subItem.item.Delay);
			
			if (subItem.FadeIn > 0)
			{
				newAudioObject.FadeIn(subItem.FadeIn);
			}
			
			return newAudioObject;
		}
	}
}
