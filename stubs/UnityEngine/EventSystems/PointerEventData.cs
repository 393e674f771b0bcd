// Stand-in for the engine's pointer event; the host makes one when it presses a button.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }
}
