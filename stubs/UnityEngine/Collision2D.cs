// Stand-in for the engine's collision report; the host builds one with the other collider when
// it sends OnCollisionEnter2D.
namespace UnityEngine
{
    public class Collision2D
    {
        public Collision2D(Collider2D other) => collider = other;

        public Collider2D collider { get; }

        public GameObject gameObject => collider.gameObject;

        public Transform transform => collider.transform;
    }
}
