using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the race rankings that Countdown keeps in HUD order, and the player's rank while ranks
/// still count.
/// </summary>
public class RankManager : MonoBehaviour
{
    public static RankManager instance;
    public Ranking[] ranking;
    public GameObject[] Aicars;
    /// <summary>
    /// True while ranks still count; FinishLine sets it false once the player has finished.
    /// </summary>
    public bool finishLine = true;
    public int playerRank;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (!finishLine)
        {
            return;
        }
        foreach (Ranking car in ranking)
        {
            if (car.isplayer)
            {
                playerRank = car.rank;
            }
        }
    }

    /// <summary>
    /// The entry named "You" is the player's.
    /// </summary>
    public void AddRanking(string name, int rank, bool passedFinishline, float raceTime)
    {
        Ranking car = new Ranking
        {
            name = name,
            rank = rank,
            PassedFinishline = passedFinishline,
            raceTime = raceTime,
            isplayer = name == "You"
        };
        ranking = ranking.Append(car).ToArray();
    }
}
