/*
 * Every 0.25 s from Awake, gives the int parameter "Random" on each Animator of this object and
 * its children a new value from 0 to 99.
 */
using UnityEngine;

public class AnimationRandomizator : MonoBehaviour
{
	private const float RANDOMIZE_ANIMATORS_PERIOD = 0.25f;
	private const string RANDOMIZE_ANIMATORS_METHOD = "RandomizeAnimators";

	void Awake()
	{
		InvokeRepeating(RANDOMIZE_ANIMATORS_METHOD, 0, RANDOMIZE_ANIMATORS_PERIOD);
	}
	
	void RandomizeAnimators()
	{
		Animator[] animators = GetComponentsInChildren<Animator>();
		foreach (Animator animator in animators)
		{
			animator.SetInteger("Random", Random.Range(0, 100));						
		}		
	}
}
