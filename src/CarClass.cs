/// <summary>
/// Performance class of a car.
/// </summary>
public enum CarClass
{
    C,
    B,
    A,
    S
}
