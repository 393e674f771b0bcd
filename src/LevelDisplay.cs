using System;

/// <summary>
/// A level's objectives, as the player's progress holds them.
/// </summary>
[Serializable]
public class LevelDisplay
{
    public LevelObjective[] objective;
}

[Serializable]
public class LevelObjective
{
    public bool completed;
    public string objectiveString;
}
