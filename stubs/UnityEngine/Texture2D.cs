// Stand-in for the engine's texture; the scripts only name the type.
namespace UnityEngine
{
    public class Texture2D : Object
    {
    }
}
