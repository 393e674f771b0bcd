// Stand-in for the engine's 2D collider base: what a trigger or collision message hands on.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }
}
