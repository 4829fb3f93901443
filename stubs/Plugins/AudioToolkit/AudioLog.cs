// Small working replacement for the Audio Toolkit's AudioLog, written from this project's callers:
// it writes what it is given to the log.
using UnityEngine;

public static class AudioLog
{
    public class LogData_PlayClip
    {
        public string audioID;
        public string category;
        public string clipName;
        public float delay;
        public string parentObject;
        public Vector3 position;
        public float startTime;
        public float volume;
        public GameObject audioPrefab;
    }

    public static void Log_PlayClip(LogData_PlayClip data)
    {
        Debug.Log(string.Format("AudioLog: PlayClip {0} ({1}) clip {2} volume {3} delay {4} start {5} at {6} parent '{7}' prefab {8}",
            data.audioID, data.category, data.clipName, data.volume, data.delay, data.startTime, data.position, data.parentObject, data.audioPrefab != null ? data.audioPrefab.name : string.Empty));
    }
}
