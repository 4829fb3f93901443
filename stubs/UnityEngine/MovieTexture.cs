// Plain stand-in for the Unity engine's MovieTexture: nothing is decoded or shown, and a movie's
// sound is silence. It is ready once its download is done, then plays for its duration of game time, from
// the start again while it loops.
namespace UnityEngine
{
    public sealed class MovieTexture : Texture
    {
        /// <summary>Movies can't be decoded here, so each lasts this long.</summary>
        public const float STAND_IN_DURATION = 1f;

        private const int AUDIO_FREQUENCY = 8000;

        private readonly WWW _source;
        private AudioClip _audioClip;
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

        /// <summary>The movie's sound: silence as long as the movie.</summary>
        public AudioClip audioClip
        {
            get
            {
                if (_audioClip == null)
                {
                    _audioClip = AudioClip.Create(_source.url, (int)(duration * AUDIO_FREQUENCY), 1, AUDIO_FREQUENCY, false, false);
                }

                return _audioClip;
            }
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
