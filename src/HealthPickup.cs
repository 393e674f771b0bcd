using UnityEngine;

/// <summary>
/// A parked ambulance; once NPCEnabler switches it on it drives along its lane.
/// </summary>
public class HealthPickup : MonoBehaviour
{
    [SerializeField] private float speed = 4f;

    private void Update()
    {
        transform.Translate(Vector3.right * speed * Time.deltaTime);
    }
}
