/// <summary>
/// Upgrade level of a car, one value for each Carstat set in CarList and AiList.
/// </summary>
public enum CarLevel
{
    Level1,
    Level2,
    Level3,
    Level4,
    Level5,
    Level6
}
