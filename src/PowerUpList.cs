using System;

/// <summary>
/// The power-ups a level may hold; LevelGenerator only keeps it for the inspector.
/// </summary>
[Serializable]
public class PowerUpList
{
}
