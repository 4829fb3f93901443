// Plain stand-in for the Unity engine's Animator: it plays no animation and holds the parameters
// that scripts set and read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public float GetFloat(string name)
        {
            float value;
            _floats.TryGetValue(name, out value);
            return value;
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }
    }
}
