// Stand-in for the engine's sprite: a blank placeholder with a name and a size in world units.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Vector2 size { get; }

        public Sprite(string name, Vector2 size)
        {
            this.name = name;
            this.size = size;
        }
    }
}
