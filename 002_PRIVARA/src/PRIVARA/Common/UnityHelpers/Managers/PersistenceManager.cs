/*
 * Keeps objects alive across scene loads and records them, so DestroyPersistedObjects can destroy
 * them all and empty the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PRIVARA.Common.UnityHelpers.Managers
{
    public static class PersistenceManager
    {
        private static List<GameObject> _persistedObjects = new List<GameObject>();

        public static void PersistObject(GameObject gameObject)
        {
            GameObject.DontDestroyOnLoad(gameObject);
            // No duplicate check: persisting the same object twice records it twice.
            _persistedObjects.Add(gameObject);
        }

        public static void DestroyPersistedObjects()
        {
            foreach (var gameObject in _persistedObjects)
            {
                GameObject.DestroyImmediate(gameObject);
            }
            _persistedObjects.Clear();
        }
    }
}
