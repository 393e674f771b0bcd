/// <summary>
/// Whether a car is driven by the player or by a bot.
/// </summary>
public enum CarType
{
    Player,
    Ai
}
