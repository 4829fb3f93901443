/*
 * Plays sounds through one shared static slot. Each PlaySound call stops the previous sound, if it
 * is still playing, with a 0.3-second fade before starting the new one.
 */
using UnityEngine;

public static class MinkusSound
{
    private static AudioObject currentMinkusSound;

    public static void PlaySound( string name, float volume, float delay )
    {
        StopMinkusSound( 0.3f );
        currentMinkusSound = AudioController.Play( name, volume, delay );
    }

    public static void StopMinkusSound( float fadeout )
    {
        if (currentMinkusSound != null && currentMinkusSound.IsPlaying())
        {
            currentMinkusSound.Stop( fadeout );
        }
    }
}
