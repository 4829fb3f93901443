// Plain stand-in for the Unity engine's Mesh: nothing is rendered, so a mesh holds nothing.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
    }
}
