using System;

/// <summary>
/// A car's place in the race; raceTime runs until the car passes the finish line.
/// </summary>
[Serializable]
public class Ranking
{
    public string name;
    public int rank;
    public float raceTime;
    public bool isplayer;
    public bool PassedFinishline;
}
