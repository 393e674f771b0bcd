using UnityEngine;

/// <summary>
/// Spawns its obstacle ahead of the player once, when the player reaches this trigger.
/// </summary>
public class ObstacleSpawning : MonoBehaviour
{
    public GameObject spawnItem;
    [SerializeField] private float spawnDistance = 15f;
    private bool spawned;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (spawned || !collision.CompareTag("Player"))
        {
            return;
        }
        spawned = true;
        Vector3 ahead = new Vector3(collision.transform.position.x + spawnDistance, transform.position.y, 0f);
        Instantiate(spawnItem, ahead, Quaternion.identity);
    }
}
