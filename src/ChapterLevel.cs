/// <summary>
/// Track set of a chapter, one for each folder of track prefabs that LevelGenerator names.
/// </summary>
public enum ChapterLevel
{
    Desert,
    DayCity,
    Space,
    Jungle
}
