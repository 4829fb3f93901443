/*
 * Plays a sound by audio ID, keeps only the most recent AudioObject, and stops that one with a
 * half-second fade.
 */
using UnityEngine;

public class AnimationSound : MonoBehaviour {

    private const float FADE_OUT_TIME = 0.5f;

    private AudioObject audioObject;

    public void PlaySound( string audioID )
    {
        audioObject = AudioController.Play( audioID );
    }

    public void StopSound()
    {
        if (audioObject != null)
        {
            audioObject.Stop( FADE_OUT_TIME );
        }
    }
}
