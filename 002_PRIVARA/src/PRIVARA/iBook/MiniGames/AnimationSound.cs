/*
 * A serializable pairing of an animation name with a sound name.
 */
using System;

namespace PRIVARA.iBook.MiniGames
{
    [System.Serializable]
    public class AnimationSound
    {
        public string animationName;
        public string soundName;
    }
}
