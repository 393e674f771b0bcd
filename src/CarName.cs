/// <summary>
/// Names the car models, as the back end and the AI lists name them.
/// </summary>
public enum CarName
{
    Mustang,
    Buggy,
    Jeep,
    Sedan
}
