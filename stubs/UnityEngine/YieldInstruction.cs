// Stand-in for the engine's base of the things a coroutine can yield.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
