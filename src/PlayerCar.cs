using UnityEngine;

/// <summary>
/// The player's car: drives itself once the race has started, moves across the lanes while a
/// steering button is held, and takes health boosts.
/// </summary>
public class PlayerCar : MonoBehaviour
{
    public float CurrentCarSpeed;
    public float health;
    [SerializeField] private float healthBoost = 25f;

    private CarStats carStats;
    private AudioSource audioSource;
    private Lane lane;
    /// <summary>
    /// 1 while up is held, -1 while down is held, 0 otherwise.
    /// </summary>
    private int steering;

    private void Awake()
    {
        carStats = GetComponent<CarStats>();
        audioSource = GetComponent<AudioSource>();
        health = carStats.maxHealth;
    }

    private void Update()
    {
        if (steering == 0)
        {
            return;
        }
        if (lane == null)
        {
            lane = FindObjectOfType<Lane>();
        }

        // The outer lanes bound the car, whichever order the lanes are listed in.
        float top = float.MinValue;
        float bottom = float.MaxValue;
        foreach (Transform lanePosition in lane.laneposition)
        {
            top = Mathf.Max(top, lanePosition.position.y);
            bottom = Mathf.Min(bottom, lanePosition.position.y);
        }
        float y = Mathf.Clamp(transform.position.y + steering * carStats.handling * Time.deltaTime, bottom, top);
        transform.position = new Vector3(transform.position.x, y, transform.position.z);
    }

    /// <summary>
    /// Called every frame once the countdown is over: speeds up toward topSpeed at the
    /// acceleration rate and moves right. Once the player has finished (RankManager.finishLine is
    /// false) it no longer speeds up, so the car stops when FinishLine sets its speed to 0.
    /// </summary>
    public void AutoCarMovement()
    {
        if (RankManager.instance == null || RankManager.instance.finishLine)
        {
            CurrentCarSpeed = Mathf.MoveTowards(CurrentCarSpeed, carStats.topSpeed, carStats.accleration * Time.deltaTime);
        }
        transform.Translate(Vector3.right * CurrentCarSpeed * Time.deltaTime);
    }

    public void MoveCarUpPressed()
    {
        steering = 1;
    }

    public void MoveCarUpReleased()
    {
        steering = 0;
    }

    public void MoveCarDownPressed()
    {
        steering = -1;
    }

    public void MoveCarDownReleased()
    {
        steering = 0;
    }

    public void HealthBoost()
    {
        health = Mathf.Min(health + healthBoost, carStats.maxHealth);
    }

    /// <summary>
    /// Starts the engine sound, which loops for the rest of the race.
    /// </summary>
    public void CarAudio()
    {
        audioSource.loop = true;
        audioSource.Play();
    }
}
