// Plain stand-in for the Unity engine's animation components. Nothing is animated: an Animator keeps
// its parameters, layer weights, root-motion flag and the state each layer is in (a state lasts one
// second, counted from when it was entered); a legacy Animation keeps which clip plays and for how
// long, and a cross-fade switches to the named clip at once (nothing is blended).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1
    }

    public enum PlayMode
    {
        StopAll = 4
    }

    public struct AnimatorStateInfo
    {
        public int nameHash { get; internal set; }

        public float normalizedTime { get; internal set; }

        public bool IsName(string name)
        {
            return nameHash == Animator.StringToHash(name);
        }
    }

    public class Animator : Behaviour
    {
        private const float STATE_LENGTH = 1f;

        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private readonly Dictionary<int, float> _layerWeights = new Dictionary<int, float>();
        private readonly Dictionary<int, KeyValuePair<string, float>> _states = new Dictionary<int, KeyValuePair<string, float>>();

        public bool applyRootMotion { get; set; }

        public AnimatorCullingMode cullingMode { get; set; }

        public static int StringToHash(string name)
        {
            return name.GetHashCode();
        }

        public void SetFloat(string name, float value)
        {
            _parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            return Get<float>(name);
        }

        public void SetBool(string name, bool value)
        {
            _parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return Get<bool>(name);
        }

        public void SetInteger(string name, int value)
        {
            _parameters[name] = value;
        }

        public int GetInteger(string name)
        {
            return Get<int>(name);
        }

        /// <summary>The base layer weighs 1, any other layer 0 until set.</summary>
        public float GetLayerWeight(int layerIndex)
        {
            float weight;
            return _layerWeights.TryGetValue(layerIndex, out weight) ? weight : layerIndex == 0 ? 1f : 0f;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            _layerWeights[layerIndex] = weight;
        }

        /// <summary>Enters the state on the layer now.</summary>
        public void Play(string stateName, int layer = 0)
        {
            _states[layer] = new KeyValuePair<string, float>(stateName, Time.time);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            KeyValuePair<string, float> state;
            if (!_states.TryGetValue(layerIndex, out state))
            {
                return new AnimatorStateInfo();
            }

            return new AnimatorStateInfo { nameHash = StringToHash(state.Key), normalizedTime = (Time.time - state.Value) / STATE_LENGTH };
        }

        private T Get<T>(string name)
        {
            object value;
            return _parameters.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>A legacy Animation: the clip it plays counts as playing for the clip's length.</summary>
    public class Animation : Behaviour
    {
        private AnimationClip _playing;
        private float _startedAt;

        public AnimationClip clip { get; set; }

        public bool playAutomatically { get; set; } = true;

        public bool isPlaying
        {
            get { return _playing != null && Time.time - _startedAt < _playing.length; }
        }

        public bool Play()
        {
            _playing = clip;
            _startedAt = Time.time;
            return clip != null;
        }

        /// <summary>
        /// The clip of this name plays from now, in place of the one playing. Only the default clip is
        /// held here: another name stands for a clip the scene gives the animation, played until the
        /// next.
        /// </summary>
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            _playing = clip != null && clip.name == animation ? clip : new AnimationClip { name = animation, length = float.PositiveInfinity };
            _startedAt = Time.time;
        }

        /// <summary>The state of the clip of this name: enabled while that clip plays.</summary>
        public AnimationState this[string name]
        {
            get { return new AnimationState { enabled = isPlaying && _playing.name == name }; }
        }
    }

    public sealed class AnimationState
    {
        public bool enabled { get; internal set; }
    }
}
