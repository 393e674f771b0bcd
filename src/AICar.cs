using UnityEngine;

/// <summary>
/// A rival car. It stays parked until Countdown enables it, then drives right, speeding up to
/// maxSpeed.
/// </summary>
public class AICar : MonoBehaviour
{
    public string AiProfileName;
    public float maxSpeed = 10f;
    public float acceleration = 2f;
    public float currentSpeed;
    public bool passedFinishline;
    public float maxHealth = 100f;
    public float health = 100f;
    [SerializeField] private float healthBoost = 25f;

    private void Update()
    {
        currentSpeed = Mathf.MoveTowards(currentSpeed, maxSpeed, acceleration * Time.deltaTime);
        transform.Translate(Vector3.right * currentSpeed * Time.deltaTime);
    }

    public void HealthBoost()
    {
        health = Mathf.Min(health + healthBoost, maxHealth);
    }
}
