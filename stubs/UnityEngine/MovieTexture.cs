// Plain stand-in for the Unity engine's MovieTexture: nothing is decoded or shown, and a movie has
// no sound. It is ready once its download is done, then plays for its duration of game time, from
// the start again while it loops.
namespace UnityEngine
{
    public sealed class MovieTexture : Texture
    {
        /// <summary>Movies can't be decoded here, so each lasts this long.</summary>
        public const float STAND_IN_DURATION = 1f;

        private readonly WWW _source;
        private float _startedAt;
        private bool _isPlaying;

        internal MovieTexture(WWW source)
        {
            _source = source;
        }

        public bool isReadyToPlay
        {
            get { return _source.isDone && _source.error == null; }
        }

        public bool loop { get; set; }

        public float duration
        {
            get { return STAND_IN_DURATION; }
        }

        public bool isPlaying
        {
            get { return _isPlaying && (loop || Time.time - _startedAt < duration); }
        }

        public AudioClip audioClip
        {
            get { return null; }
        }

        public void Play()
        {
            if (!isPlaying)
            {
                _startedAt = Time.time;
                _isPlaying = true;
            }
        }

        public void Stop()
        {
            _isPlaying = false;
        }
    }
}
