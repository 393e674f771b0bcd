// Stand-in for the engine's 2D ray hit; collider is null when nothing was hit.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public Vector2 point { get; internal set; }

        public float distance { get; internal set; }

        public Transform transform => collider == null ? null : collider.transform;
    }
}
