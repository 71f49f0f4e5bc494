// Stand-in for engine namespaces the code imports without naming a type from them; each holds one
// real type of that namespace so the import resolves.
namespace UnityEngine.Scripting
{
    public class PreserveAttribute : System.Attribute
    {
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
    }
}

namespace UnityEngine.PlayerLoop
{
    public struct Initialization
    {
    }
}
