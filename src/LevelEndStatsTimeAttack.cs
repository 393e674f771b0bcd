/*
 * Fills in the first row of the time-attack results panel once. Each time it is enabled, it finds
 * the Countdown and plays the StatsPanel animation. On the first Update that has a countdown, it
 * stops the timer, formats the finish time and writes the username, the time, a fixed XP of 25 and
 * the level's coin reward.
 */
using TMPro;
using UnityEngine;

public class LevelEndStatsTimeAttack : MonoBehaviour
{
    [SerializeField]
    private LevelEndFieldClass[] DisplayArray;
    [SerializeField]
    private Countdown countdown;
    /// <summary>
    /// A value of -1 means no time was set. SetPlayerTime on the race-over canvas sets it before
    /// this panel runs; otherwise the countdown's current time is used.
    /// </summary>
    public float playerFinishTime = -1f;
    private bool statsUpdated = false;


    void OnEnable()
    {
        countdown = FindObjectOfType<Countdown>();
        var animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.Play("StatsPanel");
        }
    }
    void Update()
    {
        if (statsUpdated)
        {
            return;
        }

        if (countdown != null)
        {
            countdown.StopTimer();
            if (playerFinishTime < 0)
            {
                playerFinishTime = countdown.GetCurrentTime();
            }
                // A finish time of 125.7 gives 2 minutes and 5 seconds, which shows as "02:05".
                int minutes = Mathf.FloorToInt(playerFinishTime / 60);
                int seconds = Mathf.FloorToInt(playerFinishTime % 60);
                string formattedTime = string.Format("{0:00}:{1:00}", minutes, seconds);
                DisplayArray[0].Name.text = GameDataManager.instance.DataHolder.data.username;
                DisplayArray[0].Time.text = formattedTime;
                DisplayArray[0].Xp.text = "25";
                DisplayArray[0].Coin.text = New_LevelManager.Instance.CoinReward;
                // This latch is never reset, so enabling the panel again does not refresh the row.
                statsUpdated = true;
        }
    }
}
