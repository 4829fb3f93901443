// Small working replacement for the Audio Toolkit's AudioObject, written from this project's callers:
// one sound on its own game object, played through the engine's AudioSource. It fades in and out,
// and once its sound has ended or been stopped it tells the AudioController of a playlist track
// played to its end, then goes back to its pool.
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioObject : MonoBehaviour
{
    public string audioID;

    public AudioCategory category;

    public AudioSubItem subItem;

    public GameObject AudioPrefab;

    /// <summary>The audio clock time at which the sound starts, or -1 before it is played.</summary>
    public double startedPlayingAtTime = -1;

    internal float _volumeExcludingCategory = 1f;

    internal float _startClipAtTime;

    internal float _stopClipAtTime;

    internal bool _isCurrentPlaylistTrack;

    private float _fadeVolume = 1f;

    private float _fadeSpeed;

    private bool _used;

    private bool _paused;

    public float volume
    {
        get { return _volumeExcludingCategory; }
        set
        {
            _volumeExcludingCategory = value;
            _ApplyVolume();
        }
    }

    /// <summary>Seconds played since the clip's start point.</summary>
    public float audioTime
    {
        get { return audio.time - _startClipAtTime; }
        set { audio.time = value + _startClipAtTime; }
    }

    public float clipLength
    {
        get { return (_stopClipAtTime > 0f ? _stopClipAtTime : audio.clip.length) - _startClipAtTime; }
    }

    public static float TransformVolume(float volume)
    {
        return volume;
    }

    /// <summary>The pitch factor of a shift in semitones: 12 semitones up doubles it.</summary>
    public static float TransformPitch(float semitones)
    {
        return Mathf.Pow(2f, semitones / 12f);
    }

    public void Play()
    {
        Play(0f);
    }

    /// <summary>Plays, or goes on after a pause, once the delay has passed.</summary>
    public void Play(float delay)
    {
        _used = true;
        _paused = false;
        startedPlayingAtTime = AudioSettings.dspTime + delay;
        audio.PlayDelayed(delay);
    }

    public void Pause()
    {
        _paused = true;
        audio.Pause();
    }

    public bool IsPaused()
    {
        return _paused;
    }

    public bool IsPlaying()
    {
        return audio.isPlaying;
    }

    /// <summary>Raises the volume from silence to the object's own over the time.</summary>
    public void FadeIn(float fadeInTime)
    {
        _fadeVolume = fadeInTime > 0f ? 0f : 1f;
        _fadeSpeed = fadeInTime > 0f ? 1f / fadeInTime : 0f;
        _ApplyVolume();
    }

    /// <summary>Stops now; the object goes back to its pool on its next update.</summary>
    public void Stop()
    {
        _used = true;
        _isCurrentPlaylistTrack = false;
        audio.Stop();
    }

    /// <summary>Fades to silence over the time, then stops.</summary>
    public void Stop(float fadeOutTime)
    {
        if (fadeOutTime > 0f)
        {
            _fadeSpeed = -1f / fadeOutTime;
        }
        else
        {
            Stop();
        }
    }

    /// <summary>The object's volume times its fade, its category's volume and the controller's.</summary>
    public void _ApplyVolume()
    {
        float categoryVolume = category != null ? category.Volume : 1f;
        audio.volume = TransformVolume(_volumeExcludingCategory * _fadeVolume * categoryVolume * AudioController.Instance.Volume);
    }

    private void Update()
    {
        if (_fadeSpeed != 0f)
        {
            _fadeVolume = Mathf.Clamp01(_fadeVolume + _fadeSpeed * Time.deltaTime);
            _ApplyVolume();
            if (_fadeVolume == 0f && _fadeSpeed < 0f)
            {
                Stop();
            }
            else if (_fadeVolume == 1f)
            {
                _fadeSpeed = 0f;
            }
        }

        if (_stopClipAtTime > 0f && audio.time >= _stopClipAtTime)
        {
            audio.Stop();
        }

        if (_used && !_paused && !audio.isPlaying)
        {
            if (_isCurrentPlaylistTrack)
            {
                AudioController.NotifyPlaylistTrackCompleteleyPlayed(this);
            }

            _used = false;
            _fadeVolume = 1f;
            _fadeSpeed = 0f;
            startedPlayingAtTime = -1;
            ObjectPoolController.Destroy(gameObject);
        }
    }
}
