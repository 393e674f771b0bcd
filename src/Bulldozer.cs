using UnityEngine;

/// <summary>
/// A parked bulldozer; once NPCEnabler switches it on it drives along its lane, toward the
/// player for a negative speed.
/// </summary>
public class Bulldozer : MonoBehaviour
{
    [SerializeField] private float speed = -3f;

    private void Update()
    {
        transform.Translate(Vector3.right * speed * Time.deltaTime);
    }
}
