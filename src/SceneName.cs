/// <summary>
/// Scene that a saved set of level data belongs to.
/// </summary>
public enum SceneName
{
    Desert,
    DayCity,
    Space,
    Jungle
}
