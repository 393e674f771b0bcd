// Stand-in for the engine's scroll view: the content it moves.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }
    }
}
