// Stand-in for the engine's texture: a blank placeholder of a size.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width { get; }

        public int height { get; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
