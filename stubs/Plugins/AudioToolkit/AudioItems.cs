// Small working replacement for the Audio Toolkit's data types, written from this project's callers:
// a category holds items and a volume, an item holds the sub-items it chooses from, a sub-item holds
// a clip and how to play it. Every sub-item of an item has the same chance of being picked at random.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AudioCategory
{
    public string Name;

    public AudioItem[] AudioItems = new AudioItem[0];

    public GameObject AudioObjectPrefab;

    [SerializeField]
    private float _volume = 1f;

    [SerializeField]
    private float _originalVolume = 1f;

    /// <summary>Raised with the new value when the original volume is set.</summary>
    public event Action<AudioCategory, float> Changed;

    /// <summary>The volume now; setting it changes the playing objects of the category at once.</summary>
    public float Volume
    {
        get { return _volume; }
        set
        {
            _volume = value;
            foreach (AudioObject audioObject in UnityEngine.Object.FindObjectsOfType<AudioObject>())
            {
                if (audioObject.category == this)
                {
                    audioObject._ApplyVolume();
                }
            }
        }
    }

    /// <summary>The volume the category is set up with, which fades and toggles return to.</summary>
    public float originalVolume
    {
        get { return _originalVolume; }
        set
        {
            _originalVolume = value;
            if (Changed != null)
            {
                Changed(this, value);
            }
        }
    }

    /// <summary>Ties each item and sub-item to its owner and lists the items by name.</summary>
    public void AnalyseAudioItems(Dictionary<string, AudioItem> audioItems)
    {
        foreach (AudioItem item in AudioItems)
        {
            item.category = this;
            if (audioItems.ContainsKey(item.Name))
            {
                Debug.LogWarning(string.Format("AudioCategory: audio item '{0}' is listed twice", item.Name));
            }

            audioItems[item.Name] = item;
            for (int i = 0; i < item.subItems.Length; i++)
            {
                item.subItems[i].item = item;
                item.subItems[i]._SummedProbability = (i + 1f) / item.subItems.Length;
            }
        }
    }
}

[Serializable]
public class AudioItem
{
    public string Name;

    public AudioSubItem[] subItems = new AudioSubItem[0];

    public AudioPickSubItemMode SubItemPickMode = AudioPickSubItemMode.RandomNotSameTwice;

    public float Volume = 1f;

    public float Delay;

    public bool Loop;

    /// <summary>When false the item's objects are kept across scene loads and never pooled.</summary>
    public bool DestroyOnLoad = true;

    public GameObject AudioObjectPrefab;

    [NonSerialized]
    public AudioCategory category;

    internal int _lastChosen = -1;

    internal double _lastPlayedTime = -1;
}

[Serializable]
public class AudioSubItem
{
    public enum TimeSignature
    {
        FourFourths,
        ThreeFourths,
        TwoFourths,
        SixEights
    }

    public AudioSubItemType SubItemType;

    public AudioClip Clip;

    /// <summary>The item played instead when the type is Item.</summary>
    public AudioItem ItemModeAudioItem;

    public float Volume = 1f;

    public float Delay;

    public float FadeIn;

    public float PitchShift;

    public float Pan2D;

    public float ClipStartTime;

    public float ClipStopTime;

    public bool RandomStartPosition;

    public float RandomVolume;

    public float RandomPitch;

    public float RandomDelay;

    public float BPM = 120f;

    public TimeSignature timeSignature;

    /// <summary>Clip times, in seconds, where music may change.</summary>
    public float[] idealTransitionPoints = new float[0];

    [NonSerialized]
    public AudioItem item;

    internal float _SummedProbability;
}
