// Plain stand-in for the Unity engine's AnimationClip: nothing is animated, so a clip holds nothing.
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
    }
}
