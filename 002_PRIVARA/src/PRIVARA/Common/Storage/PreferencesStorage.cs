/*
 * Implements IStorage as direct pass-throughs to Unity PlayerPrefs string keys; a missing key
 * reads back as PlayerPrefs' default string.
 */
using UnityEngine;

namespace PRIVARA.Common.Storage
{
    public class PreferencesStorage : IStorage
    {
        public string Get(string key)
        {
            return PlayerPrefs.GetString(key);
        }

        public void Set(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public void Remove(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }
    }
}
