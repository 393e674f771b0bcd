// Stand-in for the engine's Transform: position in a parent/child tree (translation only; rotation
// is kept but not composed), children by index or name, and foreach over them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 right { get; set; } = Vector3.right;

        public Vector3 position
        {
            // World position only adds parent positions; unlike Unity, a parent's rotation and
            // scale are ignored.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;

        public int childCount => children.Count(c => c != null);

        public Transform GetChild(int index) => children.Where(c => c != null).ElementAt(index);

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            List<Behaviour> wasOn = Engine.LiveBehaviours(gameObject);
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
            Engine.ActivationChanged(gameObject, wasOn);
        }

        /// <summary>
        /// Matches only a direct child's exact name; Unity's Find also accepts paths such as a/b.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c != null && c.name == n);

        public void Translate(Vector3 translation) => position += translation;

        public void Rotate(Vector3 eulers)
        {
            Vector3 e = rotation.eulerAngles + eulers;
            rotation = Quaternion.Euler(e.x % 360f, e.y % 360f, e.z % 360f);
        }

        public IEnumerator GetEnumerator() => children.Where(c => c != null).ToList().GetEnumerator();

        internal List<Transform> Children => children;
    }
}
