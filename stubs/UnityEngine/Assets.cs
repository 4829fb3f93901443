// Plain stand-in for the Unity engine's asset types: nothing is rendered, they only hold names.
namespace UnityEngine
{
    public class Material : Object
    {
    }

    public class Texture : Object
    {
    }
}
