// Stand-in for the engine's box collider: an axis-aligned box that Physics2D.Raycast tests.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public Vector2 offset { get; set; }

        public Bounds bounds => new Bounds((Vector3)((Vector2)transform.position + offset), (Vector3)size);
    }
}
