/*
 * Lowers the volume of named audio categories as a collider comes close to this object, and
 * restores them when the collider leaves or the object is destroyed. Start records each category's
 * volume and adds a spherical trigger. Its radius is the AudioSource's maxDistance, or
 * maximumDistance when there is no source. OnTriggerStay then sets each category's volume from the
 * collider's distance to the position saved in Start.
 */
using UnityEngine;
using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.BackgroundSound
{
	/// <summary>
	/// Lower category audio based on distance from audio source.
	/// </summary>
	public class LowerCategoriesProximity : MonoBehaviour
	{
	
		public CategoryToLower[] categoriesToLower;

		[Range( 0f, 3.4028234663852886E+38f )]
		public float maximumDistance = 15f;

		protected const float FADE_TIME_ON_EXIT = 1f;
	
		//Fields
		protected Vector3 _audioSourcePosition;
		protected SphereCollider _sphericalBounds;
	
		// Method 
		protected virtual void Start ()
		{

			AudioSource audioSource = gameObject.GetComponent<AudioSource>();
	
			float maximumDistanceToUse = (audioSource != null ? audioSource.maxDistance : maximumDistance);
	
			foreach (CategoryToLower categoryToLower in categoriesToLower)
			{
				categoryToLower.originalVolume = AudioController.GetCategory(categoryToLower.categoryName).Volume;
				// The roll-off spans from minimumDistance out to the range, so a range of 15 and a
				// minimum of 5 give 10.
				categoryToLower.rollOffDistance = maximumDistanceToUse - categoryToLower.minimumDistance;
			}
	
			_sphericalBounds = gameObject.AddComponent<SphereCollider>();
			_sphericalBounds.collider.enabled = true;
			_sphericalBounds.radius = maximumDistanceToUse;
			_sphericalBounds.isTrigger = true;
	
			// The position is captured once, so moving this object later does not change the
			// distance measurement.
			_audioSourcePosition = transform.position;
	
		}
	
		protected virtual void OnTriggerStay (Collider other)
		{	
			// Each staying collider sets the volumes from its own distance, so with several
			// inside, the last one handled in a step decides.
			float distanceToAudioSource = Mathf.Abs(Vector3.Distance(_audioSourcePosition, other.transform.position));
			
			foreach (CategoryToLower categoryToLower in categoriesToLower)
			{
				if(distanceToAudioSource<categoryToLower.minimumDistance)
				{
					// Silence
					AudioController.GetCategory(categoryToLower.categoryName).Volume = 0f;
				}
				else if(distanceToAudioSource<categoryToLower.rollOffDistance + categoryToLower.minimumDistance)
				{
					// Linear roll-off. With minimum 5, roll-off 10 and distance 10, the volume is
					// (10 - 5) / 10 = 0.5 of the original. Beyond minimum plus roll-off, the
					// volume is left untouched.
					float distAdjustedRolloff = distanceToAudioSource - categoryToLower.minimumDistance;
					AudioController.GetCategory(categoryToLower.categoryName).Volume = Mathf.Clamp(categoryToLower.originalVolume*(distAdjustedRolloff / categoryToLower.rollOffDistance), 0f, categoryToLower.originalVolume);
				}
			}
			
			if(distanceToAudioSource > _sphericalBounds.radius)
			{
				FadeCategoriesToOriginalVolume();

			}
	
		}
	
		protected virtual void OnTriggerExit (Collider other)
		{
			FadeCategoriesToOriginalVolume();
		}
		
		protected virtual void OnDestroy()
		{
			FadeCategoriesToOriginalVolume();
		}

		protected void FadeCategoriesToOriginalVolume()
		{
			foreach (CategoryToLower categoryToLower in categoriesToLower)
			{
				// Fades back to the volumes recorded in Start over FADE_TIME_ON_EXIT, which is 1
				// s.
				AudioMixManager.FadeCategory(categoryToLower.categoryName, categoryToLower.originalVolume, FADE_TIME_ON_EXIT);
			}
		}
	}
}
