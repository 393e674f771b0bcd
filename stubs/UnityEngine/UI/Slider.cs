// Stand-in for the engine's UI slider: a value kept between 0 and 1.
namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        float current;

        public float value
        {
            get { return current; }
            set { current = Mathf.Clamp01(value); }
        }
    }
}
