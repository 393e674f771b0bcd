// Stand-in for the engine's sprite renderer: it draws nothing; bounds come from the sprite's size
// at the object's position, and are empty on a prefab asset, which is in no scene.
namespace UnityEngine
{
    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }

        public Bounds bounds => new Bounds(transform.position, sprite == null || gameObject.isPrefab ? Vector3.zero : (Vector3)sprite.size);
    }
}
