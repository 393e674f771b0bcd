// Stand-in for the engine's box collider: an axis-aligned box that Physics2D.Raycast tests.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public Bounds bounds => new Bounds(transform.position, (Vector3)size);
    }
}
