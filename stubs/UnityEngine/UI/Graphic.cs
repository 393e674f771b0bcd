// Stand-in for the engine's UI graphic base: it draws nothing and exposes its RectTransform.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public RectTransform rectTransform => (RectTransform)transform;
    }
}
